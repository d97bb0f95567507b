/*
 * Reads and writes supplier product records through stored procedures in both the IFF and Supplier
 * schemas. Add, Get and the unfiltered GetList move the full record, including product type and
 * category IDs. Update sends only the key, SKU and name. The three supplier or SKU lookups fill
 * only part of the entity. Paging uses the same pattern in every list method: non-null grid
 * options choose a "Paginado" procedure, go through AddFilter, and take the total from a "Rows"
 * column. A lookup that finds nothing returns a newly created T instead of null.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
	/// <summary>
	/// Data access for supplier products. Every call runs a stored procedure on the
	/// "DALTETECSupplier" connection, and each method disposes that shared connection when it
	/// finishes.
	/// </summary>
	public class SupplierProductData<T> : BaseData<T, Guid> where T : SupplierProduct<Guid>
	{
		/// <summary>
		/// If the "DALTETECSupplier" entry is missing, the indexer returns null and construction
		/// throws before any query runs.
		/// </summary>
		public SupplierProductData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["DALTETECSupplier"].ConnectionString))
		{

		}

		public override T Add(T data)
		{
			using (_conn)
			{
				Open();
				var parameters = new[] {
                    new SqlParameter("@SupplierProductID", data.SupplierProductID),
                    new SqlParameter("@SupplierProductSKU", data.SupplierProductSKU),
                    new SqlParameter("@SupplierProductName", data.SupplierProductName),
					new SqlParameter("@SupplierProductLookUp", data.SupplierProductLookUp),
					new SqlParameter("@ProductTypeID", data.ProductType.ProductTypeID),
					new SqlParameter("@SupplierProductState", data.SupplierProductState),
					new SqlParameter("@CategoryID", data.Category.CategoryID)
					};
				// The procedure writes the key of the new row back into this parameter, which is
				// read after execution.
				parameters[0].Direction = System.Data.ParameterDirection.InputOutput;

				var cmd = new SqlCommand("IFF.prcSupplierProduct_ADD", _conn);
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				cmd.Parameters.AddRange(parameters);
				var newData = Activator.CreateInstance<T>();
				// Zero affected rows, or -1 when the procedure suppresses row counts, is treated
				// as a failed insert.
				if (cmd.ExecuteNonQuery() >= 1)
				{
					// Only the key is copied into the returned T; the SKU, name and other input
					// values are not carried over.
					newData.SupplierProductID = Guid.Parse(cmd.Parameters[0].Value.ToString());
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
                    new SqlParameter("@SupplierProductID", data.SupplierProductID)
                };


				var cmd = new SqlCommand("IFF.prcSupplierProduct_DEL", _conn);
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				cmd.Parameters.AddRange(parameters);

				var v_resp = cmd.ExecuteNonQuery();
				if (v_resp < 1) throw new ApplicationException("The command of add contract doesn't work");

			}
		}
		public override void Update(T data)
		{
			// SqlException derives from DbException, so any database error from this procedure is
			// rethrown with a fixed duplicate-name message and the original error as the inner
			// exception. The ApplicationException raised for zero rows is not a DbException and
			// passes through unchanged.
			try
			{
				using (_conn)
				{
					Open();
					// Only the key, SKU and name are sent, so product type, category, lookup and
					// state are not changed by this method.
					var parameters = new[] {
						new SqlParameter("@SupplierProductID", data.SupplierProductID),
						new SqlParameter("@SupplierProductSKU", data.SupplierProductSKU),
						new SqlParameter("@SupplierProductName", data.SupplierProductName)
					};

					var cmd = new SqlCommand("Supplier.prcSupplierProduct_UPD", _conn);
					cmd.CommandType = System.Data.CommandType.StoredProcedure;
					cmd.Parameters.AddRange(parameters);

					var v_resp = cmd.ExecuteNonQuery();
					if (v_resp < 1) throw new ApplicationException("The command of add contract doesn't work");
				}
			}
			catch (DbException dbEx)
			{
				throw new ApplicationException("Ya hay un producto con este nombre", dbEx);
			}
		}

		public override T Get(Guid identifer)
		{
			var parameters = new SqlParameter("@SupplierProductID", identifer);

			SqlDataReader rdr = null;
			// Created before the query so that a missing row still yields a T, with no field set
			// from the database.
			var product = Activator.CreateInstance<T>();
			using (_conn)
			{
				Open();

				var cmd = new SqlCommand("IFF.prcGetSupplierProduct", _conn);
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				cmd.Parameters.Add(parameters);

				rdr = cmd.ExecuteReader();
				using (rdr)
				{
					if (rdr.HasRows)
					{
						while (rdr.Read())
						{
							// Each .Value throws SqlNullValueException if its column is NULL, so
							// every mapped column must be non-null in the result set.
							product.SupplierProductID = rdr.GetSqlGuid(rdr.GetOrdinal("SupplierProductID")).Value;
							product.SupplierProductName = rdr.GetSqlString(rdr.GetOrdinal("SupplierProductName")).Value;
							product.SupplierProductSKU = rdr.GetSqlString(rdr.GetOrdinal("SupplierProductSKU")).Value;
							product.SupplierProductLookUp = rdr.GetSqlString(rdr.GetOrdinal("SupplierProductLookUp")).Value;
							product.ProductType = new ProductType<Guid>() { ProductTypeID = rdr.GetSqlGuid(rdr.GetOrdinal("ProductTypeID")).Value };
							product.SupplierProductState = rdr.GetSqlBoolean(rdr.GetOrdinal("SupplierProductState")).Value;
							product.Category = new Category<Guid>() { CategoryID = rdr.GetSqlGuid(rdr.GetOrdinal("CategoryID")).Value };

							// Only the first row is mapped; returning here disposes the reader and
							// the connection.
							return product;
						}
					}
				}
			}
			return product;
		}

		public override GridResult<T> GetList(GridOptions gridOptions)
		{
			var products = new List<T>();
			var total = 0;

			SqlDataReader rdr = null;
			var v_procedure = string.Empty;
			if (gridOptions != null)
			{
				v_procedure = "IFF.prcGetSupplierProductPaginado";
			}
			else
			{
				v_procedure = "IFF.prcGetSupplierProductList";
			}
			// The connection is disposed when this block ends.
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
						products = new List<T>();
						while (rdr.Read())
						{
							var product = Activator.CreateInstance<T>();

							product.SupplierProductID = rdr.GetSqlGuid(rdr.GetOrdinal("SupplierProductID")).Value;
							product.SupplierProductName = rdr.GetSqlString(rdr.GetOrdinal("SupplierProductName")).Value;
							product.SupplierProductSKU = rdr.GetSqlString(rdr.GetOrdinal("SupplierProductSKU")).Value;
							product.SupplierProductLookUp = rdr.GetSqlString(rdr.GetOrdinal("SupplierProductLookUp")).Value;
							product.ProductType = new ProductType<Guid>() { ProductTypeID = rdr.GetSqlGuid(rdr.GetOrdinal("ProductTypeID")).Value };
							product.SupplierProductState = rdr.GetSqlBoolean(rdr.GetOrdinal("SupplierProductState")).Value;
							product.Category = new Category<Guid>() { CategoryID = rdr.GetSqlGuid(rdr.GetOrdinal("CategoryID")).Value };

							product.SupplierProductName = rdr.GetSqlString(rdr.GetOrdinal("SupplierProductName")).Value;
							if (gridOptions != null)
							{
								// Total is overwritten on every row, so the last row's "Rows"
								// value wins; unpaged calls leave it at 0.
								total = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
							}

							products.Add(product);
						}

					}


				}
			}

			return new GridResult<T>() { Data = products, Total = total };
		}

		public GridResult<T> GetListByIdOptionOne(Guid identifier, GridOptions gridOptions)
		{
			var products = new List<T>();
			var total = 0;
			// The supplier filter is the only parameter this method adds itself; the paging
			// parameters come from AddFilter.
			var parameters = new[] {
                new SqlParameter("@SupplierID", identifier)
            };

			
			SqlDataReader rdr = null;
			var v_procedure = string.Empty;
			if (gridOptions != null)
			{
				v_procedure = string.Concat("Supplier.GetSupplierProductBySupplierPaginado");
			}
			else
			{
				v_procedure = string.Concat("Supplier.GetSupplierProductBySupplier");
			};

			using (_conn)
			{
				Open();

				var cmd = new SqlCommand(string.Concat(v_procedure), _conn);
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				if (gridOptions != null)
				{
					cmd = AddFilter(gridOptions, cmd);
				};
				// The supplier parameter is appended after any AddFilter parameters. Both
				// procedures receive @SupplierID, including the unpaged one, which gets no grid
				// parameters.
				cmd.Parameters.AddRange(parameters);
				rdr = cmd.ExecuteReader();

				using (rdr)
				{

					if (rdr.HasRows)
					{
						products = new List<T>();
						while (rdr.Read())
						{
							var product = Activator.CreateInstance<T>();
							// The category is built from its name alone, so CategoryID stays
							// unset. Product type and lookup are also not read in this method,
							// unlike GetList.
							var categoty = new Category<Guid>();
							categoty.CategoryName = rdr.GetSqlString(rdr.GetOrdinal("CategoryName")).Value;

							product.SupplierProductID = rdr.GetSqlGuid(rdr.GetOrdinal("SupplierProductID")).Value;
							product.SupplierProductSKU = rdr.GetSqlString(rdr.GetOrdinal("SupplierProductSKU")).Value;
							product.SupplierProductName = rdr.GetSqlString(rdr.GetOrdinal("SupplierProductName")).Value;
							product.SupplierProductState = rdr.GetSqlBoolean(rdr.GetOrdinal("SupplierProductState")).Value;							
							product.Category = categoty;



							if (gridOptions != null)
							{
								// As in GetList, Total comes from the last row's "Rows" value when
								// paging, and is 0 otherwise.
								total = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
							}

							products.Add(product);
						}

					}


				}
			}

			return new GridResult<T>() { Data = products, Total = total };
		}

		public T GetSupplierProductBySKU(string SupplierProductSKU)
		{
			// Looks up by SKU only, across the Supplier-schema procedure, without a supplier
			// restriction.
			var parameters = new SqlParameter("@SupplierProductSKU", SupplierProductSKU);
			SqlDataReader rdr = null;
			var SupplierProduct = Activator.CreateInstance<T>();
			using (_conn)
			{
				Open();

				var cmd = new SqlCommand("Supplier.prcGetSupplierProductBySKU", _conn);
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				cmd.Parameters.Add(parameters);

				rdr = cmd.ExecuteReader();
				using (rdr)
				{
					if (rdr.HasRows)
					{
						while (rdr.Read())
						{
							// Only the key is filled; callers can tell a hit from a miss by
							// whether SupplierProductID was set from a row.
							SupplierProduct.SupplierProductID = rdr.GetSqlGuid(rdr.GetOrdinal("SupplierProductID")).Value;
							return SupplierProduct;
						}
					}
				}
			}
			return SupplierProduct;
		}

		public T GetSupplierProductBySKUandName(string SupplierProductSKU, string SupplierProductName, Guid SupplierID)
		{
			// All three values are passed to the procedure, so a match is scoped to the given
			// supplier.
			var parameters = new[] { new SqlParameter("@SupplierProductSKU", SupplierProductSKU),
			new SqlParameter("@SupplierProductName", SupplierProductName),
			new SqlParameter("@SupplierID", SupplierID)
			};
			var SupplierProduct = Activator.CreateInstance<T>();
			using (_conn)
			{
				Open();

				var cmd = new SqlCommand("Supplier.GetSupplierProductBySKUandName", _conn);
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				cmd.Parameters.AddRange(parameters);

				var rdr = cmd.ExecuteReader();
				using (rdr)
				{
					if (rdr.HasRows)
					{
						while (rdr.Read())
						{
							// As with the SKU lookup, only the first row's key is copied and the
							// rest of T stays unread.
							SupplierProduct.SupplierProductID = rdr.GetSqlGuid(rdr.GetOrdinal("SupplierProductID")).Value;
							return SupplierProduct;
						}
					}
				}
			}
			// No matching row leaves SupplierProduct as created, with nothing read from the
			// database.
			return SupplierProduct;
		}

	}
}
