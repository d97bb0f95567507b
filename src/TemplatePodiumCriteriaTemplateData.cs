/*
 * Stores links between a podium criteria template and a podium criterion, each link carrying a
 * weight and two boolean flags, through IFF stored procedures. Add and Update send the link key
 * plus the keys of both related objects, so both navigation properties must be set; Delete needs
 * only the link key. Get and GetListParent read joined rows and rebuild the related template and
 * criterion as new objects, while GetList fills only the link key of each item. Every method
 * disposes the connection given to the base class when it leaves, through its using block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Galsavel.Sinapsis.Core.Data;

using Galsavel.Sinapsis.Core.Infrastructure;
using Galsavel.Sinapsis.Core.Domain.IFF;


namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class TemplatePodiumCriteriaTemplateData<T> : BaseData<T, Guid> where T : TemplatePodiumCriteriaTemplate<Guid>, new()
    {
        
        /// <summary>
        /// The connection string comes from the SinapsisCnx configuration entry. A missing entry
        /// makes the indexer return null and the constructor throw.
        /// </summary>
        public TemplatePodiumCriteriaTemplateData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString)) {}

        public override T Add(T data)
        {
            using (_conn) 
            {
                Open();
                // Reading data.PodiumCriteriaTemplate and data.PodiumCriteria throws
                // NullReferenceException if either is null. That happens after Open() has been
                // called but before any command runs.
                SqlParameter[] pms = { new SqlParameter("@TemplatePodiumCriteriaTemplateID",data.TemplatePodiumCriteriaTemplateID),
                                       new SqlParameter("@PodiumCriteriaTemplateID",data.PodiumCriteriaTemplate.PodiumCriteriaTemplateID),
                                       new SqlParameter("@PodiumCriteriaID",data.PodiumCriteria.PodiumCriteriaID),
                                       new SqlParameter("@TemplatePodiumCriteriaTemplateWeight",data.TemplatePodiumCriteriaTemplateWeight),
                                       new SqlParameter("@TemplatePodiumCriteriaTemplateFirstUnequal",data.TemplatePodiumCriteriaTemplateFirstUnequal),
                                       new SqlParameter("@TemplatePodiumCriteriaTemplateSecondUnequal",data.TemplatePodiumCriteriaTemplateSecondUnequal) };


                // InputOutput lets the procedure send back the key it stored. The key is read back
                // as Parameters[0], the first array element.
                pms[0].Direction = ParameterDirection.InputOutput;
                var cmd = new SqlCommand("IFF.prcTemplatePodiumCriteriaTemplate_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(pms);
                // The result carries only the new link key; the weight, the flags and the related
                // objects stay at their defaults.
                T typeResult = new T();

                // Fewer than one affected row is reported as an exception, including -1 when the
                // procedure suppresses row counts.
                if (cmd.ExecuteNonQuery() >= 1)
                {
                    typeResult.TemplatePodiumCriteriaTemplateID = System.Guid.Parse(cmd.Parameters[0].Value.ToString());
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
                SqlParameter[] pms = { new SqlParameter("@TemplatePodiumCriteriaTemplateID",data.TemplatePodiumCriteriaTemplateID) };

                var cmd = new SqlCommand("IFF.prcTemplatePodiumCriteriaTemplate_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(pms);

                var result = cmd.ExecuteNonQuery();
                // A key with no row gives 0 and therefore the exception.
                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }


        public override void Update(T data)
        {
            using (_conn)
            {
                Open();
                // These are the same six parameters as in Add, with the link key as plain input,
                // so both related objects must be non-null here too.
                SqlParameter[] pms = { new SqlParameter("@TemplatePodiumCriteriaTemplateID",data.TemplatePodiumCriteriaTemplateID),
                                       new SqlParameter("@PodiumCriteriaTemplateID",data.PodiumCriteriaTemplate.PodiumCriteriaTemplateID),
                                       new SqlParameter("@PodiumCriteriaID",data.PodiumCriteria.PodiumCriteriaID),
                                       new SqlParameter("@TemplatePodiumCriteriaTemplateWeight",data.TemplatePodiumCriteriaTemplateWeight),
                                       new SqlParameter("@TemplatePodiumCriteriaTemplateFirstUnequal",data.TemplatePodiumCriteriaTemplateFirstUnequal),
                                       new SqlParameter("@TemplatePodiumCriteriaTemplateSecondUnequal",data.TemplatePodiumCriteriaTemplateSecondUnequal) };


                var cmd = new SqlCommand("IFF.prcTemplatePodiumCriteriaTemplate_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(pms);

                var result = cmd.ExecuteNonQuery();

                if (result < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }


        public override T Get(Guid identifer)
        {
            SqlParameter pms = new SqlParameter("@TemplatePodiumCriteriaTemplateID", identifer);
            SqlDataReader rdr = null;
            // Returned with default values and null related objects when no row matches.
            T typeResult = new T();
            using (_conn)
            {
                Open();
                var cmd = new SqlCommand("IFF.prcGetTemplatePodiumCriteriaTemplate", _conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add(pms);
                rdr = cmd.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            // The related objects are built as base PodiumCriteria<Guid> and
                            // PodiumCriteriaTemplate<Guid> instances, filled only from the columns
                            // the procedure returns.
                            PodiumCriteria<Guid> podiumCriteria = new PodiumCriteria<Guid>();
                            PodiumCriteriaTemplate<Guid> podiumCriteriaTemplate = new PodiumCriteriaTemplate<Guid>();
                            
                            typeResult.TemplatePodiumCriteriaTemplateID = rdr.GetSqlGuid(rdr.GetOrdinal("TemplatePodiumCriteriaTemplateID")).Value;
                            // The weight is read as SqlDecimal and the flags as SqlBoolean. A NULL
                            // in any column read here makes .Value throw SqlNullValueException.
                            typeResult.TemplatePodiumCriteriaTemplateWeight = rdr.GetSqlDecimal(rdr.GetOrdinal("TemplatePodiumCriteriaTemplateWeight")).Value;
                            typeResult.TemplatePodiumCriteriaTemplateFirstUnequal = rdr.GetSqlBoolean(rdr.GetOrdinal("TemplatePodiumCriteriaTemplateFirstUnequal")).Value;
                            typeResult.TemplatePodiumCriteriaTemplateSecondUnequal = rdr.GetSqlBoolean(rdr.GetOrdinal("TemplatePodiumCriteriaTemplateSecondUnequal")).Value;
                            podiumCriteriaTemplate.PodiumCriteriaTemplateID = rdr.GetSqlGuid(rdr.GetOrdinal("PodiumCriteriaTemplateID")).Value;
                            podiumCriteriaTemplate.PodiumCriteriaTemplateName  = rdr.GetSqlString(rdr.GetOrdinal("PodiumCriteriaTemplateName")).Value;
                            podiumCriteria.PodiumCriteriaValue = rdr.GetSqlString(rdr.GetOrdinal("PodiumCriteriaValue")).Value;
                            podiumCriteria.PodiumCriteriaID = rdr.GetSqlGuid(rdr.GetOrdinal("PodiumCriteriaID")).Value;
                            podiumCriteria.PodiumCriteriaName = rdr.GetSqlString(rdr.GetOrdinal("PodiumCriteriaName")).Value;
                            typeResult.PodiumCriteria = podiumCriteria;
                            typeResult.PodiumCriteriaTemplate = podiumCriteriaTemplate;
                            // Only the first row is used; the return inside the loop ends the
                            // method.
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

            // Null options choose the unpaged list procedure and leave Total at 0. Otherwise the
            // paged procedure is used and the command AddFilter returns replaces cmd.
            if (gridOptions != null)
            {
                sp = "IFF.prcGetTemplatePodiumCriteriaTemplatePaginado";
            }
            else
            {
                sp = "IFF.prcGetTemplatePodiumCriteriaTemplateList";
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

                // The reader's own using closes it before the enclosing using disposes the
                // connection.
                rdr = cmd.ExecuteReader();
                using (rdr)
                {
                    if (rdr.HasRows)
                    {

                        resultLst = new List<T>();
                        while (rdr.Read())
                        {
                            T lpActor = new T();                      
                            // Only the link key is mapped here. The weight, the flags and both
                            // related objects remain at T's defaults, unlike in Get.
                            lpActor.TemplatePodiumCriteriaTemplateID = rdr.GetSqlGuid(rdr.GetOrdinal("TemplatePodiumCriteriaTemplateID")).Value;


                            if (gridOptions != null)
                            {

                                // Each row's Rows value overwrites total, so the last row read
                                // sets it. For a page of 5 rows each carrying 23, Data has 5 items
                                // and Total is 23.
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

        /// <summary>
        /// Lists the links for one parent template key, unpaged, mapping the same joined columns as
        /// Get for each row. Total is never assigned and stays 0, and no rows give an empty list.
        /// </summary>
        public GridResult<T> GetListParent(Guid identifer)
        {
            SqlParameter[] pms = {
                                   new SqlParameter("@PodiumCriteriaTemplateID",identifer)
                                 };


            var resultLst = new List<T>();
            var total = 0;
            using (_conn)
            {
                Open();
                SqlDataReader rdr = null;
                string sp = string.Empty;

                // The brackets quote the procedure name within the IFF schema; SQL Server resolves
                // it the same as the unbracketed name.
                sp = "IFF.[prcGetTemplatePodiumCriteriaTemplateByPodiumCriteriaTemplate]";
                var cmd = new SqlCommand(sp, _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(pms);
                // Only one parameter, the parent template key, is bound; the procedure decides
                // which links match.
                rdr = cmd.ExecuteReader();

                using (rdr)
                {
                    if (rdr.HasRows)
                    {

                        resultLst = new List<T>();
                        while (rdr.Read())
                        {
                            // New related objects are created for each row, so no two items share
                            // a PodiumCriteria or PodiumCriteriaTemplate instance.
                            T lpActor = new T();
                            PodiumCriteria<Guid> podiumCriteria = new PodiumCriteria<Guid>();
                            PodiumCriteriaTemplate<Guid> podiumCriteriaTemplate = new PodiumCriteriaTemplate<Guid>();

                            lpActor.TemplatePodiumCriteriaTemplateID = rdr.GetSqlGuid(rdr.GetOrdinal("TemplatePodiumCriteriaTemplateID")).Value;
                            lpActor.TemplatePodiumCriteriaTemplateWeight = rdr.GetSqlDecimal(rdr.GetOrdinal("TemplatePodiumCriteriaTemplateWeight")).Value;
                            lpActor.TemplatePodiumCriteriaTemplateFirstUnequal = rdr.GetSqlBoolean(rdr.GetOrdinal("TemplatePodiumCriteriaTemplateFirstUnequal")).Value;
                            lpActor.TemplatePodiumCriteriaTemplateSecondUnequal = rdr.GetSqlBoolean(rdr.GetOrdinal("TemplatePodiumCriteriaTemplateSecondUnequal")).Value;
                            podiumCriteriaTemplate.PodiumCriteriaTemplateID = rdr.GetSqlGuid(rdr.GetOrdinal("PodiumCriteriaTemplateID")).Value;
                            podiumCriteriaTemplate.PodiumCriteriaTemplateName = rdr.GetSqlString(rdr.GetOrdinal("PodiumCriteriaTemplateName")).Value;
                            podiumCriteria.PodiumCriteriaValue = rdr.GetSqlString(rdr.GetOrdinal("PodiumCriteriaValue")).Value;
                            podiumCriteria.PodiumCriteriaID = rdr.GetSqlGuid(rdr.GetOrdinal("PodiumCriteriaID")).Value;
                            podiumCriteria.PodiumCriteriaName = rdr.GetSqlString(rdr.GetOrdinal("PodiumCriteriaName")).Value;
                            lpActor.PodiumCriteria = podiumCriteria;
                            lpActor.PodiumCriteriaTemplate = podiumCriteriaTemplate;

                            resultLst.Add(lpActor);
                        }
                    }
                }
            }

            // Data is a possibly empty list and Total is 0 in every case, so Data's count is the
            // only size this result carries.
            var gridResult = new GridResult<T>
            {
                Data = resultLst,
                Total = total
            };

            return gridResult;

        }
    }
}
