/*
 * Reads and updates the links between roles and domain objects through Membership stored
 * procedures. Update writes the enable and visible flags of one link. GetInformation and
 * GetDomainObjectRoleRbyRole_View read links for a role, switch to a paginated procedure when grid
 * options are given, and give each T a nested DomainObject. Every method wraps the _conn inherited
 * from BaseData in a using block, which disposes it, so the read methods check its state before
 * opening.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.Membership;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// The company ID goes straight to the BaseData constructor, and no connection string is read
    /// in this class.
    /// </summary>
    public class DomainObjectRoleData<T> : BaseData<T, Guid> where T : DomainObjectRole<Guid>
    {    public DomainObjectRoleData(Guid CompanyID):base(CompanyID)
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

        /// <summary>
        /// Sends the link's ID and its enable and visible flags to
        /// Membership.prcDomainObjectRole_UPD. ExecuteNonQuery returns the affected row count, and
        /// anything below 1 raises ApplicationException. A procedure that turns row counts off
        /// returns -1 here, which also throws.
        /// </summary>
        public override void Update(T data)
        {
            using (_conn)
            {
                // The connection is opened before the command is built, and the using block
                // disposes it afterwards, even when the exception is thrown.
                base.Open();
                SqlParameter[] param = {new SqlParameter("@DomainObjectRoleID",data.DomainObjectRoleID),
                                        new SqlParameter("@DomainObjectRoleEnable",data.DomainObjectRoleEnable),
                                        new SqlParameter("@DomainObjectRoleVisible",data.DomainObjectRoleVisible),
                };

                SqlCommand command = new SqlCommand("Membership.prcDomainObjectRole_UPD",
                                                    _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(param);        
                int x = command.ExecuteNonQuery();
                if (x < 1) throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override T Get(Guid identifer)
        {
            throw new NotImplementedException();
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The enums are sent by name through ToString, so a Vistas member named X reaches the
        /// procedure as the string "X". Renaming an enum member changes what the procedure
        /// receives.
        /// </summary>
        public GridResult<T> GetInformation(string Role, Modulos Entity, Vistas View, GridOptions gridOptions = null)
        {
            IList<T> dbResponse = new List<T>();
            int rows = 0;            
            SqlParameter[] param = { new SqlParameter("@Role", Role),
                                     new SqlParameter("@View",View.ToString()),
                                     new SqlParameter("@Modulo",Entity.ToString())
            };
            SqlDataReader reader = null;
            string store = string.Empty;
            if (gridOptions != null)
            {
                store = "Membership.prcGetInformationRolesPaginado";
            }
            else
            {
                store = "Membership.prcGetInformationRoles";
            }
            using (_conn)
            {
                // _conn may have been disposed by an earlier call's using block, so its state is
                // checked here; an open connection is closed first, so base.Open starts from a
                // closed one.
                if (_conn.State == ConnectionState.Closed)
                {//cuando se reabre el patron singlenton no se crea la conexion, entonces la creamos manualmente
                    CreateConnection();
                }
                if (_conn.State == ConnectionState.Open)
                {
                    Close();
                }
                base.Open();


                SqlCommand command = new SqlCommand(store,
                                                   _conn);
                command.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    // AddFilter runs before @Role, @View and @Modulo are added, so the paginated
                    // procedure gets the grid parameters and these three on the same command.
                    command = AddFilter(gridOptions, command);
                }
                command.Parameters.AddRange(param);
                reader = command.ExecuteReader();
                using (reader)
                {
                    // With no rows, dbResponse stays the empty list created at the start, so Data
                    // is never null.
                    if (reader.HasRows)
                    {
                        dbResponse = new List<T>();
                        while (reader.Read())
                        {
                            T data = (T)Activator.CreateInstance(typeof(T));
                            // New entity and object instances for each row keep rows from sharing
                            // nested objects. Only the entity's ID, name, description and parent
                            // are filled, along with the object's name and description.
                            DomainEntity<Guid> entity = new DomainEntity<Guid>();
                            DomainObject<Guid> obj = new DomainObject<Guid>(); 
                            data.DomainObjectRoleID = reader.GetSqlGuid(reader.GetOrdinal("DomainObjectRoleID")).Value;
                            data.DomainObjectRoleEnable = reader.GetSqlBoolean(reader.GetOrdinal("DomainObjectRoleEnable")).Value;
                            data.DomainObjectRoleVisible = reader.GetSqlBoolean(reader.GetOrdinal("DomainObjectRoleVisible")).Value;

                            entity.DomainEntityID = reader.GetSqlGuid(reader.GetOrdinal("DomainEntityID")).Value;
                            entity.DomainEntityName = reader.GetSqlString(reader.GetOrdinal("DomainEntityName")).Value;
                            entity.DomainEntityDescription = reader.GetSqlString(reader.GetOrdinal("DomainEntityDescription")).Value;
                            // A root entity has no parent (NULL) and gets the empty Guid.
                            entity.DomainEntityParentID = !reader.IsDBNull(reader.GetOrdinal("DomainEntityParentID")) ? reader.GetSqlGuid(reader.GetOrdinal("DomainEntityParentID")).Value : Guid.Empty;


                            obj.DomainObjectName = reader.GetSqlString(reader.GetOrdinal("DomainObjectName")).Value;
                            obj.DomainObjectDescription = reader.GetSqlString(reader.GetOrdinal("DomainObjectDescription")).Value;
                            obj.DomainEntity = entity;

                            data.DomainObject = obj;
                            if (gridOptions != null)
                            {
                                // In paged mode each row overwrites rows with its Rows column, so
                                // Total is the last row's value. Unpaged, Total stays 0 whatever
                                // the item count.
                                rows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            dbResponse.Add(data);
                        }
                    }

                }
            }
            return new GridResult<T>() { Data = dbResponse, Total = rows };
        }

        /// <summary>
        /// Follows the same flow as GetInformation, keyed by role and domain entity IDs. The
        /// attached DomainEntity is left as newly constructed, and only the object's name,
        /// description and alias are read from the row.
        /// </summary>
        public GridResult<T> GetDomainObjectRoleRbyRole_View(Guid RoleID ,Guid DomainEntityID, GridOptions gridOptions = null)
        {
            IList<T> dbResponse = new List<T>();
            int rows = 0;
            SqlParameter[] param = { new SqlParameter("@RoleID", RoleID),
                                   new SqlParameter("@DomainEntityID", DomainEntityID)
            };
            SqlDataReader reader = null;
            string store = string.Empty;
            if (gridOptions != null)
            {
                store = "Membership.prcGetObjectByRole_Paginado";
            }
            else
            {
                store = "Membership.prcGetObjectByRole_View";
            }
            using (_conn)
            {
                if (_conn.State == ConnectionState.Closed)
                {//cuando se reabre el patron singlenton no se crea la conexion, entonces la creamos manualmente
                    CreateConnection();
                }
                if (_conn.State == ConnectionState.Open)
                {
                    Close();
                }
                base.Open();


                SqlCommand command = new SqlCommand(store,
                                                   _conn);
                command.CommandType = CommandType.StoredProcedure;
                if (gridOptions != null)
                {
                    // Grid parameters go on the command first, then @RoleID and @DomainEntityID.
                    command = AddFilter(gridOptions, command);
                }
                command.Parameters.AddRange(param);
                reader = command.ExecuteReader();
                using (reader)
                {
                    if (reader.HasRows)
                    {
                        dbResponse = new List<T>();
                        while (reader.Read())
                        {
                            T data = (T)Activator.CreateInstance(typeof(T));
                            DomainEntity<Guid> entity = new DomainEntity<Guid>();
                            DomainObject<Guid> obj = new DomainObject<Guid>();
                            data.DomainObjectRoleID = reader.GetSqlGuid(reader.GetOrdinal("DomainObjectRoleID")).Value;
                            data.DomainObjectRoleEnable = reader.GetSqlBoolean(reader.GetOrdinal("DomainObjectRoleEnable")).Value;
                            data.DomainObjectRoleVisible = reader.GetSqlBoolean(reader.GetOrdinal("DomainObjectRoleVisible")).Value;                           
                            obj.DomainObjectName = reader.GetSqlString(reader.GetOrdinal("DomainObjectName")).Value;
                            obj.DomainObjectDescription = reader.GetSqlString(reader.GetOrdinal("DomainObjectDescription")).Value;
                            obj.DomainObjectAlias = reader.GetSqlString(reader.GetOrdinal("DomainObjectAlias")).Value;
                            obj.DomainEntity = entity;
                            data.DomainObject = obj;
                            if (gridOptions != null)
                            {
                                rows = reader.GetSqlInt32(reader.GetOrdinal("Rows")).Value;
                            }
                            dbResponse.Add(data);
                        }
                    }                    
                }
            }            
            // Total is 0 unless gridOptions was given. For example, a paged call whose last row
            // has Rows = 120 returns Total 120, however many items the page holds.
            return new GridResult<T>() { Data = dbResponse, Total = rows };            
        }
    }
}
