using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Company;
using Galsavel.Sinapsis.Core.Domain.IFF;
using System;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Data access for companies. Its only caller, CompanyContactData, builds it with the company
    /// it works for and runs none of its operations, so it adds none to those of BaseData.
    /// </summary>
    public class CompanyData<C, S, CoT, LT> : BaseData<C, Guid>
        where C : Company<Guid>
        where S : CorporateSector<Guid>
        where CoT : CompanyType<Guid>
        where LT : CompanyTypeLicense<Guid>
    {
        public CompanyData(Guid CompanyID) : base(CompanyID) { }
    }
}
