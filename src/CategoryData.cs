/*
 * Maps category records to and from SQL Server stored procedures in the IFF schema, for any
 * Category<Guid> subtype that has a parameterless constructor. Each method opens the inherited
 * connection, runs one stored procedure, and either checks the affected-row count (Add, Update,
 * Delete) or maps reader rows into new T instances (Get, GetList). GetList switches between a
 * paged procedure and a full-list procedure depending on whether grid options are supplied.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using System.Configuration;


namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class CategoryData<T> : BaseData<T, Guid>
        where T : Category<Guid>, new()
    {
         /// <summary>
         /// The connection string comes from the "SinapsisCnx" configuration entry. If that entry
         /// is missing, the indexer returns null and the constructor throws.
         /// </summary>
         public CategoryData()
             : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        { 
        
        }

         public override T Add(T data)
         {
             // Disposing _conn here closes the connection at the end of the block, even when the
             // block throws.
             using (_conn)
             {
                 Open();

                 SqlParameter[] _params = new SqlParameter[3] {          
                    new SqlParameter("@CategoryID",      data.CategoryID),
                    new SqlParameter("@CategoryName",    data.CategoryName),
                    new SqlParameter("@CategoryWeight",  data.CategoryWeight)
                 };
                 // InputOutput lets the procedure write the generated key back into @CategoryID,
                 // which is read after execution.
                 _params[0].Direction = ParameterDirection.InputOutput;

                 SqlCommand _command = new SqlCommand("IFF.prcCategory_ADD", _conn);
                 _command.CommandType = CommandType.StoredProcedure;
                 _command.Parameters.AddRange(_params);

                 // The returned object is a new T with only CategoryID filled in. Name and weight
                 // are not copied from data.
                 T Category = new T();

                 // Zero or a negative count (ExecuteNonQuery returns -1 when the procedure
                 // suppresses row counts) is treated as a failure.
                 if (_command.ExecuteNonQuery() >= 1)
                 {
                     // Parameters[0] is the InputOutput @CategoryID. Its value is parsed through
                     // its string form.
                     Category.CategoryID = Guid.Parse(_command.Parameters[0].Value.ToString());
                 }
                 else
                 {
                     throw new ApplicationException("The command of add contract doesn't work");
                 }

                 return Category;
             }
         }

         public override void Delete(T data)
         {
             using (_conn)
             {
                 Open();

                 SqlParameter[] _params = new SqlParameter[1] {          
                    new SqlParameter("@CategoryID",      data.CategoryID)
                 };

                 SqlCommand _command = new SqlCommand("IFF.prcCategory_DEL", _conn);
                 _command.CommandType = CommandType.StoredProcedure;
                 _command.Parameters.AddRange(_params);

                 int res = _command.ExecuteNonQuery();

                 // Fewer than one affected row, for example when no category has that ID, raises
                 // an exception rather than returning silently.
                 if (res < 1)
                     throw new ApplicationException("NoProcess");
             }
         }

         public override void Update(T data)
         {
             using (_conn)
             {
                 Open();

                 SqlParameter[] _params = new SqlParameter[3] {          
                    new SqlParameter("@CategoryID",      data.CategoryID),
                    new SqlParameter("@CategoryName",    data.CategoryName),
                    new SqlParameter("@CategoryWeight",  data.CategoryWeight)
                 };

                 SqlCommand _command = new SqlCommand("IFF.prcCategory_UPD", _conn);
                 _command.CommandType = CommandType.StoredProcedure;
                 _command.Parameters.AddRange(_params);

                 int res = _command.ExecuteNonQuery();

                 // As with Delete, an update that touches no rows is reported by throwing.
                 if (res < 1)
                     throw new ApplicationException("The command of add contract doesn't work");

             }
         }

         #region .:SELECT:.

         /// <summary>
         /// Columns are read by position: 0 ID, 1 name, 2 parent, 3 weight. Only the first row is
         /// mapped. When no row matches, a new T with default field values is returned instead of
         /// null.
         /// </summary>
         public override T Get(Guid identifer)
         {


             SqlParameter _params = new SqlParameter("@CategoryID", identifer);
             SqlDataReader _datareader = null;
             T _category = new T();

             using (_conn)
             {
                 Open();
                 SqlCommand _command = new SqlCommand("IFF.prcGetCategory", _conn);
                 _command.CommandType = CommandType.StoredProcedure;
                 _command.Parameters.Add(_params);
                 _datareader = _command.ExecuteReader();

                 using (_datareader)
                 {
                     if (_datareader.HasRows)
                     {
                         while (_datareader.Read())
                         {
                             // A NULL parent column is stored as Guid.Empty, not as null, so
                             // callers see Guid.Empty rather than a missing value.
                             Guid? _parent = Guid.Empty;
                             _category.CategoryID = _datareader.GetSqlGuid(0).Value;
                             _category.CategoryName = _datareader.GetSqlString(1).Value;
                             if (!_datareader.IsDBNull(2))
                                 _parent = _datareader.GetSqlGuid(2).Value;

                             _category.CategoryParent = _parent;
                             _category.CategoryWeight = _datareader.GetSqlInt32(3).Value;

                             return _category;
                         }
                     }
                 }
             }

             return _category;
         }

         public override GridResult<T> GetList(GridOptions gridOptions = null)
         {
             try
             {

                 List<T> _list = new List<T>();
                 Int32 _rows = 0;
                 SqlDataReader _datareader = null;
                 String _procedure = String.Empty;

                  // With grid options the paged procedure is used, which also returns a Rows
                  // column. Without them, the full list is fetched.
                  if (gridOptions != null)
                  {
                      _procedure = "IFF.prcGetCategoryPaginado";
                  }
                  else
                  {
                      _procedure = "IFF.prcGetCategoryList";
                  }

                 using (_conn)
                 {
                     Open();

                     SqlCommand _command = new SqlCommand(_procedure, _conn);
                     _command.CommandType = CommandType.StoredProcedure;

                     if (gridOptions != null)
                     {
                         // AddFilter is inherited. It adds the paging and filter parameters from
                         // gridOptions and returns the command to execute.
                         _command = AddFilter(gridOptions, _command);
                     }

                     _datareader = _command.ExecuteReader();

                     using (_datareader)
                     {
                         if (_datareader.HasRows)
                         {
                             _list = new List<T>();
                             while (_datareader.Read())
                             {
                                 T _category = new T();
                                 Guid? _parent = Guid.Empty;
                                 // Unlike Get, columns here are looked up by name, so the
                                 // procedure's column order does not matter.
                                 _category.CategoryID = _datareader.GetSqlGuid(_datareader.GetOrdinal("CategoryID")).Value;
                                 _category.CategoryName = _datareader.GetSqlString(_datareader.GetOrdinal("CategoryName")).Value;

                                 if (!_datareader.IsDBNull(_datareader.GetOrdinal("CategoryParent")))
                                     _parent = _datareader.GetSqlGuid(_datareader.GetOrdinal("CategoryParent")).Value;

                                 _category.CategoryParent = _parent;

                                 _category.CategoryWeight = _datareader.GetSqlInt32(_datareader.GetOrdinal("CategoryWeight")).Value;

                                 if (gridOptions != null)
                                 {
                                     // Rows is overwritten on every row, so Total ends up as the
                                     // value on the last row. Without grid options Total stays 0.
                                     _rows = _datareader.GetSqlInt32(_datareader.GetOrdinal("Rows")).Value;
                                 }
                                 
                                 _list.Add(_category);
                             }
                         }
                     }

                    // When the reader has no rows, Data is the empty list created above, not null.
                    return new GridResult<T>() { Data = _list, Total = _rows };
                 }

             }
             catch (Exception ex)
             {

                 // Any failure is rethrown as ApplicationException, keeping the original message
                 // and the original exception as inner.
                 throw new ApplicationException(ex.Message, ex);
             }
          
         }

         #endregion
    }
}
