/*
 * Maps podium criteria templates, each a Guid key and a name, to and from T through stored
 * procedures in the IFF schema. Each method runs one procedure on the connection passed to the
 * base constructor, inside a using block on that connection, so the connection is disposed when
 * the method leaves. Add, Update and Delete judge success only by the affected-row count and throw
 * ApplicationException otherwise. Get and GetList read named columns with the SqlTypes getters.
 * GetList chooses its procedure, and whether it counts a total, by whether grid options were
 * given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Data;

using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Core.Domain.IFF;
using System.Configuration;


namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class PodiumCriteriaTemplateData<T> : BaseData<T, Guid> where T : PodiumCriteriaTemplate<Guid>, new()
    {
        
        /// <summary>
        /// The connection string comes from the SinapsisCnx entry of the application configuration.
        /// If that entry is absent, the indexer yields null and the constructor throws
        /// NullReferenceException.
        /// </summary>
        public PodiumCriteriaTemplateData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString)) {}

        public override T Add(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] pms = { new SqlParameter("@PodiumCriteriaTemplateID",data.PodiumCriteriaTemplateID),
                                       new SqlParameter("@PodiumCriteriaTemplateName",data.PodiumCriteriaTemplateName)};

                // The key goes in and comes back out, so the procedure can return the key it
                // stored. It is read back below as Parameters[0] because AddRange keeps the array
                // order.
                pms[0].Direction = ParameterDirection.InputOutput;
                var cmd = new SqlCommand("IFF.prcPodiumCriteriaTemplate_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(pms);
                // The returned object is new and carries only the key. The name and any other
                // fields of data are not copied into it.
                T typeResult = new T();

                // A count below 1 is treated as failure. That includes -1, which ExecuteNonQuery
                // returns when the procedure suppresses row counts.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    typeResult.PodiumCriteriaTemplateID = System.Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
                return typeResult;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] pms = { new SqlParameter("@PodiumCriteriaTemplateID",data.PodiumCriteriaTemplateID) };

                var cmd = new SqlCommand("IFF.prcPodiumCriteriaTemplate_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(pms);

                var result = cmd.ExecuteNonQuery();
                // A key that matches no row gives 0 affected rows and so raises the exception.
                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }


        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                SqlParameter[] pms = { new SqlParameter("@PodiumCriteriaTemplateID",data.PodiumCriteriaTemplateID),
                                       new SqlParameter("@PodiumCriteriaTemplateName",data.PodiumCriteriaTemplateName) };
                             

                var cmd = new SqlCommand("IFF.prcPodiumCriteriaTemplate_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(pms);

                var result = cmd.ExecuteNonQuery();

                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }


        public override T Get(Guid identifer)
        {
            SqlParameter pms = new SqlParameter("@PodiumCriteriaTemplateID", identifer);
            SqlDataReader rdr = null;
            // When no row matches, the caller gets this empty T, with a default key and a null
            // name.
            T typeResult = new T();
            using (_conn)
            {
                Open();
                var cmd = new SqlCommand("IFF.prcGetPodiumCriteriaTemplate", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add(pms);
                rdr = cmd.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                        

                            // Only the first row is read, because the return inside the loop ends
                            // the method. A NULL in either column makes .Value throw
                            // SqlNullValueException.
                            typeResult.PodiumCriteriaTemplateID = rdr.GetSqlGuid(rdr.GetOrdinal("PodiumCriteriaTemplateID")).Value;
                            typeResult.PodiumCriteriaTemplateName = rdr.GetSqlString(rdr.GetOrdinal("PodiumCriteriaTemplateName")).Value;
                            return typeResult;
                        }
                    }
                }
            }
            return typeResult;
        }

        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            var resultLst = new List<T>();
            var total = 0;
            SqlDataReader rdr = null;
            string sp = string.Empty;

            // Null options pick the unpaged list procedure and add no parameters. Non-null options
            // pick the paged procedure and hand the command to AddFilter, and the command it
            // returns is the one executed.
            if (gridOptions != null)
            {
                sp = "IFF.prcGetPodiumCriteriaTemplatePaginado";
            }
            else
            {
                sp = "IFF.prcGetPodiumCriteriaTemplateList";
            }

            using (_conn)
            {
                Open();
                var cmd = new SqlCommand(sp, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }

                rdr = cmd.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        resultLst = new List<T>();
                        while (rdr.Read())
                        {
                            T lpActor = new T();

                            lpActor.PodiumCriteriaTemplateID = rdr.GetSqlGuid(rdr.GetOrdinal("PodiumCriteriaTemplateID")).Value;
                            lpActor.PodiumCriteriaTemplateName = rdr.GetSqlString(rdr.GetOrdinal("PodiumCriteriaTemplateName")).Value;

                            if (gridOptions != null)
                            {
                                                              
                                // Every row repeats the Rows column, and the last row read wins.
                                // If each row of a page of 10 carries 45, Data holds 10 items and
                                // Total is 45. Without options, Total stays 0.
                                total = rdr.GetSqlInt32(rdr.GetOrdinal("Rows")).Value;
                                
                            }
                            
                            resultLst.Add(lpActor);
                        }
                    }
                    
                }

               
            }

            var gridResult = new GridResult<T>
            {
                Data = resultLst,
                Total = total
            };

            return gridResult;
        }
    }
}
