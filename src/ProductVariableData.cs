/*
 * Reads and writes the values that products hold for variables, through stored procedures in the
 * IFF and PRODUCT schemas. Add, Update and Delete pass the product, variable and value and throw
 * when no row is reported as affected. Get and GetList build shallow objects holding only IDs and
 * the value, while GetVariablesOfProducts builds a fuller Variable with its type, format, flags
 * and listed values, plus the product's category. Every method opens the inherited connection
 * inside a using block that disposes it on return.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Product;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class ProductVariableData<T> : BaseData<T, Guid> where T : ProductVariable<Guid>, new()
    {
        /// <summary>
        /// The company ID is handed to BaseData, which sets up the connection used by every method
        /// here.
        /// </summary>
        public ProductVariableData(Guid CompanyID) : base(CompanyID) { }
     
        /// <summary>
        /// Besides the ID, the product and variable keys and the value text are sent; data.Product
        /// and data.Variable must be non-null or building the parameters throws.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parms = new SqlParameter[]
                {
                    new SqlParameter("@ProductVariableID", data.ProductVariableID),
                    new SqlParameter("@ProductID", data.Product.ProductID),
                    new SqlParameter("@VariableID", data.Variable.VariableID),
                    new SqlParameter("@VariableValue", data.VariableValue)
                };
                // The procedure writes the stored ID back into this parameter, and that is the
                // only field set on the returned T.
                parms[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("IFF.prcProductVariable_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                T newtrade = new T();
                // A result of zero or less throws; otherwise a fresh T is returned rather than the
                // data passed in.
                if (cmd.ExecuteNonQuery() < 1) throw new ApplicationException("The command of add contract doesn't work");
                else { newtrade.ProductVariableID = Guid.Parse(cmd.Parameters[0].Value.ToString()); return newtrade; }
            }
        }

        /// <summary>
        /// Only ProductVariableID is sent, so the row is found by its key alone.
        /// </summary>
        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@ProductVariableID", data.ProductVariableID) };

                SqlCommand cmd = new SqlCommand("IFF.prcProductVariable_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                int newresult = cmd.ExecuteNonQuery();
                if (newresult < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Updates every column of the row keyed by ProductVariableID; nothing is written back to
        /// data.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] parms = new SqlParameter[]
                {
                    new SqlParameter("@ProductVariableID", data.ProductVariableID),
                    new SqlParameter("@ProductID", data.Product.ProductID),
                    new SqlParameter("@VariableID", data.Variable.VariableID),
                    new SqlParameter("@VariableValue", data.VariableValue)
                };

                SqlCommand cmd = new SqlCommand("IFF.prcProductVariable_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                int newresult = cmd.ExecuteNonQuery();
                if (newresult < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        /// <summary>
        /// Yields a T with default fields when no row matches, and stops after the first row when
        /// several match.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlParameter parset = new SqlParameter("@ProductVariableID", identifer);
            SqlDataReader result = null;
            T newproductvariable = new T();

            using (_conn)
            {
                Open();    
                SqlCommand command = new SqlCommand("IFF.prcGetProductVariable", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(parset);
                result = command.ExecuteReader();

                using (result)
                {
                    if (result.HasRows)
                    {
                        while (result.Read())
                        {
                            newproductvariable.ProductVariableID = result.GetSqlGuid(result.GetOrdinal("ProductVariableID")).Value;
                            newproductvariable.Product = new Product<Guid>() { ProductID = result.GetSqlGuid(result.GetOrdinal("ProductID")).Value };
                            newproductvariable.Variable = new Variable<Guid>() { VariableID = result.GetSqlGuid(result.GetOrdinal("VariableID")).Value };
                            // SqlString.Value throws SqlNullValueException if VariableValue is
                            // NULL, and likewise the Guid columns above.
                            newproductvariable.VariableValue = result.GetSqlString(result.GetOrdinal("VariableValue")).Value;
                            return newproductvariable;
                        }
                    }
                }
                    
            }
            return newproductvariable;
        }

        /// <summary>
        /// Passing null runs the unpaged list and leaves Total at 0; passing options runs the paged
        /// procedure with AddFilter's parameters and takes Total from the rows.
        /// </summary>
        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            List<T> result = new List<T>();
            int count = 0;
            SqlDataReader dr = null;
            string outfilter=string.Empty;

            // The two procedures must return the same columns, since one loop reads both, but only
            // the paged one needs a "Rows" column.
            if (gridOptions != null)
                outfilter = "IFF.prcGetProductVariablePaginado";
            else
                outfilter = "IFF.prcGetProductVariableList";

            using (_conn)
            {
                Open();             
                SqlCommand cmd = new SqlCommand(outfilter, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                    cmd = AddFilter(gridOptions, cmd);

                dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        #region Ciclo Interno
                        result = new List<T>();
                        while (dr.Read())
                        {
                            T local= new T();
                            local.ProductVariableID = dr.GetSqlGuid(dr.GetOrdinal("ProductVariableID")).Value;
                            local.Product = new Product<Guid>() { ProductID = dr.GetSqlGuid(dr.GetOrdinal("ProductID")).Value };
                            local.Variable = new Variable<Guid>() { VariableID = dr.GetSqlGuid(dr.GetOrdinal("VariableID")).Value };
                            local.VariableValue = dr.GetSqlString(dr.GetOrdinal("VariableValue")).Value;

                            // Total ends as the "Rows" value of the last row read; with no rows it
                            // stays 0 and Data is empty.
                            if (gridOptions != null)
                                count = dr.GetSqlInt32(dr.GetOrdinal("Rows")).Value;

                            result.Add(local);
                        }
                        #endregion
                    }
                }
            }
            return new GridResult<T>() { Data = result, Total = count };
        }

        /// <summary>
        /// Loads all variables of one product in a single call to a PRODUCT-schema procedure and
        /// returns an empty list when it has none.
        /// </summary>
        public List<T> GetVariablesOfProducts(Guid ProductID)
        {
            List<T> result = new List<T>();
            SqlDataReader dr = null;
            string outfilter;
            outfilter = "PRODUCT.prcGetProductVariableofProduct";
            SqlParameter pars = new SqlParameter("@ProductID", ProductID); 

            using (_conn)
            {
                Open();
                SqlCommand cmd = new SqlCommand(outfilter, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(pars);
                dr = cmd.ExecuteReader();

                using (dr)
                {
                    if (dr.HasRows)
                    {
                        #region Ciclo Interno
                        result = new List<T>();
                        while (dr.Read())
                        {
                            T local = new T();

                            // These name-based getters are assigned straight to domain properties,
                            // so they are overloads that return the plain value rather than the
                            // SqlGuid and SqlString types used in GetList.
                            local.ProductVariableID = dr.GetSqlGuid("ProductVariableID");
                            // VariableValues is kept as the raw column text and is also passed to
                            // GetValueFromOwnJson, whose result fills VariableValuesDelimited, so
                            // both forms come from the same column.
                            local.Variable = new Variable<Guid>()
                            {
                                VariableID = dr.GetSqlGuid("VariableID"),
                                VariableFormat = dr.GetSqlString("VariableFormat"),
                                VariableToSupplier = dr.GetSqlBoolean("VariableToSupplier"),
                                VariableIsRequired = dr.GetSqlBoolean("VariableIsRequired"),
                                VariableName = dr.GetSqlString("VariableName"),
                                VariableDescription = dr.GetSqlString("VariableDescription"),
                                VariableType = new VariableType<Guid>()
                                {
                                    VariableTypeID = dr.GetSqlGuid("VariableTypeID"),
                                    VariableTypeName = dr.GetSqlString("VariableTypeName"),
                                },
                                VariableValues = dr.GetSqlString("VariableValues"),
                                VariableValuesDelimited = SqlClientExtensions.GetValueFromOwnJson(dr.GetSqlString("VariableValues")),
                                VariableAlias=dr.GetSqlString("VariableAlias")
                            };

                            // Only the product's category ID is filled; ProductID is not read, as
                            // every row belongs to the product passed in.
                            local.Product = new Product<Guid>()
                            {
                                Category = new Category<Guid>() { CategoryID = dr.GetSqlGuid("CategoryID") }
                            };
                            
                            // The value this product holds for the variable, separate from
                            // VariableValues, which belongs to the variable itself.
                            local.VariableValue = dr.GetSqlString("VariableValue");
                            result.Add(local);
                        }
                        #endregion
                    }
                }
            }
            // Rows come back in the order the procedure returns them, one T for each row.
            return result;
        }
    }
}
