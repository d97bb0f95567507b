/*
 * Maps supplier records to and from SQL Server stored procedures in the Supplier schema, for any
 * Supplier<Guid> subtype with a parameterless constructor. Writes send ten scalar values, taking
 * the sales-experience and acknowledgment IDs from the supplier's nested objects, and then check
 * the affected-row count. Reads rebuild those nested objects from joined columns. Each list method
 * picks a paged or unpaged procedure depending on whether grid options are given, and reports the
 * total from a Rows column. GetTrayectory converts a foundation date into a whole-year string, and
 * the list methods use it to fill SupplierTrayectory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Galsavel.Sinapsis.Core.Data;
using Galsavel.Sinapsis.Core.Domain.IFF;
using Galsavel.Sinapsis.Core.Domain.Supplier;
using Galsavel.Sinapsis.Core.Infrastructure;
using System.Configuration;
namespace Galsavel.Sinapsis.Data.SQLServer
{
    /// <summary>
    /// Only T is used by the shown data methods. C, GS and Co just parameterise the CityData field.
    /// </summary>
    public class SupplierData<T,C,GS,Co> : BaseData<T, Guid>
        where T : Supplier<Guid>, new()
        where C : City<Guid>, new()
        where GS : GeographicalState<Guid>
        where Co : Country<Guid>
    {
        private CityData<C, GS, Co> _City = new CityData<C, GS, Co>();

        /// <summary>
        /// The connection string comes from the "SBSSupplier" configuration entry, which is a
        /// different entry from the one the category data class uses.
        /// </summary>
        public SupplierData():base(new SqlConnection(ConfigurationManager.ConnectionStrings["SBSSupplier"].ConnectionString))
        {

        }

        /// <summary>
        /// Building the parameters dereferences data.SalesExperience and data.Acknowledgment, so
        /// both must be non-null before the command is even created.
        /// </summary>
        public override T Add(T data)
        {
            using (_conn)
            {
                Open();

                SqlParameter[] _params = new SqlParameter[10] {          
                    new SqlParameter("@SupplierID",            data.SupplierID),
                    new SqlParameter("@SupplierName",          data.SupplierName),
                    new SqlParameter("@SupplierTIN",           data.SupplierTIN),
                    new SqlParameter("@SupplierFundationDate", data.SupplierFundationDate),
                    new SqlParameter("@SalesExperienceID",     data.SalesExperience.SalesExperienceID),
                    new SqlParameter("@SupplierEmployeesNumber",data.SupplierEmployeesNumber),
                    new SqlParameter("@AcknowledgmentID",data.Acknowledgment.AcknowledgmentID),
                    new SqlParameter("@SupplierNegotiableRates",data.SupplierNegotiableRates),
                    new SqlParameter("@SupplierDeadlinesFlexibility",data.SupplierDeadlinesFlexibility),
                    new SqlParameter("@SupplierChangeQuantityFlexibility",data.SupplierChangeQuantityFlexibility),


                };
                // @SupplierID is InputOutput so the procedure can return the generated key, which
                // is read back through Parameters[0].
                _params[0].Direction = ParameterDirection.InputOutput;

                SqlCommand _command = new SqlCommand("Supplier.prcSupplier_ADD", _conn);
                _command.CommandType = CommandType.StoredProcedure;
                _command.Parameters.AddRange(_params);

                // Only SupplierID is set on the returned instance. The other values passed in data
                // are not copied onto it.
                T supplier = new T();

                // A count of zero or -1 (row counts suppressed by the procedure) leads to the
                // exception below.
                if (_command.ExecuteNonQuery() >= 1)
                {
                    supplier.SupplierID = Guid.Parse(_command.Parameters[0].Value.ToString());
                }
                else
                {
                    throw new ApplicationException("The command of add contract doesn't work");
                }

                return supplier;
            }
        }

        public override void Delete(T data)
        {
            using (_conn)
            {
                Open();

                SqlParameter[] _params = new SqlParameter[1] {          
                    new SqlParameter("@SupplierID",            data.SupplierID)
                };

                SqlCommand _command = new SqlCommand("Supplier.prcSupplier_DEL", _conn);
                _command.CommandType = CommandType.StoredProcedure;
                _command.Parameters.AddRange(_params);

                int res = _command.ExecuteNonQuery();

                // Delete reports a missing supplier by throwing when no row is affected.
                if (res < 1)
                    throw new ApplicationException("The command of add contract doesn't work");
            }
        }

        public override void Update(T data)
        {
            using (_conn)
            {
                Open();

                // Same ten values as Add, but @SupplierID stays a plain input, so nothing is read
                // back after execution.
                SqlParameter[] _params = new SqlParameter[10] {          
                    new SqlParameter("@SupplierID",            data.SupplierID),
                    new SqlParameter("@SupplierName",          data.SupplierName),
                    new SqlParameter("@SupplierTIN",           data.SupplierTIN),
                    new SqlParameter("@SupplierFundationDate", data.SupplierFundationDate),
                    new SqlParameter("@SalesExperienceID",     data.SalesExperience.SalesExperienceID),
                    new SqlParameter("@SupplierEmployeesNumber",data.SupplierEmployeesNumber),
                    new SqlParameter("@AcknowledgmentID",      data.Acknowledgment.AcknowledgmentID),
                    new SqlParameter("@SupplierNegotiableRates",data.SupplierNegotiableRates),
                    new SqlParameter("@SupplierDeadlinesFlexibility",data.SupplierDeadlinesFlexibility),
                    new SqlParameter("@SupplierChangeQuantityFlexibility",data.SupplierChangeQuantityFlexibility),


                };

                SqlCommand _command = new SqlCommand("Supplier.prcSupplier_UPD", _conn);
                _command.CommandType = CommandType.StoredProcedure;
                _command.Parameters.AddRange(_params);

                int res = _command.ExecuteNonQuery();

                // Update is treated as failed when no row is affected, for example when the ID
                // does not exist.
                if (res < 1)
                    throw new ApplicationException("The command of add contract doesn't work");

            }
        }
        #region .:Methods:.
        /// <summary>
        /// Works out whole years since FundationDate by adding the elapsed span to
        /// DateTime.MinValue (year 1) and subtracting 1 from the resulting year. For example, a
        /// span of 4000 days lands in year 11, which gives 10. A null argument throws at the cast.
        /// A future date gives a negative span, which cannot be added to MinValue and throws.
        /// </summary>
        public string GetTrayectory(DateTime? FundationDate)
        {
            TimeSpan span = DateTime.Today - (DateTime)FundationDate;
            DateTime dateAux = (DateTime.MinValue + span);
            // The leading spaces and the "Año(s)" suffix are part of the returned text, so callers
            // receive the padded string as-is.
            return String.Format("                 {0} Año(s)", (dateAux.Year - 1));
        }
        #endregion
        #region .:SELECT:.

        /// <summary>
        /// Columns are read by name into the supplier and two new nested objects, and only the
        /// first row is mapped. Here SupplierTrayectory comes from a database column, whereas the
        /// list methods compute it with GetTrayectory. If nothing matches, a new T with default
        /// values is returned.
        /// </summary>
        public override T Get(Guid identifer)
        {


            SqlParameter _params = new SqlParameter("@SupplierID", identifer);
            SqlDataReader _datareader = null;
            T supplier = new T();

            using (_conn)
            {
                Open();
                SqlCommand _command = new SqlCommand("Supplier.prcGetSupplier", _conn);
                _command.CommandType = CommandType.StoredProcedure;
                _command.Parameters.Add(_params);
                _datareader = _command.ExecuteReader();
                using (_datareader)
                {
                    if (_datareader.HasRows)
                    {
                        while (_datareader.Read())
                        {
                            SalesExperience<Guid> _salesexperience= new SalesExperience<Guid>();
                            Acknowledgment<Guid> _achnowledment = new Acknowledgment<Guid>(); 
                            supplier.SupplierID = _datareader.GetSqlGuid("SupplierID");
                            supplier.SupplierName = _datareader.GetSqlString("SupplierName");
                            supplier.SupplierTIN = _datareader.GetSqlString("SupplierTIN");
                            supplier.SupplierFundationDate = _datareader.GetSqlDateTime("SupplierFundationDate");
                            _salesexperience.SalesExperienceID = _datareader.GetSqlGuid("SalesExperienceID");
                            _salesexperience.SalesExperienceVolume= _datareader.GetSqlString("SalesExperienceVolume");
                            // SalesExperience must be attached before its Weight is set further
                            // down, because that assignment goes through supplier.SalesExperience.
                            supplier.SalesExperience = _salesexperience;
                            supplier.SupplierTrayectory = _datareader.GetSqlString("SupplierTrayectory");
                            _achnowledment.AcknowledgmentID= _datareader.GetSqlGuid("AcknowledgmentID");
                            _achnowledment.AcknowledgmentName= _datareader.GetSqlString("AcknowledgmentName");
                            // The same ordering applies to Acknowledgment, whose Weight is
                            // assigned through the supplier afterwards.
                            supplier.Acknowledgment = _achnowledment;
                            supplier.SupplierEmployeesNumber = _datareader.GetSqlInt32("SupplierEmployeesNumber");
                            supplier.SupplierNegotiableRates = _datareader.GetSqlBoolean("SupplierNegotiableRates");
                            supplier.SupplierDeadlinesFlexibility = _datareader.GetSqlBoolean("SupplierDeadlinesFlexibility");
                            supplier.SupplierChangeQuantityFlexibility = _datareader.GetSqlBoolean("SupplierChangeQuantityFlexibility");
                            // These two weights are written onto the nested objects created in
                            // this iteration, so moving these lines above the assignments at the
                            // attach points would write to different or null objects.
                            supplier.SalesExperience.Weight = _datareader.GetSqlDecimal("SalesExperienceWeight");
                            supplier.Acknowledgment.Weight = _datareader.GetSqlDecimal("AcknowledgmentWeight");

                            return supplier;
                        }
                    }
                }
            }

            return supplier;
        }


        /// <summary>
        /// Looks a supplier up by TIN and reads only four columns by position: 0 ID, 1 name, 2 TIN,
        /// 3 foundation date. Sales experience, acknowledgment, flags and counts are left at their
        /// defaults. If nothing matches, an empty T is returned.
        /// </summary>
        public T Get(string TIN)
        {


            SqlParameter _params = new SqlParameter("@TIN", TIN);
            SqlDataReader _datareader = null;
            T supplier = new T();

            using (_conn)
            {
                Open();
                SqlCommand _command = new SqlCommand("Supplier.prcGetSupplierByTIN", _conn);
                _command.CommandType = CommandType.StoredProcedure;
                _command.Parameters.Add(_params);
                _datareader = _command.ExecuteReader();
                using (_datareader)
                {
                    if (_datareader.HasRows)
                    {
                        while (_datareader.Read())
                        {
                            supplier.SupplierID = _datareader.GetSqlGuid(0).Value;
                            supplier.SupplierName = _datareader.GetSqlString(1).Value;
                            supplier.SupplierTIN = _datareader.GetSqlString(2).Value;
                            supplier.SupplierFundationDate = _datareader.GetSqlDateTime(3).Value;
                            return supplier;
                        }
                    }
                }
            }
            return supplier;
        }

        public override GridResult<T> GetList(GridOptions gridOptions = null)
        {
            List<T> _list = new List<T>();
            Int32 _rows = 0;
            // The paged procedure also returns the Rows column read below. The unpaged one is used
            // when no grid options are given.
            String _procedure = (gridOptions != null ? "Supplier.prcGetSupplierPaginado" : "Supplier.prcGetSupplierList");
            using (_conn)
            {
                Open();
                SqlCommand _command = new SqlCommand(_procedure, _conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    // AddFilter is inherited and appends the paging and filter parameters derived
                    // from gridOptions.
                    _command = AddFilter(gridOptions, _command);
                }
                SqlDataReader _datareader = _command.ExecuteReader();
                using (_datareader)
                {
                    if (_datareader.HasRows)
                    {
                        while (_datareader.Read())
                        {
                            T _supplier = new T();
                            SalesExperience<Guid> _salesexperience = new SalesExperience<Guid>();
                            Acknowledgment<Guid> _achnowledment = new Acknowledgment<Guid>();
                            _supplier.SupplierID = _datareader.GetSqlGuid(_datareader.GetOrdinal("SupplierID")).Value;
                            _supplier.SupplierName = _datareader.GetSqlString(_datareader.GetOrdinal("SupplierName")).Value;
                            _supplier.SupplierTIN = _datareader.GetSqlString(_datareader.GetOrdinal("SupplierTIN")).Value;
                            _supplier.SupplierFundationDate = _datareader.GetSqlDateTime(_datareader.GetOrdinal("SupplierFundationDate")).Value;
                           
                            _salesexperience.SalesExperienceID = _datareader.GetSqlGuid(_datareader.GetOrdinal("SalesExperienceID")).Value;
                            _salesexperience.SalesExperienceVolume = _datareader.GetSqlString(_datareader.GetOrdinal("SalesExperienceVolume")).Value;
                            _supplier.SalesExperience = _salesexperience;

                            // Trayectory is derived from the foundation date via GetTrayectory
                            // rather than read from a column.
                            _supplier.SupplierTrayectory = GetTrayectory(_datareader.GetSqlDateTime(_datareader.GetOrdinal("SupplierFundationDate")).Value);
                            _achnowledment.AcknowledgmentID = _datareader.GetSqlGuid(_datareader.GetOrdinal("AcknowledgmentID")).Value;
                            _achnowledment.AcknowledgmentName = _datareader.GetSqlString(_datareader.GetOrdinal("AcknowledgmentName")).Value;
                            
                          
                            _supplier.Acknowledgment = _achnowledment;
                            _supplier.SupplierEmployeesNumber = _datareader.GetSqlInt32(_datareader.GetOrdinal("SupplierEmployeesNumber")).Value;
                            _supplier.SupplierNegotiableRates = _datareader.GetSqlBoolean(_datareader.GetOrdinal("SupplierNegotiableRates")).Value;
                            _supplier.SupplierDeadlinesFlexibility = _datareader.GetSqlBoolean(_datareader.GetOrdinal("SupplierDeadlinesFlexibility")).Value;
                            _supplier.SupplierChangeQuantityFlexibility = _datareader.GetSqlBoolean(_datareader.GetOrdinal("SupplierChangeQuantityFlexibility")).Value;
                            if (gridOptions != null)
                            {
                                // Every row carries the same Rows column, and the last value read
                                // becomes Total. Without grid options Total is 0.
                                _rows = _datareader.GetSqlInt32(_datareader.GetOrdinal("Rows")).Value;
                            }
                            _list.Add(_supplier);
                        }
                    }
                }
            }

            // Data is an empty list, not null, when the procedure returns no rows.
            return new GridResult<T>() { Data = _list, Total = _rows };
        }

        public GridResult<T> GetListByIdOptionTwo(Guid identifer, GridOptions gridOptions = null)
        {
            Int32 _rows = 0;
            SqlParameter[] _params = new SqlParameter[1] {          
                    new SqlParameter("@SupplierGroupID", identifer)
                };
            String _procedure = (gridOptions != null ? "Supplier.prcGetSupplierBySupplierGroupPaginado" : "Supplier.prcGetSupplierListBySupplierGroup");
            List<T> _list = new List<T>();
            using (_conn)
            {
                Open();
                SqlCommand _command = new SqlCommand(_procedure, _conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    _command = AddFilter(gridOptions, _command);
                }
                // The group parameter is appended after the filter parameters. Stored-procedure
                // parameters are bound by name, so their order in the collection does not matter.
                _command.Parameters.AddRange(_params);
                SqlDataReader _datareader = _command.ExecuteReader();
                using (_datareader)
                {
                    if (_datareader.HasRows)
                    {
                        _list = new List<T>();
                        while (_datareader.Read())
                        {
                            T _supplier = new T();
                            SalesExperience<Guid> _salesexperience = new SalesExperience<Guid>();
                            Acknowledgment<Guid> _achnowledment = new Acknowledgment<Guid>();

                            _supplier.SupplierID = _datareader.GetSqlGuid(_datareader.GetOrdinal("SupplierID")).Value;
                            _supplier.SupplierName = _datareader.GetSqlString(_datareader.GetOrdinal("SupplierName")).Value;
                            _supplier.SupplierTIN = _datareader.GetSqlString(_datareader.GetOrdinal("SupplierTIN")).Value;
                            _supplier.SupplierFundationDate = _datareader.GetSqlDateTime(_datareader.GetOrdinal("SupplierFundationDate")).Value;

                            _salesexperience.SalesExperienceID = _datareader.GetSqlGuid(_datareader.GetOrdinal("SalesExperienceID")).Value;
                            _salesexperience.SalesExperienceVolume = _datareader.GetSqlString(_datareader.GetOrdinal("SalesExperienceVolume")).Value;
                            _supplier.SalesExperience = _salesexperience;

                            // As in GetList, the trayectory string is computed from the foundation
                            // date column.
                            _supplier.SupplierTrayectory = GetTrayectory(_datareader.GetSqlDateTime(_datareader.GetOrdinal("SupplierFundationDate")).Value);
                            _achnowledment.AcknowledgmentID = _datareader.GetSqlGuid(_datareader.GetOrdinal("AcknowledgmentID")).Value;
                            _achnowledment.AcknowledgmentName = _datareader.GetSqlString(_datareader.GetOrdinal("AcknowledgmentName")).Value;
                            _supplier.Acknowledgment = _achnowledment;
                            _supplier.SupplierEmployeesNumber = _datareader.GetSqlInt32(_datareader.GetOrdinal("SupplierEmployeesNumber")).Value;
                            _supplier.SupplierNegotiableRates = _datareader.GetSqlBoolean(_datareader.GetOrdinal("SupplierNegotiableRates")).Value;
                            _supplier.SupplierDeadlinesFlexibility = _datareader.GetSqlBoolean(_datareader.GetOrdinal("SupplierDeadlinesFlexibility")).Value;
                            _supplier.SupplierChangeQuantityFlexibility = _datareader.GetSqlBoolean(_datareader.GetOrdinal("SupplierChangeQuantityFlexibility")).Value;
                            if (gridOptions != null)
                            {
                                // Total ends up as the Rows value of the last row read, and stays
                                // 0 when gridOptions is null.
                                _rows = _datareader.GetSqlInt32(_datareader.GetOrdinal("Rows")).Value;
                            }
                            _list.Add(_supplier);
                        }
                    }
                }
            }

            return new GridResult<T>() { Data = _list, Total = _rows };
        }


        public GridResult<T> GetListSupplier(bool  aprobado, GridOptions gridOptions = null)
        {
            List<T> _list = new List<T>();
            Int32 _rows = 0;
            SqlParameter[] _params = new SqlParameter[1]           
                {          
                    new SqlParameter("@aprobado", aprobado)
                };

            String _procedure = (gridOptions != null ? "Supplier.prcGetSupplierPaginado" : "Supplier.prcGetSupplierList");
            using (_conn)
            {
                Open();
                SqlCommand _command = new SqlCommand(_procedure, _conn) { CommandType = CommandType.StoredProcedure };
                if (gridOptions != null)
                {
                    _command = AddFilter(gridOptions, _command);
                }
                // @aprobado is added after AddFilter so it sits alongside the paging parameters
                // when a paged call is made.
                _command.Parameters.AddRange(_params);
                SqlDataReader _datareader = _command.ExecuteReader();
                using (_datareader)
                {
                    if (_datareader.HasRows)
                    {
                        while (_datareader.Read())
                        {
                            T _supplier = new T();
                            SalesExperience<Guid> _salesexperience = new SalesExperience<Guid>();
                            Acknowledgment<Guid> _achnowledment = new Acknowledgment<Guid>();
                            _supplier.SupplierID = _datareader.GetSqlGuid(_datareader.GetOrdinal("SupplierID")).Value;
                            _supplier.SupplierName = _datareader.GetSqlString(_datareader.GetOrdinal("SupplierName")).Value;
                            _supplier.SupplierTIN = _datareader.GetSqlString(_datareader.GetOrdinal("SupplierTIN")).Value;
                            _supplier.SupplierFundationDate = _datareader.GetSqlDateTime(_datareader.GetOrdinal("SupplierFundationDate")).Value;

                            _salesexperience.SalesExperienceID = _datareader.GetSqlGuid(_datareader.GetOrdinal("SalesExperienceID")).Value;
                            _salesexperience.SalesExperienceVolume = _datareader.GetSqlString(_datareader.GetOrdinal("SalesExperienceVolume")).Value;
                            _supplier.SalesExperience = _salesexperience;

                            // SupplierTrayectory is filled through GetTrayectory, so a foundation
                            // date later than today would throw here.
                            _supplier.SupplierTrayectory = GetTrayectory(_datareader.GetSqlDateTime(_datareader.GetOrdinal("SupplierFundationDate")).Value);
                            _achnowledment.AcknowledgmentID = _datareader.GetSqlGuid(_datareader.GetOrdinal("AcknowledgmentID")).Value;
                            _achnowledment.AcknowledgmentName = _datareader.GetSqlString(_datareader.GetOrdinal("AcknowledgmentName")).Value;
                            _supplier.Acknowledgment = _achnowledment;
                            _supplier.SupplierEmployeesNumber = _datareader.GetSqlInt32(_datareader.GetOrdinal("SupplierEmployeesNumber")).Value;
                            _supplier.SupplierNegotiableRates = _datareader.GetSqlBoolean(_datareader.GetOrdinal("SupplierNegotiableRates")).Value;
                            _supplier.SupplierDeadlinesFlexibility = _datareader.GetSqlBoolean(_datareader.GetOrdinal("SupplierDeadlinesFlexibility")).Value;
                            _supplier.SupplierChangeQuantityFlexibility = _datareader.GetSqlBoolean(_datareader.GetOrdinal("SupplierChangeQuantityFlexibility")).Value;
                            if (gridOptions != null)
                            {
                                // Only the paged procedure is read for Rows. The last row's value
                                // becomes Total.
                                _rows = _datareader.GetSqlInt32(_datareader.GetOrdinal("Rows")).Value;
                            }
                            _list.Add(_supplier);
                        }
                    }
                }
            }

            // Returns the mapped suppliers with Total as above, giving an empty list and 0 when no
            // rows come back.
            return new GridResult<T>() { Data = _list, Total = _rows };
        }
       
        #endregion
    }
}
