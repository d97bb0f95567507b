/*
 * Reads and writes supplier evaluation settings through stored procedures: a configuration record
 * in the IFF schema, plus a formula and a parameter list in the SUPPLIER schema. Get replaces the
 * inherited connection with one built from SinapsisCnx before opening it. The formula and
 * parameter methods use whatever _conn holds, which is the SBSSupplier connection from the
 * constructor unless Get has replaced it. Each read maps columns by position onto new instances of
 * the generic types.
 */
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class EvaluationData<T, F, P> : BaseData<T, Guid>
        where T : EvaluationConfiguration, new()
        where F : Formula, new()
        where P : Parameter, new()
    {
        #region Constructors
        public EvaluationData()
            : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SBSSupplier"].ConnectionString))
        { }

        #endregion
        #region Methods

        /// <summary>
        /// No rows returns default(T), which is null because T is a class; several rows leave the
        /// last row's values in the result.
        /// </summary>
        public override T Get(Guid identifer)
        {
            SqlDataReader result = null;
            T currentEvaluation = new T();
            // Assigning the field means later calls on this instance that use _conn get this
            // connection, not the constructor's.
            _conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString);
            using (_conn)
            {
                this.Open();
                SqlCommand command = new SqlCommand("IFF.prcGetEvaluationConfiguration", _conn);
                command.CommandType = CommandType.StoredProcedure;
                result = command.ExecuteReader();

                using (result)
                {
                    if (result.HasRows)
                    {
                        while (result.Read())
                        {
                            currentEvaluation.IdConfiguration = result.GetSqlGuid(0).Value;
                            // The three rate values are read as SQL decimals at positions 1 to 3,
                            // so the procedure's column order must match.
                            currentEvaluation.SupplierNegotiableRates = result.GetSqlDecimal(1).Value;
                            currentEvaluation.SupplierDeadlinesFlexibility = result.GetSqlDecimal(2).Value;
                            currentEvaluation.SupplierChangeQuantityFlexibility = result.GetSqlDecimal(3).Value;
                        }
                    }
                    else
                    {
                        return default(T);
                    }
                }
            }

            return currentEvaluation;

        }

        /// <summary>
        /// Only Formulation is sent, with no formula ID, and the affected row count is not checked.
        /// </summary>
        public void UpdateFormula(F data)
        {
            SqlParameter[] ps = new SqlParameter[] { new SqlParameter("@Formulation", data.Formulation) };
            using (_conn)
            {
                this.Open();
                SqlCommand command = new SqlCommand("SUPPLIER.prcUpdateFormula", _conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddRange(ps);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Unlike Get, no rows yields a new F with default values instead of null; several rows
        /// keep the last one's ID and text.
        /// </summary>
        public F GetFormula()
        {

            SqlDataReader result = null;
            F currentFormula = new F();

            using (_conn)
            {
                this.Open();
                SqlCommand command = new SqlCommand("SUPPLIER.prcGetEvaluationFormulas", _conn);
                command.CommandType = CommandType.StoredProcedure;
                result = command.ExecuteReader();

                using (result)
                {
                    if (result.HasRows)
                    {
                        while (result.Read())
                        {
                            currentFormula.IdFormula = result.GetSqlGuid(0).Value;
                            currentFormula.Formulation = result.GetSqlString(1).Value;
                        }
                    }
                }
            }

            return currentFormula;
        }

        /// <summary>
        /// As an iterator it runs nothing until enumeration starts; the connection opens then, and
        /// the reader and connection are disposed when enumeration ends or the enumerator is
        /// disposed.
        /// </summary>
        public IEnumerable<P> GetParameters()
        {
            using (this._conn)
            {
                this.Open();
                SqlCommand command = new SqlCommand("SUPPLIER.prcGetEvaluationParameters", _conn);
                command.CommandType = CommandType.StoredProcedure;
                SqlDataReader reader = command.ExecuteReader();

                using (reader)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            P parameter = new P();

                            // These three columns are read as strings without null checks, so a
                            // database null throws SqlNullValueException.
                            parameter.ParameterName = reader.GetSqlString(0).Value;
                            parameter.ObjectName = reader.GetSqlString(1).Value;
                            parameter.ObjectParameter = reader.GetSqlString(2).Value;

                            yield return parameter;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
