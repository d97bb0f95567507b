/*
 * Reads and writes supplier addresses through SQL Server stored procedures in the Supplier schema.
 * Add, Update and Delete send one entity's fields as parameters and check the affected-row count.
 * Get reads columns by position and loads the full linked supplier, purpose and city through the
 * three nested data objects. The two list methods read columns by name and build lightweight
 * entities without those lookups. When grid options are given, they call the paginated procedure
 * and take the total count from its Rows column. Every public method wraps the inherited
 * connection in a using block, which disposes it when the call ends.
 */
namespace Galsavel.Sinapsis.Data.SQLServer
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using Galsavel.Sinapsis.Core.Data;
    using Galsavel.Sinapsis.Core.Domain.IFF;
    using Galsavel.Sinapsis.Core.Domain.Supplier;
    using Galsavel.Sinapsis.Core.Infrastructure;



    /// <summary>
    /// T is created with Activator.CreateInstance, so at run time it needs a public parameterless
    /// constructor even though the constraints do not demand one. The other type parameters are
    /// only passed on to the nested data objects.
    /// </summary>
    public class SupplierAddressData<T, S, AP, Ci, GS, Co> : BaseData<T, Guid>
        where T : SupplierAddress<Guid>
        where S : Supplier<Guid>, new()
        where AP : AdressPurpose<Guid>, new()
        where Ci : City<Guid>, new()
        where GS : GeographicalState<Guid>
        where Co : Country<Guid>
    {

        /// <summary>
        /// Get uses these three objects to turn the foreign-key Guids it reads into full Supplier,
        /// AdressPurpose and City entities.
        /// </summary>
        private SupplierData<S, Ci, GS, Co> _Supplier = new SupplierData<S, Ci, GS, Co>();
        private AdressPurposeData<AP> _AdressPurpose = new AdressPurposeData<AP>();
        private CityData<Ci, GS, Co> _City = new CityData<Ci, GS, Co>();

        /// <summary>
        /// The connection string comes from the "SBSSupplier" entry in configuration. If that entry
        /// is missing, the indexer returns null and reading ConnectionString throws at
        /// construction.
        /// </summary>
        public SupplierAddressData()
            : base(new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SBSSupplier"].ConnectionString))
        {
        }

        /// <summary>
        /// The returned T is a new instance with only SupplierAddressID set from the procedure's
        /// output, not a copy of the fields in data.
        /// </summary>
        public override T Add(T data)
        {
            using (this._conn)
            {
                // Both the no-rows case and any SQL or parameter error end up in the catch below,
                // so callers always see an ApplicationException with the cause as InnerException.
                try
                {
                    this.Open();
                    SqlParameter[] param =
                    {
                        new SqlParameter("@SupplierAddressID", data.SupplierAddressID),new SqlParameter("@SupplierID", data.Supplier.SupplierID),
                        new SqlParameter("@SupplierAddressDescription", data.SupplierAddressDescription),new SqlParameter("@PurposeID", data.Purpose.PurposeID),
                        new SqlParameter("@AddressNumber", data.AddressNumber),new SqlParameter("@CityID", data.City.CityID),
                        new SqlParameter("@PostalCode", data.PostalCode == null ? string.Empty : data.PostalCode),new SqlParameter("@SupplierAddressPrincipal", data.SupplierAddressPrincipal),
                        new SqlParameter("@PrincipalForContry", data.PrincipalForContry)
                    };

                    // The caller's SupplierAddressID goes in, and whatever value the procedure
                    // assigns to it is read back after execution.
                    param[0].Direction = ParameterDirection.InputOutput;

                    SqlCommand cmd = new SqlCommand("Supplier.prcSupplierAddress_ADD", this._conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddRange(param);
                    var t = Activator.CreateInstance<T>();
                    // ExecuteNonQuery returns the affected-row count. Zero, or -1 when the
                    // procedure suppresses row counts, takes the failure branch.
                    if (cmd.ExecuteNonQuery() >= 1)
                    {
                        // Going through ToString before Guid.Parse accepts the output whether the
                        // provider hands back a Guid or a string.
                        t.SupplierAddressID = Guid.Parse((string)cmd.Parameters[0].Value.ToString());
                    }
                    else
                    {
                        throw new ApplicationException("The command of add contract doesn't work");
                    }
                    return t;
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("No alamacenos la dirección del proveedor", ex);
                }
            }
        }

        /// <summary>
        /// Only SupplierAddressID is sent, so the other fields of data do not matter here. Zero
        /// affected rows, for example an unknown ID, raises an ApplicationException that is not
        /// wrapped.
        /// </summary>
        public override void Delete(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] param =
                {
                        new SqlParameter("@SupplierAddressID", data.SupplierAddressID),
                    };


                SqlCommand cmd = new SqlCommand("Supplier.prcSupplierAddress_DEL", this._conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(param);

                var t = cmd.ExecuteNonQuery();
                if (t < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// The parameters match Add, but here the ID is input only and PostalCode is passed exactly
        /// as given.
        /// </summary>
        public override void Update(T data)
        {
            using (this._conn)
            {
                this.Open();
                SqlParameter[] param =
                {
                        new SqlParameter("@SupplierAddressID", data.SupplierAddressID),new SqlParameter("@SupplierID", data.Supplier.SupplierID),
                        new SqlParameter("@SupplierAddressDescription", data.SupplierAddressDescription),new SqlParameter("@PurposeID", data.Purpose.PurposeID),
                        new SqlParameter("@AddressNumber", data.AddressNumber),new SqlParameter("@CityID", data.City.CityID),
                        new SqlParameter("@PostalCode", data.PostalCode),new SqlParameter("@SupplierAddressPrincipal", data.SupplierAddressPrincipal),
                        new SqlParameter("@PrincipalForContry", data.PrincipalForContry)
                    };


                SqlCommand cmd = new SqlCommand("Supplier.prcSupplierAddress_UPD", this._conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(param);

                var t = cmd.ExecuteNonQuery();
                if (t < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Columns are read by position: 0 address ID, 1 supplier ID, 2 description, 3 purpose ID,
        /// 4 address number, 5 city ID, 6 principal flag, 7 principal-for-country flag, 8 postal
        /// code. If there are no rows, a default T is returned with an empty Guid and null
        /// references.
        /// </summary>
        public override T Get(Guid identifer)
        {

            SqlParameter param = new SqlParameter("@SupplierAddressID", identifer);
            SqlDataReader cmd = null;
            var t = Activator.CreateInstance<T>();

            using (this._conn)
            {
                this.Open();
                SqlCommand command = new SqlCommand("Supplier.prcGetSupplierAddress", this._conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(param);
                cmd = command.ExecuteReader();
                using (cmd)
                {
                    if (cmd.HasRows)
                    {
                        while (cmd.Read())
                        {
                            string zipCode = string.Empty;
                            // Only the postal code is treated as nullable. For the other columns,
                            // reading .Value of a database NULL throws SqlNullValueException.
                            if (!cmd.IsDBNull(8)) zipCode = cmd.GetSqlString(8).Value;
                            t.SupplierAddressID = cmd.GetSqlGuid(0).Value;
                            // Each of these lookups runs another Get on the matching nested data
                            // object while this reader is still open.
                            t.Supplier = _Supplier.Get(cmd.GetSqlGuid(1).Value);
                            t.SupplierAddressDescription = cmd.GetSqlString(2).Value;
                            t.Purpose = _AdressPurpose.Get(cmd.GetSqlGuid(3).Value);
                            t.AddressNumber = cmd.GetSqlString(4).Value;
                            t.City = _City.Get(cmd.GetSqlGuid(5).Value);
                            t.PostalCode = zipCode;
                            t.SupplierAddressPrincipal = cmd.GetSqlBoolean(6).Value;
                            t.PrincipalForContry = cmd.GetSqlBoolean(7).Value;

                            // The method returns on the first row, so any extra rows the procedure
                            // might send are ignored.
                            return t;

                        }
                    }

                }
            }
            return t;
        }

        /// <summary>
        /// This method sets no Supplier, Purpose or City, only the scalar fields that are read by
        /// column name. Without grid options it calls the full-list procedure, and Total stays 0.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {

            int totalRows = 0;
            var list = new List<T>();
            string command = gridOptions != null ? "Supplier.prcGetSupplierAddressPaginado" : "Supplier.prcGetSupplierAddressList";

            using (this._conn)
            {
                this.Open();
                var cmd = new SqlCommand(command, this._conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    // AddFilter from the base class adds the paging and filter parameters, and the
                    // command it returns is the one that gets executed.
                    cmd = base.AddFilter(gridOptions, cmd);
                }
                SqlDataReader reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            var t = Activator.CreateInstance<T>();
                            string zipCode = string.Empty;
                            if (!reader.IsDBNull(reader.GetOrdinal("PostalCode"))) zipCode = reader.GetSqlString(reader.GetOrdinal("PostalCode")).Value;
                            t.SupplierAddressID = reader.GetSqlGuid(reader.GetOrdinal("SupplierAddressID")).Value;
                            t.SupplierAddressDescription = reader.GetSqlString(reader.GetOrdinal("SupplierAddressDescription")).Value;
                            t.AddressNumber = reader.GetSqlString(reader.GetOrdinal("AddressNumber")).Value;
                            t.PostalCode = zipCode;
                            t.SupplierAddressPrincipal = reader.GetSqlBoolean(reader.GetOrdinal("SupplierAddressPrincipal")).Value;
                            t.PrincipalForContry = reader.GetSqlBoolean(reader.GetOrdinal("PrincipalForContry")).Value;
                            if (gridOptions != null)
                            {
                                // This value is overwritten on every row, so Total ends up as the
                                // last row's Rows value. For example, three rows each reporting
                                // Rows = 25 give Data.Count 3 and Total 25.
                                totalRows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            list.Add(t);
                        }
                    }

                }
            }
            return new GridResult<T>()
            {
                Data = list,
                Total = totalRows
            };
        }

        public GridResult<T> GetListPaginadoById(Guid id, GridOptions gridOptions = null)
        {

            int totalRows = 0;
            var list = new List<T>();
            SqlParameter[] param =
             {
                new SqlParameter("@SupplierId", id)
            };
            string command = gridOptions != null ? "Supplier.prcGetSupplierAddressPaginado" : "Supplier.prcGetSupplierAddressList";
            using (this._conn)
            {
                this.Open();
                var cmd = new SqlCommand(command, this._conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    cmd = base.AddFilter(gridOptions, cmd);
                }
                // Stored-procedure parameters are bound by name, so adding @SupplierId after the
                // filter parameters does not affect matching.
                cmd.Parameters.AddRange(param);

                SqlDataReader reader = cmd.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        list = new List<T>();

                        while (reader.Read())
                        {
                            var t = Activator.CreateInstance<T>();
                            // Purpose and City are plain base-type instances, not AP or Ci. Only
                            // PurposeName and CityID are filled, and no further lookup is made.
                            var purpose = new AdressPurpose<Guid>();
                            string zipCode = string.Empty;
                            if (!reader.IsDBNull(reader.GetOrdinal("PostalCode"))) zipCode = reader.GetSqlString(reader.GetOrdinal("PostalCode")).Value;
                            var city = new City<System.Guid>();
                            t.SupplierAddressID = reader.GetSqlGuid(reader.GetOrdinal("SupplierAddressID")).Value;
                            t.SupplierAddressDescription = reader.GetSqlString(reader.GetOrdinal("SupplierAddressDescription")).Value;
                            purpose.PurposeName = reader.GetSqlString(reader.GetOrdinal("PurposeName")).Value;
                            t.Purpose = purpose;
                            t.AddressNumber = reader.GetSqlString(reader.GetOrdinal("AddressNumber")).Value;
                            city.CityID = reader.GetSqlGuid(reader.GetOrdinal("CityID")).Value;
                            t.City = city;
                            t.PostalCode = zipCode;
                            t.SupplierAddressPrincipal = reader.GetSqlBoolean(reader.GetOrdinal("SupplierAddressPrincipal")).Value;
                            t.PrincipalForContry = reader.GetSqlBoolean(reader.GetOrdinal("PrincipalForContry")).Value;
                            if (gridOptions != null)
                            {
                                // As in GetList, the total comes from the Rows column of the last
                                // row read, and it is read only for the paginated procedure.
                                totalRows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            list.Add(t);

                        }
                    }

                }
            }
            return new GridResult<T>()
            {
                Data = list,
                Total = totalRows
            };
        }
    }
}
