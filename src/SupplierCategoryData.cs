/*
 * Stores and reads supplier-to-category links in SQL Server through stored procedures in the
 * Supplier schema. Each method opens the inherited connection, runs one procedure, and disposes
 * the connection when its using block ends. Add, Update and Delete send the link's own ID with the
 * supplier and category IDs, and treat an affected-row count below 1 as failure. The readers turn
 * each result row into a T, filling Supplier and Category by calling Get on the two nested data
 * objects held in fields, then calling CreateConnection on that object right after each such Get.
 * Paged and unpaged reads return the same GridResult shape, with the paged total taken from a Rows
 * column.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System;
using Dapper;
using System.Configuration;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// T needs a parameterless constructor because every result and row is built with new T(); the
    /// city, state and country types are only passed through to SupplierData.
    /// </summary>
    public class SupplierCategoryData<T, Cat, S, CI, GS, Co> : Core.Data.BaseData<T, Guid>
        where T : SupplierCategory<Guid>, new()
        where Cat : Category<Guid>, new()
        where S : Supplier<Guid>, new()
        where CI : City<Guid>, new()
        where GS : GeographicalState<Guid>
        where Co : Country<Guid>
    {
        /// <summary>
        /// Nested data objects used to load the full category and supplier for each row read; they
        /// live as long as this instance and are reused across rows and calls.
        /// </summary>
        private CategoryData<Cat> _Category = new CategoryData<Cat>();
        private SupplierData<S, CI, GS, Co> _Supplier = new SupplierData<S, CI, GS, Co>();
        /// <summary>
        /// The connection string comes from the SBSSupplier entry in the configuration file; if
        /// that entry is absent the indexer yields null and construction fails with a
        /// NullReferenceException.
        /// </summary>
        public SupplierCategoryData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SBSSupplier"].ConnectionString))
        {

        }
        public override T Add(T data)
        {
            // The using block disposes _conn when the method returns or throws, so the instance's
            // connection is not left open between calls.
            using (_conn)
            {
                Open();

                SqlParameter[] prm = {
            new SqlParameter("@SupplierCategoryID", data.SupplierCategoryID),
            new SqlParameter("@SupplierID", data.Supplier.SupplierID),
            new SqlParameter("@CategoryID", data.Category.CategoryID)
            };

                // The ID parameter is InputOutput so the procedure can write back the ID it
                // stores; that value is read from Parameters[0] after the command runs.
                prm[0].Direction = ParameterDirection.InputOutput;

                SqlCommand cmd = new SqlCommand("Supplier.prcSupplierCategory_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prm);

                // The returned T carries only the new SupplierCategoryID; Supplier and Category
                // are left as new T() sets them and are not copied from data.
                T res = new T();

                // An affected-row count below 1 is treated as failure and raised as
                // ApplicationException instead of returning a result.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    res.SupplierCategoryID = Guid.Parse(cmd.Parameters[0].Value.ToString());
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

                Open();

                // Only the link's ID is sent, so Supplier and Category on data are never read here
                // and may be null.
                SqlParameter[] prm = { new SqlParameter("@SupplierCategoryID", data.SupplierCategoryID) };

                SqlCommand cmd = new SqlCommand("Supplier.prcSupplierCategory_DEL", _conn);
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

                Open();

                // data.Supplier and data.Category must both be set; if either is null, a
                // NullReferenceException is thrown while the parameters are built, before the
                // command runs.
                SqlParameter[] prm = {
              new SqlParameter("@SupplierCategoryID", data.SupplierCategoryID),
              new SqlParameter("@SupplierID", data.Supplier.SupplierID),
              new SqlParameter("@CategoryID", data.Category.CategoryID)
              };

                SqlCommand cmd = new SqlCommand("Supplier.prcSupplierCategory_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(prm);

                int r = cmd.ExecuteNonQuery();

                if (r < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }
        public override T Get(Guid identifer)
        {
            SqlParameter prm = new SqlParameter("@SupplierCategoryID", identifer);
            SqlDataReader rdr = null;

            T res = new T();

            using (_conn)
            {

                Open();

                SqlCommand Cmd = new SqlCommand("Supplier.prcGetSupplierCategory", _conn);
                Cmd.CommandType = CommandType.StoredProcedure;
                Cmd.Parameters.Add(prm);

                rdr = Cmd.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            // Columns are read by position (0 link ID, 1 supplier ID, 2 category
                            // ID), so the procedure's column order must stay fixed; a NULL in any
                            // of them makes .Value throw SqlNullValueException.
                            res.SupplierCategoryID = rdr.GetSqlGuid(0).Value;
                            res.Supplier = _Supplier.Get(rdr.GetSqlGuid(1).Value);
                            // Each nested Get is followed at once by CreateConnection on that same
                            // object, so its next Get, on a later row or call, starts from a
                            // connection it has set up again.
                            _Supplier.CreateConnection();
                            res.Category = _Category.Get(rdr.GetSqlGuid(2).Value);
                            _Category.CreateConnection();
                            // Only the first row is used because the method returns from inside
                            // the loop; with no rows it falls through and returns the bare new
                            // T().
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
            // A non-null gridOptions selects the paged procedure and AddFilter adds its
            // parameters; null selects the full-list procedure, and Total then stays 0.
            var strProcedure = gridOptions != null ? "Supplier.prcGetSupplierCategoryPaginado" : "Supplier.prcGetSupplierCategoryList";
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
                        // Each row runs one supplier Get and one category Get, so N rows cost 2N
                        // further procedure calls on the nested objects.
                        while (rdr.Read())
                        {
                            T r = new T();
                            r.SupplierCategoryID = rdr.GetSqlGuid(rdr.GetOrdinal("SupplierCategoryID")).Value;
                            r.Supplier = _Supplier.Get(rdr.GetSqlGuid(rdr.GetOrdinal("SupplierID")).Value);
                            _Supplier.CreateConnection();
                            r.Category = _Category.Get(rdr.GetSqlGuid(rdr.GetOrdinal("CategoryID")).Value);
                            _Category.CreateConnection();
                            if (gridOptions != null)
                            {
                                // Every paged row carries the Rows column and each read overwrites
                                // total, so the last row's value wins: a page of 3 rows each
                                // reporting 42 gives Data.Count 3 and Total 42. The unpaged result
                                // is never asked for Rows, so it need not have that column.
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
        /// Lists the links of one supplier, choosing the paged or plain by-supplier procedure the
        /// same way GetList does, and fills each row with the full supplier and category through
        /// the nested Get calls.
        /// </summary>
        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            var total = 0;
            List<T> lista = new List<T>();
            SqlParameter[] prm = { new SqlParameter("@SupplierID", identifer) };

            using (_conn)
            {
                Open();
                var strProcedure = gridOptions != null ? "Supplier.prcGetSupplierCategoryPaginadoBySupplier" : "Supplier.prcGetSupplierCategoryBySupplier";
                var cmd = new SqlCommand(strProcedure, _conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }
                // @SupplierID is added after AddFilter, so the procedure receives both the filter
                // parameters and the supplier ID.
                cmd.Parameters.AddRange(prm);
                var res = cmd.ExecuteReader();
                using (res)
                {
                    if (res.HasRows)
                    {
                        while (res.Read())
                        {
                            var resEnd = new T();
                            resEnd.SupplierCategoryID = res.GetSqlGuid(res.GetOrdinal("SupplierCategoryID")).Value;
                            resEnd.Supplier = _Supplier.Get(res.GetSqlGuid(res.GetOrdinal("SupplierID")).Value);
                            _Supplier.CreateConnection();
                            resEnd.Category = _Category.Get(res.GetSqlGuid(res.GetOrdinal("CategoryID")).Value);
                            _Category.CreateConnection();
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

        /// <summary>
        /// Runs the same procedures with the same parameters as GetListByIdOptionTwo, but does not
        /// look the category up.
        /// </summary>
        public GridResult<T> GetListPaginadoById(Guid id, GridOptions gridOptions = null)
        {
            var total = 0;
            List<T> lista = new List<T>();
            SqlParameter[] prm = { new SqlParameter("@SupplierID", id) };

            using (_conn)
            {
                Open();
                var strProcedure = gridOptions != null ? "Supplier.prcGetSupplierCategoryPaginadoBySupplier" : "Supplier.prcGetSupplierCategoryBySupplier";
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
                        while (res.Read())
                        {
                            var resEnd = new T();
                            // Each row's category is a plain Category<Guid> holding only
                            // CategoryName from the row, so its CategoryID stays at its default
                            // and it is not a Cat instance.
                            var cat = new Category<Guid>();
                            resEnd.SupplierCategoryID = res.GetSqlGuid(res.GetOrdinal("SupplierCategoryID")).Value;
                            resEnd.Supplier = _Supplier.Get(res.GetSqlGuid(res.GetOrdinal("SupplierID")).Value);
                            _Supplier.CreateConnection();
                            cat.CategoryName = res.GetSqlString(res.GetOrdinal("CategoryName")).Value;
                            resEnd.Category = cat;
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
