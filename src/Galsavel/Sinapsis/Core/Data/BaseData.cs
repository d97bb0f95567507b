using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Core.Data
{
    /// <summary>
    /// Base of every repository: holds the connection and its string, the company the
    /// repository works for, and the paging parameters of the paged procedures.
    /// </summary>
    public abstract class BaseData<T, K> : IData<T, K>, IDataOperations<T, K>, IDisposable
    {
        protected SqlConnection _conn;

        protected string _strConn;

        public Guid CompanyID { get; protected set; }

        protected BaseData(SqlConnection conn)
        {
            _conn = conn;
            _strConn = conn.ConnectionString;
        }

        /// <summary>
        /// Connects with the "SinapsisCnx" string; every connection opened sets the company in
        /// the session context, which scopes the company's procedures.
        /// </summary>
        protected BaseData(Guid CompanyID)
            : this(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
            this.CompanyID = CompanyID;
        }

        /// <summary>
        /// Opens the connection, first giving it back its string when a using block has
        /// disposed it.
        /// </summary>
        public void Open()
        {
            if (_conn.State == ConnectionState.Open)
                return;
            CreateConnection();
            _conn.Open();
            if (CompanyID != Guid.Empty)
                SetCompanySessionVariable(_conn);
        }

        public void Close()
        {
            _conn.Close();
        }

        /// <summary>
        /// Makes a closed or disposed connection usable again, keeping the same object so that a
        /// using block around _conn disposes the connection that was opened.
        /// </summary>
        public void CreateConnection()
        {
            if (_conn.State == ConnectionState.Closed && string.IsNullOrEmpty(_conn.ConnectionString))
                _conn.ConnectionString = _strConn;
        }

        /// <summary>
        /// Puts this repository's company in the session context of conn.
        /// </summary>
        protected void SetCompanySessionVariable(SqlConnection conn)
        {
            var cmd = new SqlCommand("sp_set_session_context", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@key", "CompanyID");
            cmd.Parameters.AddWithValue("@value", CompanyID);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Adds the page and page size of gridOptions to a paged procedure's command.
        /// </summary>
        protected SqlCommand AddFilter(GridOptions gridOptions, SqlCommand cmd)
        {
            cmd.Parameters.AddWithValue("@Page", gridOptions.Page);
            cmd.Parameters.AddWithValue("@PageSize", gridOptions.PageSize);
            return cmd;
        }

        public virtual T Add(T data)
        {
            throw new NotSupportedException();
        }

        public virtual void Update(T data)
        {
            throw new NotSupportedException();
        }

        public virtual void Delete(T data)
        {
            throw new NotSupportedException();
        }

        public virtual T Get(K identifer)
        {
            throw new NotSupportedException();
        }

        public virtual GridResult<T> GetList(GridOptions gridOptions = null)
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
            _conn.Dispose();
        }
    }
}
