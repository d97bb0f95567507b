/*
 * Data access for feature configurations whose connection comes from the SinapsisCnx connection
 * string in configuration instead of from the company ID.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Feature;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Configuration;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SqlServer
{
    public class FeatureConfigurationData<T> : BaseData<T, Guid> where T : FeatureConfiguration<Guid>
    {
        public FeatureConfigurationData(Guid CompanyID) : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString)) { }
    }
}
