/*
 * Maps bidding-to-customer links between entity objects and SQL Server stored procedures in the
 * Bidding schema, with one procedure per operation. Every method opens the inherited connection
 * inside a using block, so that connection is disposed when the method leaves. Most read methods
 * build each link from one row. They fill its Bidding and Customer parts by calling Get on the
 * nested BiddingData and CustomerData helpers, then call CreateConnection on the same helper. When
 * GridOptions is given, the list methods switch to a paged procedure, let AddFilter add its
 * parameters and take the total from the Rows column.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Domain.Customer;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Entities are created with Activator.CreateInstance&lt;T&gt;, and T has no new() constraint.
    /// A T without a public parameterless constructor therefore compiles but fails at runtime when
    /// the first entity is built.
    /// </summary>
    public class BiddingCustomerData<T, B, C, BS, Cu, PM, CS, IM, PuM> : BaseData<T, Guid>
        where T : BiddingCustomer<Guid>
        where B : Bidding<Guid>
        where C : Customer<Guid>
        where BS : BiddingStatus<Guid>
        where Cu : Currency<Guid>
        where PM : PaymentMethod<Guid>
        where CS : CorporateSector<Guid>
        where IM : IntegrationMode<Guid>
        where PuM : PurchaseMethod<Guid>, new()
    {
        /// <summary>
        /// Nested helper that loads the full bidding for each row read by the list and Get methods.
        /// </summary>
        BiddingData<B, BS, Cu, PM,PuM> _Bidding;
        CustomerData<C,CS,IM> _Customer;

        /// <summary>
        /// Both helpers receive the same CompanyID as the base, so every part lookup is made with
        /// the same company ID as this object.
        /// </summary>
        public BiddingCustomerData(Guid CompanyID)
            : base(CompanyID)
        {
            _Bidding = new BiddingData<B, BS, Cu, PM,PuM>(CompanyID);
            _Customer = new CustomerData<C,CS,IM>(CompanyID);
        }

        /// <summary>
        /// Inserts a link through the ADD procedure. The returned T is a new object that carries
        /// only the BiddingCustomerID read back; its Bidding and Customer are not set. data.Bidding
        /// and data.Customer must be non-null, because their IDs are read while the parameters are
        /// built.
        /// </summary>
        public override T Add(T data)
        {
            // The using block disposes the inherited connection when the block ends, including
            // when the exception below is thrown.
            using(_conn)
            {
                base.Open();

                SqlParameter[] param =
                {
                    new SqlParameter("@BiddingCustomerID",data.BiddingCustomerID),
                    new SqlParameter("@BiddingID",data.Bidding.BiddingID),
                    new SqlParameter("@CustomerID",data.Customer.CustomerID),
                };

                // InputOutput sends the caller's BiddingCustomerID and lets the procedure write an
                // ID back into the same parameter, which is read after execution.
                param[0].Direction = ParameterDirection.InputOutput;
                SqlCommand cmd = new SqlCommand("Bidding.prcBiddingCustomer_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(param);
                T newData = Activator.CreateInstance<T>();
                // Succeeds when the reported row count is 1 or more. A count of 0 throws, and so
                // does -1, which SqlClient reports when the procedure returns no row counts.
                if (!(cmd.ExecuteNonQuery() < 1))
                {
                    // The output value is converted to a string and parsed back into a Guid.
                    newData.BiddingCustomerID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return newData;
            }
        }

        /// <summary>
        /// Deletes by BiddingCustomerID alone; the other fields of data are ignored. Throws when
        /// the procedure reports fewer than 1 affected row, for example 0.
        /// </summary>
        public override void Delete(T data)
        {
            using(_conn)
            {
                base.Open();

                SqlParameter[] param =
                {
                    new SqlParameter("@BiddingCustomerID",data.BiddingCustomerID),
                };

                SqlCommand cmd = new SqlCommand("Bidding.prcBiddingCustomer_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(param);

                int rowAffected = cmd.ExecuteNonQuery();

                if (rowAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Sends all three IDs to the UPD procedure. As in Delete, a reported count below 1 throws,
        /// so a count of 0 counts as failure rather than as nothing to change.
        /// </summary>
        public override void Update(T data)
        {
            using(_conn)
            {
                base.Open();

                SqlParameter[] param =
                {
                    new SqlParameter("@BiddingCustomerID",data.BiddingCustomerID),
                    new SqlParameter("@BiddingID",data.Bidding.BiddingID),
                    new SqlParameter("@CustomerID",data.Customer.CustomerID),
                };

                SqlCommand cmd = new SqlCommand("Bidding.prcBiddingCustomer_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(param);

                int rowAffected = cmd.ExecuteNonQuery();
                if (rowAffected < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Reads the first row of the GET procedure and returns it at once. With no rows it returns
        /// a fresh T whose BiddingCustomerID is Guid.Empty and whose parts are whatever T's
        /// constructor sets.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter param = new SqlParameter("@BiddingCustomerID", identifer);
            SqlDataReader reader = null;
            T entidad = Activator.CreateInstance<T>();

            using(_conn)
            {
                base.Open();
                SqlCommand cmd = new SqlCommand("Bidding.prcGetBiddingCustomer", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(param);

                reader = cmd.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Columns are read by position here: 0 is the link ID, 1 the bidding
                            // ID and 2 the customer ID. The procedure's column order must stay
                            // fixed. A NULL in any of them makes .Value throw
                            // SqlNullValueException.
                            entidad.BiddingCustomerID = reader.GetSqlGuid(0).Value;
                            // The nested Get runs while this reader is still open.
                            // CreateConnection is called on the helper right after each use,
                            // before that helper is used again.
                            entidad.Bidding = _Bidding.Get(reader.GetSqlGuid(1).Value);
                            _Bidding.CreateConnection();
                            entidad.Customer = _Customer.Get(reader.GetSqlGuid(2).Value);
                            _Customer.CreateConnection();
                            // Returning inside the loop means any further rows are never read. The
                            // reader and the connection are still disposed by their using blocks.
                            return entidad;
                        }
                    }
                }
            }
            return entidad;
        }

        /// <summary>
        /// Returns every link, or one page when gridOptions is given. Each row costs one nested
        /// bidding lookup and one nested customer lookup, so a page of 20 rows makes 40 extra
        /// calls.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            int countRows = 0;
            List<T> lista = new List<T>();
            // A null gridOptions selects the unpaged list procedure. Any non-null value, even with
            // default settings, selects the paged one.
            string procedureType = gridOptions != null ? "Bidding.prcGetBiddingCustomerPaginado" : "Bidding.prcGetBiddingCustomerList";
            using (_conn)
            {
                base.Open();
                SqlCommand cmd = new SqlCommand(procedureType, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    // AddFilter returns the command to use, and that command replaces cmd.
                    cmd = AddFilter(gridOptions, cmd);
                }
                SqlDataReader reader = cmd.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            T entidad = Activator.CreateInstance<T>();
                            // Unlike Get, columns are read by name, so the column order of the
                            // procedures does not matter here.
                            entidad.BiddingCustomerID = reader.GetSqlGuid(reader.GetOrdinal("BiddingCustomerID")).Value;
                            entidad.Bidding = _Bidding.Get(reader.GetSqlGuid(reader.GetOrdinal("BiddingID")).Value);
                            _Bidding.CreateConnection();
                            entidad.Customer = _Customer.Get(reader.GetSqlGuid(reader.GetOrdinal("CustomerID")).Value);
                            _Customer.CreateConnection();
                            if (gridOptions != null)
                            {
                                // Total is overwritten on each row, so it ends as the Rows value
                                // of the last row read. Unpaged calls leave Total at 0 whatever
                                // the list length; for example, 15 rows still give Total 0.
                                countRows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            lista.Add(entidad);
                        }
                    }
                }
            }

            return new GridResult<T>()
            {
                Data = lista,
                Total = countRows,
            };
        }

        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            List<T> lista = new List<T>();
            int countRows = 0;

            SqlParameter[] param =
            {
                new SqlParameter("@BiddingID",identifer)
            };
            using(_conn)
            {
                base.Open();
                string procedureType = gridOptions != null ? "Bidding.prcGetBiddingCustomerByBiddingPaginado" : "Bidding.prcGetBiddingCustomerByBidding";

                SqlCommand cmd = new SqlCommand(procedureType, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }
                // The ID parameter is added after AddFilter has returned the command, so it is on
                // whichever command, paged or unpaged, is executed.
                cmd.Parameters.AddRange(param);
                SqlDataReader reader = cmd.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        lista = new List<T>();
                        while (reader.Read())
                        {
                            T entidad = Activator.CreateInstance<T>();
                            // This is Customer<Guid> rather than C, so callers cannot rely on the
                            // customer being of the C subtype.
                            Customer<Guid> cus = new Customer<Guid>();
                            entidad.BiddingCustomerID = reader.GetSqlGuid(reader.GetOrdinal("BiddingCustomerID")).Value;
                            // SqlString.Value throws SqlNullValueException when the name column is
                            // NULL.
                            cus.CustomerName = reader.GetSqlString(reader.GetOrdinal("CustomerName")).Value;
                            cus.CustomerID = reader.GetSqlGuid(reader.GetOrdinal("CustomerID")).Value;
                            entidad.Customer = cus;
                            if (gridOptions != null)
                            {
                                countRows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            lista.Add(entidad);
                        }
                    }
                }
            }

            return new GridResult<T>()
            {
                Data = lista,
                Total = countRows,
            };
        }

        public GridResult<T> GetListByIdOptionOne(Guid identifer, GridOptions gridOptions = null)
        {
            List<T> lista = new List<T>();
            int countRows = 0;

            SqlParameter[] param =
            {
                new SqlParameter("@CustomerID",identifer)
            };
            using(_conn)
            {
                base.Open();
                string procedureType = gridOptions != null ? "Bidding.prcGetBiddingCustomerByCustomerPaginado" : "Bidding.prcGetBiddingCustomerByCustomer";

                SqlCommand cmd = new SqlCommand(procedureType, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }
                cmd.Parameters.AddRange(param);
                SqlDataReader reader = cmd.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        lista = new List<T>();
                        while (reader.Read())
                        {
                            T entidad = Activator.CreateInstance<T>();
                            entidad.BiddingCustomerID = reader.GetSqlGuid(reader.GetOrdinal("BiddingCustomerID")).Value;
                            entidad.Bidding = _Bidding.Get(reader.GetSqlGuid(reader.GetOrdinal("BiddingID")).Value);
                            _Bidding.CreateConnection();
                            entidad.Customer = _Customer.Get(reader.GetSqlGuid(reader.GetOrdinal("CustomerID")).Value);
                            _Customer.CreateConnection();

                            if (gridOptions != null)
                            {
                                countRows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            lista.Add(entidad);
                        }
                    }
                }
            }

            return new GridResult<T>()
            {
                Data = lista,
                Total = countRows,
            };
        }

        /// <summary>
        /// Filters by customer and bidding together through the ListParent procedures. It builds
        /// rows and Total exactly as GetList does.
        /// </summary>
        public GridResult<T> GetListByOtherValues(Guid identifer, Guid identifer3 = default(Guid), string identifer2 = null, GridOptions gridOptions = null)
        {
            int countRows = 0;
            List<T> lista = new List<T>();

            // Both IDs are always sent. When identifer3 is omitted, Guid.Empty is sent as a value,
            // not as NULL.
            SqlParameter[] param =
            {
                new SqlParameter("@CustomerID",identifer),
                new SqlParameter("@BiddingID",identifer3),
            };
            using (_conn)
            {
                base.Open();
                string procedureType = gridOptions != null ? "Bidding.prcGetBiddingCustomerListParentPaginado" : "Bidding.prcGetBiddingCustomerListParent";

                SqlCommand cmd = new SqlCommand(procedureType, _conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }
                cmd.Parameters.AddRange(param);
                SqlDataReader reader = cmd.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        lista = new List<T>();
                        while (reader.Read())
                        {
                            T entidad = Activator.CreateInstance<T>();
                            entidad.BiddingCustomerID = reader.GetSqlGuid(reader.GetOrdinal("BiddingCustomerID")).Value;
                            entidad.Bidding = _Bidding.Get(reader.GetSqlGuid(reader.GetOrdinal("BiddingID")).Value);
                            _Bidding.CreateConnection();
                            entidad.Customer = _Customer.Get(reader.GetSqlGuid(reader.GetOrdinal("CustomerID")).Value);
                            _Customer.CreateConnection();
                            if (gridOptions != null)
                            {
                                countRows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            lista.Add(entidad);
                        }
                    }
                }
            }

            return new GridResult<T>()
            {
                Data = lista,
                Total = countRows,
            };
        }
    }
}
