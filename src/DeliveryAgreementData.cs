/*
 * Handles delivery agreement records, each an ID and a name, by calling IFF stored procedures over
 * the base class's _conn. Add, Update and Delete pass the record's fields as parameters and throw
 * ApplicationException unless at least one row is reported affected. Get and GetList map reader
 * rows onto new T instances made by Activator. Each method opens the connection with Open, and its
 * using block disposes it afterwards.
 */
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Galsavel.Sinapsis.Data.SQLServer
{
    public class DeliveryAgreementData<T> : Core.Data.BaseData<T, Guid> where T : DeliveryAgreement<Guid>
    {
        /// <summary>
        /// Reads SinapsisCnx from the configuration once per instance; a missing entry throws
        /// NullReferenceException at construction.
        /// </summary>
        public DeliveryAgreementData() : base(new SqlConnection(ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString)) { }

        public override T Add(T data)
        {
            using (_conn)
            {
                this.Open();

                var parms = new SqlParameter[]
                 {
                        new SqlParameter("@DeliveryAgreementID",data.DeliveryAgreementID),
                        new SqlParameter("@DeliveryAgreementName",data.DeliveryAgreementName),
                 };
                // The ID goes in as InputOutput so the procedure can hand back the key it stored.
                parms[0].Direction = ParameterDirection.InputOutput;

                var cmd = new SqlCommand("IFF.prcDeliveryAgreement_ADD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                // The caller receives this new object with only DeliveryAgreementID set;
                // DeliveryAgreementName is left at its default.
                T returnOBjet = Activator.CreateInstance<T>();

                // ExecuteNonQuery yields -1 when the procedure counts no rows, so success needs a
                // positive count.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    // A returned value that is not GUID text makes Guid.Parse throw
                    // FormatException.
                    returnOBjet.DeliveryAgreementID = Guid.Parse(cmd.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return returnOBjet;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                this.Open();

                var parms = new SqlParameter[]
                {
                    new SqlParameter("@DeliveryAgreementID",data.DeliveryAgreementID),
                };
                var cmd = new SqlCommand("IFF.prcDeliveryAgreement_DEL", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                var regs = cmd.ExecuteNonQuery();

                // A count of 0, or -1 when the procedure counts nothing, fails the delete with
                // ApplicationException.
                if (regs < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }

        public override void Update(T data)
        {
            using (_conn)
            {
                this.Open();
                var parms = new SqlParameter[]
                {
                    new SqlParameter("@DeliveryAgreementID",data.DeliveryAgreementID),
                    new SqlParameter("@DeliveryAgreementName",data.DeliveryAgreementName),
                };

                var cmd = new SqlCommand("IFF.prcDeliveryAgreement_UPD", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddRange(parms);

                var regs = cmd.ExecuteNonQuery();

                // Update fails the same way when the count is below one.
                if (regs < 1)
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }
            }
        }

        /// <summary>
        /// Only the first row is mapped, by ordinal, so the procedure must list the ID before the
        /// name. With no row, the method returns a new T holding Guid.Empty, not null.
        /// </summary>
        public override T Get(Guid identifer)
        {
            var parms = new SqlParameter("@DeliveryAgreementID", identifer);

            SqlDataReader dataReader = null;

            var returnObjet = Activator.CreateInstance<T>();

            using (_conn)
            {
                this.Open();
                var cmd = new SqlCommand("IFF.prcGetDeliveryAgreement", _conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(parms);

                dataReader = cmd.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            returnObjet.DeliveryAgreementID = dataReader.GetSqlGuid(0).Value;
                            // A NULL name throws SqlNullValueException from SqlString.Value.
                            returnObjet.DeliveryAgreementName = dataReader.GetSqlString(1).Value;
                            // The early return ends the read after one row; the using blocks
                            // dispose the reader and the connection on the way out.
                            return returnObjet;
                        }

                    }
                }
            }

            return returnObjet;
        }

        public override GridResult<T> GetList(GridOptions gridOptions)
        {
            var listOfDeliveryAgreement = new List<T>();
            var rows = 0;

            SqlDataReader dataReader = null;

            var name = string.Empty;

            // Null gridOptions selects the unpaged procedure with no filter. Any other value
            // selects the paged procedure and sends the command through AddFilter.
            if (gridOptions != null)
            {
                name = "IFF.prcGetDeliveryAgreementPaginado";
            }
            else
            {
                name = "IFF.prcGetDeliveryAgreementList";
            }

            using (_conn)
            {
                //Invocamos el mï¿½todo base Open()
                this.Open();
                var cmd = new SqlCommand(name, _conn);
                cmd.CommandType = CommandType.StoredProcedure;

                if (gridOptions != null)
                {
                    cmd = AddFilter(gridOptions, cmd);
                }

                dataReader = cmd.ExecuteReader();

                using (dataReader)
                {
                    if (dataReader.HasRows)
                    {
                        listOfDeliveryAgreement = new List<T>();

                        while (dataReader.Read())
                        {
                            var returnObjet = Activator.CreateInstance<T>();
                            // Named lookups through GetOrdinal mean the list procedures need no
                            // fixed column order.
                            returnObjet.DeliveryAgreementID = dataReader.GetSqlGuid(dataReader.GetOrdinal("DeliveryAgreementID")).Value;
                            returnObjet.DeliveryAgreementName = dataReader.GetSqlString(dataReader.GetOrdinal("DeliveryAgreementName")).Value;
                            if (gridOptions != null)
                            {
                                // Rows is overwritten on every row, so Total is the last row's
                                // value: three rows each reporting 12 give Total 12 and three
                                // items. On the unpaged path, Total stays 0.
                                rows = dataReader.GetSqlInt32(dataReader.GetOrdinal("Rows")).Value;
                            }
                            listOfDeliveryAgreement.Add(returnObjet);
                        }
                    }
                }
            }

            // Without rows, Data is an empty list and Total is 0.
            return new GridResult<T>()
            {
                Data = listOfDeliveryAgreement,
                Total = rows,
            };
        }
    }
}
