/*
 * Exposes read-only access to views in the PowerBI schema through the SinapsisStageCnx connection
 * string. The add, delete, update, get and list overrides all throw NotSupportedException, which
 * leaves GetViewOfPowerBI as the only working call.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using Dapper;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class PowerBIData<T> : BaseData<T, Guid> where T : Category<Guid>

    {
        public PowerBIData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisStageCnx"].ConnectionString))
        {
        }

        public override T Add(T data)
        {
            throw new NotSupportedException();
        }

        public override void Delete(T data)
        {
            throw new NotSupportedException();
        }

        public override void Update(T data)
        {
            throw new NotSupportedException();
        }

        public override T Get(Guid identifer)
        {
            throw new NotSupportedException();
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            throw new NotSupportedException();
        }

        public object GetViewOfPowerBI(PowerBIViews powerBIViews)
        {
            object reader;
            using (_conn)
            {
                base.Open();
                try
                {
                    // The view name is the text of the enum value, so each enum member must match
                    // a view name in the PowerBI schema.
                    string _query = _query = "Select * from PowerBI."+powerBIViews.ToString();

                    // Dapper buffers rows by default, so the result stays readable after the using
                    // block disposes the connection. Any failure is rethrown with the original
                    // exception as InnerException.
                    reader = this._conn.Query<object>(_query, commandTimeout: 720);
                }
                catch (Exception error)
                {
                    throw new Exception("err", error);
                }
            }

            return reader;
        }
    }
}
