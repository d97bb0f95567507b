/*
 * Runs the stored procedure Membership.GetPreviousValue for one record of an Entity and returns
 * its rows as Dapper dynamic objects. GetPreviousValue builds the inputs from two helpers:
 * GetTable maps the entity to a schema-qualified table name, and GetPrimaryKeyName builds the key
 * column name. It passes both, plus the Guid key value, as input parameters. The connection comes
 * from the SinapsisCnx configuration entry and is handed to the base class.
 */
using Dapper;
using Galsavel.Sinapsis.Core.Audit;
using Galsavel.Sinapsis.Core.Data;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.DAO.Audit
{
    /// <summary>
    /// Uses Guid as the key type, and T must be an AuditResponse keyed by Guid.
    /// </summary>
    public class DAOAudit<T> : BaseData<T, Guid> where T : AuditResponse<Guid>
    {
        /// <summary>
        /// If the config file has no SinapsisCnx entry, the indexer returns null and reading
        /// ConnectionString throws a NullReferenceException during construction.
        /// </summary>
        public DAOAudit() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString))
        {
        }

        public dynamic GetPreviousValue(Entity entity, Guid ObjectID)
        {
            dynamic response;
            // The using block disposes the connection held in _conn when the query finishes.
            using (this._conn)
            {
                this.Open();
                DynamicParameters dynamicParameters = new DynamicParameters();
                // Table and key names go in as DbType.String, which maps to nvarchar. The null
                // size, precision and scale arguments leave those to Dapper's defaults.
                dynamicParameters.Add("@MyTable", (object)this.GetTable(entity), new DbType?(DbType.String), new ParameterDirection?(ParameterDirection.Input), new int?(), new byte?(), new byte?());
                dynamicParameters.Add("@MyPrimaryKey", (object)this.GetPrimaryKeyName(entity), new DbType?(DbType.String), new ParameterDirection?(ParameterDirection.Input), new int?(), new byte?(), new byte?());
                // The key value goes in as DbType.Guid, so it reaches SQL Server as
                // uniqueidentifier rather than text.
                dynamicParameters.Add("@MyPrimaryKeyValue", (object)ObjectID, new DbType?(DbType.Guid), new ParameterDirection?(ParameterDirection.Input), new int?(), new byte?(), new byte?());
                string sql = "[Membership].[GetPreviousValue]";
                // Dapper buffers results by default, so the rows are read into memory before the
                // connection is disposed.
                response = this._conn.Query<dynamic>(sql, dynamicParameters, commandType: CommandType.StoredProcedure);
            }
            return response;
        }

        private string GetTable(Entity entity)
        {
            // Any entity not listed in the switch keeps the dbo schema.
            Schema schema = Schema.dbo;
            switch (entity)
            {
                case Entity.GenericSocialNetwork:
                    schema = Schema.Storage;
                    break;
                case Entity.Idioma:
                    schema = Schema.Base;
                    break;
                case Entity.NivelEducacionEstudiante:
                    schema = Schema.Base;
                    break;
                case Entity.NivelEvaluacion:
                    schema = Schema.Base;
                    break;
                case Entity.OrigenPersona:
                    schema = Schema.Base;
                    break;
                case Entity.ProyecoInvestigacion:
                    schema = Schema.Base;
                    break;
                case Entity.SituacionLaboral:
                    schema = Schema.Base;
                    break;
                case Entity.TipoProductos:
                    schema = Schema.Base;
                    break;
                case Entity.TipoResultado:
                    schema = Schema.Base;
                    break;
                case Entity.GenericInformation:
                    schema = Schema.Forms;
                    break;
                case Entity.OR_Forms:
                    schema = Schema.Forms;
                    break;
                case Entity.Aseguradora:
                    schema = Schema.Person;
                    break;
                case Entity.Deceso:
                    schema = Schema.Person;
                    break;
                case Entity.Seguro:
                    schema = Schema.Person;
                    break;
                case Entity.EmployeeLog:
                    schema = Schema.Storage;
                    break;
                case Entity.FormInformation:
                    schema = Schema.Forms;
                    break;
                case Entity.OR_OneRecordGenericForms:
                    schema = Schema.Storage;
                    break;
                case Entity.OR_OneRecordGenericFormsLog:
                    schema = Schema.dbo;
                    break;
                case Entity.OR_OneRecordSportForms:
                    schema = Schema.Sport;
                    break;
                case Entity.Student:
                    schema = Schema.People;
                    break;
                case Entity.AlliedUniversity:
                    schema = Schema.People;
                    break;
                case Entity.University:
                    schema = Schema.People;
                    break;
                case Entity.ContactoAliado:
                    schema = Schema.Contact;
                    break;
                case Entity.ContactoBeneficiario:
                    schema = Schema.Contact;
                    break;
                case Entity.ContactoEstudiante:
                    schema = Schema.Contact;
                    break;
                case Entity.ContactoInvestigadorExterno:
                    schema = Schema.Contact;
                    break;
                case Entity.ContactoOrganzacion:
                    schema = Schema.Contact;
                    break;
                case Entity.ContactoPersonaNatural:
                    schema = Schema.Contact;
                    break;
                case Entity.ProyectoTrabajoGrado:
                    schema = Schema.dbo;
                    break;
            }
            // Enum ToString yields the member name, so Entity.Idioma gives "Base.Idioma" and
            // Entity.Student gives "People.Student".
            return schema.ToString() + "." + entity.ToString();
        }

        private string GetPrimaryKeyName(Entity entity)
        {
            // Appends "ID" to the enum member name, so Entity.Student gives "StudentID" and
            // Entity.Deceso gives "DecesoID".
            return entity.ToString() + "ID";
        }

        /// <summary>
        /// This override and the Delete, Update, Get and GetList overrides below each throw
        /// NotImplementedException, so callers get data from this type only through
        /// GetPreviousValue.
        /// </summary>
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

        public override Core.Infrastructure.GridResult<T> GetList(Core.Infrastructure.GridOptions gridOptions = null)
        {
            throw new NotImplementedException();
        }
    }
}
