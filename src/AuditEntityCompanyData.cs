/*
 * Reads and updates the audit settings of each company through SQL Server stored procedures.
 * GetList runs a paged procedure when grid options are given and a full-list procedure otherwise.
 * It builds one T per result row, with a nested AuditEntity and Company, and in paged mode takes
 * the total count from a Rows column. Update sends the entry ID and its two flags to an update
 * procedure and throws when no row is reported as changed. Both methods run inside a using block
 * on the inherited connection, which is disposed when each call ends.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Audit;
using Galsavel.Sinapsis.Core.Domain.Company;
using Galsavel.Sinapsis.Core.Domain.Membership;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SqlServer
{
    /// <summary>
    /// Data access for T, a company audit entry keyed by Guid, with the company ID handed straight
    /// to the BaseData constructor.
    /// </summary>
    public class AuditEntityCompanyData<T> : BaseData<T, Guid> where T : AuditEntityCompany<Guid>, new()
    {
        public AuditEntityCompanyData(Guid CompanyID) : base(CompanyID) { }
        /// <summary>
        /// Metodo para consultar la configuracion de auditoria de las compañías
        /// </summary>
        /// <returns></returns>
        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            // Stays empty when the reader has no rows, so an empty query gives a result with no
            // items and Total 0 rather than null.
            List<T> list = new List<T>();
            int total = 0;
            SqlDataReader reader = null;
            string spName = string.Empty;
            // Non-null grid options select the paged procedure, whose rows also carry a Rows
            // count; null selects the whole list.
            if (gridOptions != null)
            {                
                spName = "Membership.prcGetAuditEntityCompanyPaginado";
            }
            else
            {
                spName = "Membership.prcGetAuditEntityCompanyList";
            }

            using (_conn)
            {
                // Opens only when the connection is not already open, so an open connection is not
                // opened a second time.
                if (_conn.State != ConnectionState.Open)
                {
                    Open();
                }
                var command = new SqlCommand(spName, _conn);
                command.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    // AddFilter returns the command to use, so its result replaces the local
                    // command.
                    command = AddFilter(gridOptions, command);
                }
                reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        list = new List<T>();
                        while (reader.Read())
                        {
                            T item = new T();
                            AuditEntity<Guid> auditEntity = new AuditEntity<Guid>();
                            Company<Guid> company = new Company<Guid>();

                            // Each column is found by name: a missing column makes GetOrdinal
                            // throw, and a database NULL makes .Value throw SqlNullValueException.
                            auditEntity.AuditEntityID = reader.GetSqlGuid(reader.GetOrdinal("AuditEntityID")).Value;
                            auditEntity.AuditEntityName = reader.GetSqlString(reader.GetOrdinal("AuditEntityName")).Value;
                            auditEntity.AuditEntityValue = reader.GetSqlString(reader.GetOrdinal("AuditEntityValue")).Value;
                            // These three values belong to the company entry itself, while the
                            // fields around them fill the shared AuditEntity definition.
                            item.AuditEntityON = reader.GetSqlBoolean(reader.GetOrdinal("AuditEntityON")).Value;
                            item.AuditEntityAdvance = reader.GetSqlBoolean(reader.GetOrdinal("AuditEntityAdvance")).Value;
                            item.AuditCompanyID = reader.GetSqlGuid(reader.GetOrdinal("AuditCompanyID")).Value;
                            auditEntity.AuditEntityAdvanceApply = reader.GetSqlBoolean(reader.GetOrdinal("AuditEntityAdvanceApply")).Value;
                            auditEntity.AuditEntityApply = reader.GetSqlBoolean(reader.GetOrdinal("AuditEntityApply")).Value;

                            company.CompanyID = reader.GetSqlGuid(reader.GetOrdinal("CompanyID")).Value;
                            company.CompanyName = reader.GetSqlString(reader.GetOrdinal("CompanyName")).Value;
                            if (gridOptions != null)
                            {
                                // Read on every row, so the value on the last row read becomes
                                // Total; with no rows Total stays 0.
                                total = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            item.AuditEntity = auditEntity;
                            item.Company = company;
                            list.Add(item);

                        }
                    }
                }
            }
            return new GridResult<T>
            {
                Data = list,
                Total = total
            };
        }

        /// <summary>
        /// Only the entry ID and its two switches are sent, so AuditEntity and Company on data are
        /// not written.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                //Se crean los parametros de la operacion update
                SqlParameter[] parameters = new SqlParameter[]{
                    new SqlParameter("@AuditCompanyID",data.AuditCompanyID),
                    new SqlParameter("@AuditEntityON",data.AuditEntityON),
                    new SqlParameter("@AuditEntityAdvance",data.AuditEntityAdvance),
                    };
                //Se crea el comando para invocar el procedimiento almacenado
                SqlCommand command = new SqlCommand("Membership.prcAuditEntityCompany_UPD", _conn);
                //Se especifica que es un procedimiento almacenado
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(parameters);

                int r = command.ExecuteNonQuery();
                // ExecuteNonQuery returns the affected row count; a count below 1 raises
                // ApplicationException inside the using block, so the connection is still
                // disposed.
                if (r < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }
    }
}
