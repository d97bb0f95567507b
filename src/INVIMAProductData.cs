/*
 * Maps the link records between INVIMA entries and products to SQL Server stored procedures in the
 * IFF schema, using the connection, Open helper and grid filter helper from BaseData. Every method
 * opens the inherited connection, runs one procedure and disposes that connection inside a using
 * block. Writes pass only identifiers: the INVIMA and Product objects travel as their ID values.
 * Reads rebuild those two objects as shells that carry nothing but their ID. GetList chooses a
 * paged or unpaged procedure depending on whether grid options are supplied.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;

namespace Galsavel.Sinapsis.Data.SQLServer
{
	public class INVIMAProductData<T> : BaseData<T, Guid> where T : INVIMAProduct<Guid>
	{
		/// <summary>
		/// The connection string is read from the "SinapsisCnx" entry in configuration; if that
		/// entry is missing the indexer returns null and the constructor throws.
		/// </summary>
		public INVIMAProductData(Guid CompanyId)
			: base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
		{

		}


		public override T Add(T data)
		{
			using (_conn)
			{
				Open();
				var parameters = new[] {
                    new SqlParameter("@INVIMAProductID", data.INVIMAProductID),
                    new SqlParameter("@INVIMA", data.INVIMA.INVIMAID),
                    new SqlParameter("@Product", data.Product.ProductID),
                };
				// The ID parameter is both sent and read back, so the procedure can supply the key
				// of the new row in the same parameter.
				parameters[0].Direction = System.Data.ParameterDirection.InputOutput;

				var cmd = new SqlCommand("IFF.prcINVIMAProduct_ADD", _conn);
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				cmd.Parameters.AddRange(parameters);
				var newData = Activator.CreateInstance<T>();
				// ExecuteNonQuery returns the affected-row count. A result of zero, or -1 when the
				// procedure suppresses row counts, takes the exception path.
				if (cmd.ExecuteNonQuery() >= 1)
				{
					// The result is a fresh T that carries only the returned key, not the INVIMA
					// or Product values of the input.
					newData.INVIMAProductID = Guid.Parse(cmd.Parameters[0].Value.ToString());
				}
				else
				{
					throw new ApplicationException("The command of add contract doesn't work");
				}
				return newData;
			}
		}
		public override void Delete(T data)
		{
			using (_conn)
			{
				Open();
				var parameters = new[] {
                    new SqlParameter("@INVIMAProductID", data.INVIMAProductID)
                };


				var cmd = new SqlCommand("IFF.prcINVIMAProduct_DEL", _conn);
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				cmd.Parameters.AddRange(parameters);

				var v_resp = cmd.ExecuteNonQuery();
				if (v_resp < 1) throw new ApplicationException("The command of add contract doesn't work");

			}
		}
		public override void Update(T data)
		{
			using (_conn)
			{
				Open();
				var parameters = new[] {
                    new SqlParameter("@INVIMAProductID", data.INVIMAProductID),
                    new SqlParameter("@INVIMA", data.INVIMA.INVIMAID),
                    new SqlParameter("@Product", data.Product.ProductID),
                };				

				var cmd = new SqlCommand("IFF.prcINVIMAProduct_UPD", _conn);
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				cmd.Parameters.AddRange(parameters);

				var v_resp = cmd.ExecuteNonQuery();
				if (v_resp < 1) throw new ApplicationException("The command of add contract doesn't work");
			}
		}

		public override T Get(Guid identifer)
		{
			var parameters = new SqlParameter("@INVIMAProductID", identifer);

			SqlDataReader rdr = null;
			var INVIMAProduct = Activator.CreateInstance<T>();
			using (_conn)
			{
				Open();

				var cmd = new SqlCommand("IFF.prcGetINVIMAProduct", _conn);
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				cmd.Parameters.Add(parameters);

				rdr = cmd.ExecuteReader();
				using (rdr)
				{
					if (rdr.HasRows)
					{
						while (rdr.Read())
						{
							// The key is read from the first column by position, while the other
							// two columns are looked up by name, so the procedure's column order
							// matters here.
							INVIMAProduct.INVIMAProductID = rdr.GetSqlGuid(0).Value;
							INVIMAProduct.INVIMA = new Core.Domain.Product.INVIMA<Guid>() { INVIMAID = rdr.GetSqlGuid(rdr.GetOrdinal("INVIMAID")).Value };
							INVIMAProduct.Product = new Core.Domain.Product.Product<Guid>() { ProductID = rdr.GetSqlGuid(rdr.GetOrdinal("ProductID")).Value };

							// Only the first row is used; returning inside the loop ends the read
							// and disposes both the reader and the connection.
							return INVIMAProduct;

						}
					}
				}
			}
			// Reached only when the procedure returns no rows, giving a T whose fields were never
			// read from the database.
			return INVIMAProduct;
		}

		public override GridResult<T> GetList(GridOptions gridOptions)
		{
			var INVIMAProducts = new List<T>();
			var total = 0;


			SqlDataReader rdr = null;
			var v_procedure = string.Empty;
			// Null options select the full-list procedure with no parameters; non-null options
			// select the paged procedure, which AddFilter then parameterizes.
			if (gridOptions != null)
			{
				v_procedure = "IFF.prcGetINVIMAProductPaginado";
			}
			else
			{
				v_procedure = "IFF.prcGetINVIMAProductList";
			}

			using (_conn)
			{
				Open();

				var cmd = new SqlCommand(v_procedure, _conn);
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				if (gridOptions != null)
				{
					cmd = AddFilter(gridOptions, cmd);
				}

				rdr = cmd.ExecuteReader();
				using (rdr)
				{
					if (rdr.HasRows)
					{
						INVIMAProducts = new List<T>();
						while (rdr.Read())
						{
							var INVIMAProduct = Activator.CreateInstance<T>();

							INVIMAProduct.INVIMAProductID = rdr.GetSqlGuid(rdr.GetOrdinal("INVIMAProductID")).Value;
							INVIMAProduct.INVIMA = new Core.Domain.Product.INVIMA<Guid>() { INVIMAID = rdr.GetSqlGuid(rdr.GetOrdinal("INVIMAID")).Value };
							INVIMAProduct.Product = new Core.Domain.Product.Product<Guid>() { ProductID = rdr.GetSqlGuid(rdr.GetOrdinal("ProductID")).Value };

							if (gridOptions != null)
							{
								// Each paged row carries the overall match count in "Rows", so the
								// last row read decides Total. For example, a page of 10 rows
								// whose Rows value is 57 gives Total = 57.
								total = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
							}

							INVIMAProducts.Add(INVIMAProduct);
						}

					}


				}
			}

			// In unpaged mode Total stays 0 even when Data has items, so callers must count Data
			// themselves.
			return new GridResult<T>() { Data = INVIMAProducts, Total = total };
		}
	}
}
