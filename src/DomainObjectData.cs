/*
 * Data-access class for domain objects. It is keyed by Guid on top of BaseData and gets a
 * SqlConnection built from the "SinapsisCnx" connection string.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Membership;
using Galsavel.Sinapsis.Core.Infrastructure;


namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class DomainObjectData<T> : BaseData<T, Guid> where T : DomainObject<Guid>
    {
        /// <summary>
        /// The connection is built once per instance and handed to the BaseData constructor; a
        /// missing "SinapsisCnx" entry makes the lookup return null and throw.
        /// </summary>
        public DomainObjectData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }

        public override T Add(T data)
        {
            throw new NotImplementedException();
        }

        public override void Delete(T data)
        {
            throw new NotImplementedException();
        }

        public override void Update(T data)
        {
            throw new NotImplementedException();
        }

        public override T Get(Guid identifer)
        {
            throw new NotImplementedException();
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            throw new NotImplementedException();
        }

    }
}
