/*
 * Stores and reads supplier certifications, which link a supplier to a certification with a
 * validity date, through stored procedures in the Supplier schema. Each method runs one procedure
 * on the inherited connection inside a using block that disposes it at the end. Add, Update,
 * Delete and Get first call CreateConnection when the connection is closed and Close when it is
 * open, then open it. Writes send the IDs and the validity date and treat fewer than 1 affected
 * row as failure. Readers build each T from a row, loading the supplier and, in most readers, the
 * certification through nested data objects, call CreateConnection on each of those after its Get,
 * and take the paged total from a Rows column.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System;
using System.Configuration;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// T needs a parameterless constructor because results are built with new T(); S, CI, GS and Co
    /// are only passed on to SupplierData.
    /// </summary>
    public class SupplierCertificationData<T, S, C, CI, GS, Co> : Core.Data.BaseData<T, Guid>
        where T : SupplierCertification<Guid>, new()
        where S : Supplier<Guid>, new()
        where C : Certification<Guid>
        where CI : City<Guid>, new()
        where GS : GeographicalState<Guid>
        where Co : Country<Guid>
    {
        /// <summary>
        /// Nested data objects used to load the full certification and supplier for rows read; they
        /// are created with this instance and reused across rows and calls.
        /// </summary>
        private CertificationData<C> _Certification = new CertificationData<C>();
        private SupplierData<S, CI, GS, Co> _Supplier = new SupplierData<S, CI, GS, Co>();
        /// <summary>
        /// The connection string comes from the SBSSupplier configuration entry; if that entry is
        /// missing, construction fails with a NullReferenceException.
        /// </summary>
        public SupplierCertificationData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SBSSupplier"].ConnectionString))
        {

        }
        public override T Add(T data)
        {
            using (_conn)
            {
                // Checking Open after the Closed branch means a connection left open, including
                // one opened by CreateConnection, is closed before Open runs, so Open never starts
                // from an open state.
                if (_conn.State == ConnectionState.Closed)
                    CreateConnection();
                if (_conn.State == ConnectionState.Open)
                    Close();
                Open();

                SqlParameter[] prm = {
            new SqlParameter("@SupplierCertificationID", data.SupplierCertificationID),
            new SqlParameter("@SupplierID", data.Supplier.SupplierID),
            new SqlParameter("@CertificationID", data.Certification.CertificationID),
            new SqlParameter("@SupplierCertificationValidity", data.SupplierCertificationValidity)
            };

                // The ID parameter is InputOutput so the procedure can return the stored ID, which
                // is read back from Parameters[0] after execution.
                prm[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("Supplier.prcSupplierCertification_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prm);

                // The returned T holds only the new SupplierCertificationID; supplier,
                // certification and validity are not copied from data.
                T res = new T();

                // Fewer than 1 affected row is treated as failure and raised as
                // ApplicationException.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    res.SupplierCertificationID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return res;
            }

        }
        public override void Delete(T data)
        {
            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed)
                    CreateConnection();
                if (_conn.State == ConnectionState.Open)
                    Close();
                Open();

                // Only the certification link's ID is sent, so Supplier and Certification on data
                // are never read here and may be null.
                SqlParameter[] prm = { new SqlParameter("@SupplierCertificationID", data.SupplierCertificationID) };

                SqlCommand cmd = new SqlCommand("Supplier.prcSupplierCertification_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prm);
                int r = cmd.ExecuteNonQuery();

                if (r < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }

        }
        public override void Update(T data)
        {
            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed)
                    CreateConnection();
                if (_conn.State == ConnectionState.Open)
                    Close();
                Open();

                // data.Supplier and data.Certification must be non-null, or a
                // NullReferenceException is thrown while the parameters are built, before the
                // command runs; the validity date is sent as given.
                SqlParameter[] prm = {
              new SqlParameter("@SupplierCertificationID", data.SupplierCertificationID),
              new SqlParameter("@SupplierID", data.Supplier.SupplierID),
              new SqlParameter("@CertificationID", data.Certification.CertificationID),
              new SqlParameter("@SupplierCertificationValidity", data.SupplierCertificationValidity)
              };

                SqlCommand cmd = new SqlCommand("Supplier.prcSupplierCertification_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prm);

                int r = cmd.ExecuteNonQuery();

                if (r < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }
        public override T Get(Guid identifer)
        {
            SqlParameter prm = new SqlParameter("@SupplierCertificationID", identifer);
            SqlDataReader rdr = null;

            T res = new T();

            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed)
                    CreateConnection();
                if (_conn.State == ConnectionState.Open)
                    Close();
                Open();

                SqlCommand Cmd = new SqlCommand("Supplier.prcGetSupplierCertification", _conn);
                Cmd.CommandType = CommandType.StoredProcedure;
                Cmd.Parameters.Add(prm);

                rdr = Cmd.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            // Columns are read by position (0 ID, 1 supplier ID, 2 certification
                            // ID, 3 validity), so the procedure's column order must stay fixed; a
                            // NULL in any of them makes .Value throw SqlNullValueException.
                            res.SupplierCertificationID = rdr.GetSqlGuid(0).Value;
                            res.Supplier = _Supplier.Get(rdr.GetSqlGuid(1).Value);
                            // CreateConnection is called on each nested object straight after its
                            // Get, before that object is used again.
                            _Supplier.CreateConnection();
                            res.Certification = _Certification.Get(rdr.GetSqlGuid(2).Value);
                            _Certification.CreateConnection();
                            res.SupplierCertificationValidity = rdr.GetSqlDateTime(3).Value;
                            // The method returns on the first row; with no rows it returns the
                            // bare new T().
                            return res;
                        }
                    }
                }
            }
            return res;
        }
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            List<T> ang = new List<T>();
            var total = 0;
            // A non-null gridOptions picks the paged procedure and has AddFilter add its
            // parameters; null picks the full list, and Total stays 0.
            var strProcedure = gridOptions != null ? "Supplier.prcGetSupplierCertificationPaginado" : "Supplier.prcGetSupplierCertificationList";
            using (_conn)
            {
                Open();
                var cmd = new SqlCommand(strProcedure, _conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }
                var rdr = cmd.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            // Rows here carry the ID, supplier and certification only;
                            // SupplierCertificationValidity is not read, so it keeps whatever new
                            // T() gives it.
                            T r = new T();
                            r.SupplierCertificationID = rdr.GetSqlGuid(rdr.GetOrdinal("SupplierCertificationID")).Value;
                            // This reader takes the supplier ID from a column named Supplier,
                            // while the by-supplier readers use SupplierID; each name must match
                            // its procedure's output, or GetOrdinal throws
                            // IndexOutOfRangeException.
                            r.Supplier = _Supplier.Get(rdr.GetSqlGuid(rdr.GetOrdinal("Supplier")).Value);
                            _Supplier.CreateConnection();
                            r.Certification = _Certification.Get(rdr.GetSqlGuid(rdr.GetOrdinal("CertificationID")).Value);
                            _Certification.CreateConnection();
                            if (gridOptions != null)
                            {
                                // Each paged row overwrites total, so the last row's Rows value is
                                // returned: 2 rows each reporting 17 give Data.Count 2 and Total
                                // 17.
                                total = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
                            }
                            ang.Add(r);
                        }
                    }

                }
            }

            return new GridResult<T>() { Data = ang, Total = total };
        }

        /// <summary>
        /// Lists one supplier's certifications through the paged or plain by-supplier procedure,
        /// loading the full supplier and certification for each row with two nested Get calls.
        /// </summary>
        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            List<T> ang = new List<T>();
            var total = 0;

            SqlParameter[] prm = { new SqlParameter("@SupplierID", identifer) };


            using (_conn)
            {
                Open();
                var strProcedure = gridOptions != null ? "Supplier.prcGetSupplierCertificationBySupplierPaginado" : "Supplier.prcGetSupplierCertificationBySupplierList";
                var cmd = new SqlCommand(strProcedure, _conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }
                // @SupplierID is appended after AddFilter, so the procedure gets both the filter
                // parameters and the supplier ID.
                cmd.Parameters.AddRange(prm);

                var rdr = cmd.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            T r = new T();
                            r.SupplierCertificationID = rdr.GetSqlGuid(rdr.GetOrdinal("SupplierCertificationID")).Value;
                            r.Supplier = _Supplier.Get(rdr.GetSqlGuid(rdr.GetOrdinal("SupplierID")).Value);
                            _Supplier.CreateConnection();
                            r.Certification = _Certification.Get(rdr.GetSqlGuid(rdr.GetOrdinal("CertificationID")).Value);
                            _Certification.CreateConnection();
                            // The validity is read by column name here; a NULL value makes .Value
                            // throw SqlNullValueException.
                            r.SupplierCertificationValidity = rdr.GetSqlDateTime(rdr.GetOrdinal("SupplierCertificationValidity")).Value;
                            if (gridOptions != null)
                            {
                                total = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
                            }
                            ang.Add(r);
                        }
                    }
                }
            }

            return new GridResult<T>() { Data = ang, Total = total };
        }

        /// <summary>
        /// Uses the same procedures as GetListByIdOptionTwo, but builds each certification straight
        /// from the row's CertificationName and CertificationID as a plain
        /// Certification&lt;Guid&gt;, so only the supplier needs a nested Get per row.
        /// </summary>
        public GridResult<T> GetListPaginadoById(Guid id, GridOptions gridOptions = null)
        {
            var total = 0;
            List<T> lista = new List<T>();
            SqlParameter[] prm = { new SqlParameter("@SupplierID", id) };

            using (_conn)
            {
                Open();
                var strProcedure = gridOptions != null ? "Supplier.prcGetSupplierCertificationBySupplierPaginado" : "Supplier.prcGetSupplierCertificationBySupplierList";
                var cmd = new SqlCommand(strProcedure, _conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }
                cmd.Parameters.AddRange(prm);
                var res = cmd.ExecuteReader();
                using (res)
                {
                    if (res.HasRows)
                    {
                        // The list is replaced by a fresh empty one when rows exist; in either
                        // case the result holds only the rows read below.
                        lista = new List<T>();
                        while (res.Read())
                        {
                            var resEnd = new T();
                            var cert = new Certification<Guid>();
                            resEnd.SupplierCertificationID = res.GetSqlGuid(res.GetOrdinal("SupplierCertificationID")).Value;
                            resEnd.Supplier = _Supplier.Get(res.GetSqlGuid(res.GetOrdinal("SupplierID")).Value);
                            _Supplier.CreateConnection();
                            cert.CertificationName = res.GetSqlString(res.GetOrdinal("CertificationName")).Value;
                            cert.CertificationID = res.GetSqlGuid(res.GetOrdinal("CertificationID")).Value;
                            resEnd.Certification = cert;
                            resEnd.SupplierCertificationValidity = res.GetSqlDateTime(res.GetOrdinal("SupplierCertificationValidity")).Value;
                            if (gridOptions != null)
                            {
                                total = res.GetSqlInt32(res.GetOrdinal("Rows")).Value;
                            }
                            lista.Add(resEnd);
                        }
                    }

                }
            }
            return new GridResult<T>() { Data = lista, Total = total };
        }
    }
}
