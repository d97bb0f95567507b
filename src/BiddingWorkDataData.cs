/*
 * Stores and reads bidding work-data records in SQL Server through stored procedures in the
 * Bidding schema, mapping each row onto a fresh instance of the generic type. Each method runs
 * inside a using block on the inherited connection, so it opens the connection itself and disposes
 * it on exit. Writes raise an ApplicationException whenever the procedure reports fewer than one
 * affected row. The same class also adds, changes and removes individual product lines that are
 * linked to a bidding through a product SKU and a token.
 */
using Galsavel.Sinapsis.Core.Domain.Bidding;
using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Standard.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Generic data access for any BiddingWorkData&lt;Guid&gt; subtype; results are built with
    /// Activator.CreateInstance, so T needs a public parameterless constructor.
    /// </summary>
    public class BiddingWorkDataData<T> : Core.Data.BaseData<T, Guid>, ISpecializedData<T, Guid, Guid>
		where T : Core.Domain.Bidding.BiddingWorkData<Guid>
    {
        /// <summary>
        /// The company id goes unchanged to the base data class.
        /// </summary>
        public BiddingWorkDataData(Guid CompanyID)
			: base(CompanyID) { }

		public override T Add(T data)
		{
			// Add and Update rebuild the connection if it is closed, then close and reopen it, so
			// each call starts from a freshly opened connection.
			using (_conn)
			{
				if (_conn.State == ConnectionState.Closed)
					CreateConnection();

				if (_conn.State == ConnectionState.Open)
					Close();

				Open();

				SqlParameter[] parameters = new SqlParameter[] {
							new SqlParameter("@BiddingWorkDataID", data.BiddingWorkDataID),
							new SqlParameter("@BiddingWorkDataEntity", data.BiddingWorkDataEntity),
							new SqlParameter("@BiddingWorkDataUserID", data.BiddingWorkDataUserID),
							new SqlParameter("@BiddingWorkDataValue", data.BiddingWorkDataValue)
						};

				// The id is sent and read back, so the procedure can return the id it stores;
				// after execution parameters[0].Value holds that value.
				parameters[0].Direction = ParameterDirection.InputOutput;

				SqlCommand command = new SqlCommand("Bidding.prcBiddingWorkData_ADD", this._conn);
				command.CommandType = CommandType.StoredProcedure;
				command.Parameters.AddRange(parameters);

				// The returned object is new: only its id is filled, and every other property
				// keeps its default, not the values passed in.
				var result = Activator.CreateInstance<T>();
				// ExecuteNonQuery returns the affected-row count; 0, or -1 when the procedure
				// turns row counts off, takes the exception branch.
				if (command.ExecuteNonQuery() >= 1)
				{
					((Core.Domain.Bidding.BiddingWorkData<Guid>)result).BiddingWorkDataID = Guid.Parse(command.Parameters[0].Value.ToString());
				}
				else
				{
					throw new ApplicationException(("The command of add contract doesn't work"));
				}

				return result;
			}
		}

		public override void Delete(T data)
		{
			using (_conn)
			{
				// Unlike Add and Update, Delete opens the inherited connection as it is, without
				// recreating or reopening it first.
				Open();

				SqlParameter[] parameters = new SqlParameter[] {
						new SqlParameter("@BiddingWorkDataID", data.BiddingWorkDataID)
					};
				SqlCommand command = new SqlCommand("Bidding.prcBiddingWorkData_DEL", this._conn);
				command.CommandType = CommandType.StoredProcedure;
				command.Parameters.AddRange(parameters);

				// One or more affected rows counts as success; zero throws.
				var rs = command.ExecuteNonQuery();

				if (rs < 1)
					throw new ApplicationException(("The command of add contract doesn't work"));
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

				SqlParameter[] parameters = new SqlParameter[] {
							new SqlParameter("@BiddingWorkDataID", data.BiddingWorkDataID),
							new SqlParameter("@BiddingWorkDataEntity", data.BiddingWorkDataEntity),
							new SqlParameter("@BiddingWorkDataUserID", data.BiddingWorkDataUserID),
							new SqlParameter("@BiddingWorkDataValue", data.BiddingWorkDataValue)
						};

				SqlCommand command = new SqlCommand("Bidding.prcBiddingWorkData_UPD", this._conn);
				command.CommandType = CommandType.StoredProcedure;
				command.Parameters.AddRange(parameters);

				// Update sends the same four values as Add, but the id is input only, so nothing
				// is read back.
				var rs = command.ExecuteNonQuery();
				if (rs < 1)
					throw new ApplicationException(("The command of add contract doesn't work"));
			}
		}

		public override T Get(Guid identifer)
		{
			SqlParameter p = new SqlParameter("@BiddingWorkDataID", identifer);
			SqlDataReader r = null;

			// If the procedure returns no rows, the caller gets this empty instance with default
			// values rather than null.
			T result = Activator.CreateInstance<T>();

			using (this._conn)
			{
				Open();

				SqlCommand c = new SqlCommand("Bidding.prcGetBiddingWorkData", _conn);
                c.CommandType = CommandType.StoredProcedure;
				c.Parameters.Add(p);

				r = c.ExecuteReader();

                using (r)
                {
                    if (r.HasRows)
                    {
                        // Columns are read by position, in the order id, entity, user id, value. A
                        // NULL in any of them makes .Value throw SqlNullValueException.
                        while (r.Read())
                        {
							((Core.Domain.Bidding.BiddingWorkData<Guid>)result).BiddingWorkDataID = r.GetSqlGuid(0).Value; 
							((Core.Domain.Bidding.BiddingWorkData<Guid>)result).BiddingWorkDataEntity = r.GetSqlString(1).Value; 
							((Core.Domain.Bidding.BiddingWorkData<Guid>)result).BiddingWorkDataUserID = r.GetSqlGuid(2).Value; 
							((Core.Domain.Bidding.BiddingWorkData<Guid>)result).BiddingWorkDataValue = r.GetSqlString(3).Value;

                        // Returns right after the first row, so any further rows are ignored.
                        return result;
                    }
					}
				}
			}

			return result;
		}

		public override GridResult<T> GetList(GridOptions gridOptions = null)
		{
			throw new NotImplementedException();
		}

		public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
		{
			throw new NotImplementedException();
		}

        /// <summary>
        /// All three filters are always sent, whether or not paging is requested; what each one
        /// matches is up to the procedure.
        /// </summary>
        public GridResult<T> GetListByOtherValues(Guid biddingWorkDataUserId, Guid biddingWorkDataId, string biddingWorkDataEntity, GridOptions gridOptions = null)
        {
            var count = 0;

            List<T> results = new List<T>();

            SqlParameter[] parameters = new SqlParameter[]
            {
                new SqlParameter("@BiddingWorkDataEntity", biddingWorkDataEntity), 
                new SqlParameter("@BiddingWorkDataUserID", biddingWorkDataUserId), 
                new SqlParameter("@BiddingWorkDataID", biddingWorkDataId)
            };

            using (_conn)
            {
                Open();
                // Paging options choose the paged procedure, and AddFilter adds their parameters
                // before the three filter parameters are appended.
                string prcValue = gridOptions != null ? "BIdding.prcGetBiddingWorkDataListParentPaginado" : "BIdding.prcGetBiddingWorkDataListParent";

                var command = new SqlCommand(prcValue, _conn) { CommandType = CommandType.StoredProcedure };

                if (gridOptions != null)
                {
                    command = AddFilter(gridOptions, command);
                }

                command.Parameters.AddRange(parameters);

                var reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Each row gets its own instance; unlike Get, columns are found by
                            // name, so column order in the result set does not matter.
                            T result = Activator.CreateInstance<T>();

							((Core.Domain.Bidding.BiddingWorkData<Guid>)result).BiddingWorkDataID = reader.GetSqlGuid(reader.GetOrdinal("BiddingWorkDataID")).Value; 
							((Core.Domain.Bidding.BiddingWorkData<Guid>)result).BiddingWorkDataEntity = reader.GetSqlString(reader.GetOrdinal("BiddingWorkDataEntity")).Value; 
							((Core.Domain.Bidding.BiddingWorkData<Guid>)result).BiddingWorkDataUserID = reader.GetSqlGuid(reader.GetOrdinal("BiddingWorkDataUserID")).Value; 
							((Core.Domain.Bidding.BiddingWorkData<Guid>)result).BiddingWorkDataValue = reader.GetSqlString(reader.GetOrdinal("BiddingWorkDataValue")).Value;

                            // The paged procedure repeats the total row count in a Rows column on
                            // every row, so the last row read sets Total. For example, page 2 of
                            // size 10 over 42 matches returns 10 rows and Total = 42. Without
                            // paging, Total stays 0.
                            if (gridOptions != null)
                                count = ((System.Data.SqlTypes.SqlInt32)(reader.GetSqlInt32(reader.GetOrdinal("Rows")))).Value;

                            results.Add(result);
                        }
                    }
                }
            }

            // An empty result set gives an empty Data list and Total = 0, not an exception.
            return new GridResult<T>()
            {
                Data = results,
                Total = count
            };
        }

        public void InsertBiddingWorkDataIndividualProduct(BiddingProduct<Guid> data)
        {
            using (_conn)
            {
                Open();

                // data.Bidding and data.Product are dereferenced, so either one being null throws
                // NullReferenceException before any SQL runs.
                SqlParameter[] parameters = new SqlParameter[] {
                        new SqlParameter("@BiddingProductID", data.BiddingProductID),
                        new SqlParameter("@BiddingID", data.Bidding.BiddingID),
                        new SqlParameter("@ProductSKU", data.Product.ProductSKU),
                        new SqlParameter("@BiddingProductQuantity", data.BiddingProductQuantity),
                        new SqlParameter("@BiddingProductComment", data.BiddingProductComment),
                        new SqlParameter("@BiddingProductDeliveryDate", data.BiddingProductDeliveryDate),
                        new SqlParameter("@ManufacturerID", data.ManufacturerID),
                        new SqlParameter("@ManufacturerRequired", data.ManufacturerRequired),
                        new SqlParameter("@Token", data.Identifier)
                    };

                SqlCommand command = new SqlCommand("Bidding.prcBiddingWorkDataProductIndividual_ADD", this._conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                if (command.ExecuteNonQuery() < 1)
                {
                    throw new ApplicationException(("The command of add contract doesn't work"));
                }
            }
        }

        public void DeleteBiddingWorkDataIndividualProduct(BiddingProduct<Guid> data)
        {
            using (_conn)
            {
                Open();

                // A product line is identified only by its SKU and token; the bidding id and
                // product-line id are not sent.
                SqlParameter[] parameters = new SqlParameter[] {
                        new SqlParameter("@ProductSKU", data.Product.ProductSKU),
                        new SqlParameter("@Token", data.Identifier)
                    };
                SqlCommand command = new SqlCommand("Bidding.prcBiddingWorkDataProductIndividual_DEL", this._conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                var rs = command.ExecuteNonQuery();

                if (rs < 1)
                    throw new ApplicationException(("The command of add contract doesn't work"));
            }
        }

        public void UpdateBiddingWorkDataIndividualProduct(BiddingProduct<Guid> data)
        {
            using (_conn)
            {
                Open();

                // The SKU and token pick the line, and the remaining five values replace its
                // quantity, comment, delivery date and manufacturer settings.
                SqlParameter[] parameters = new SqlParameter[] {
                        new SqlParameter("@ProductSKU", data.Product.ProductSKU),
                        new SqlParameter("@Token", data.Identifier),
                        new SqlParameter("@BiddingProductQuantity", data.BiddingProductQuantity),
                        new SqlParameter("@BiddingProductComment", data.BiddingProductComment),
                        new SqlParameter("@BiddingProductDeliveryDate", data.BiddingProductDeliveryDate),
                        new SqlParameter("@ManufacturerID", data.ManufacturerID),
                        new SqlParameter("@ManufacturerRequired", data.ManufacturerRequired)
                    };

                SqlCommand command = new SqlCommand("Bidding.prcBiddingWorkDataProductIndividual_UPD", this._conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                var rs = command.ExecuteNonQuery();
                // Zero affected rows, for example when no line matches the SKU and token, throws.
                if (rs < 1)
                    throw new ApplicationException(("The command of add contract doesn't work"));
            }
        }

        public GridResult<T> GetListPaginadoById(Guid Id)
        {
            throw new NotImplementedException();
        }

        public GridResult<T> GetListByIdOptionOne(Guid identifer, GridOptions gridOptions = null)
        {
            throw new NotImplementedException();
        }
    }
}
