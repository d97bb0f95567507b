/*
 * Opens a LINQ to SQL DataContext over a connection supplied by the caller, exposing the company,
 * contact, address and city tables, which the DataContext constructor fills in.
 */
using System.Data.Linq;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic.Models
{
    public class IFFCompanyContext : DataContext
    {
        public Table<CompanyContactTable> CompanyContact;
        public Table<CompanyAddressTable> CompanyAddress;
        public Table<CompanyTable> Company;
        public Table<CityTable> City;

        public IFFCompanyContext(System.Data.IDbConnection connection) : base(connection)
        {

        }
    }


}
