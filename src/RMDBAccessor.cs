/*
 * Reads radio and template rows from the RMServer SQL Server database, and works out which local
 * SQL Server instance and database are present. AnalyzeRmServerStatus first asks WMI for the
 * installed SQL Server service names. If that yields nothing, it probes the master database of
 * each of the two named instances for an RMServer database. It returns a ServerStatus with the
 * instance flags, the database status and, when the R2 instance flag is set, the RMVersion value.
 * Both list queries read from the R2 connection string, and every query goes through
 * QueryDatabase, which opens a new connection per call; list failures are rethrown as
 * GenericException, while the status probes report errors through ExceptionReceiver and fall back
 * to None, Unknown or an empty version.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Management;
using Pritatro.RmConfigModeReadinessHelper.Diagnostics;

namespace Pritatro.RmConfigModeReadinessHelper
{
    /// <summary>
    /// RMDBAccessor access RM DB, query RM DB for required information
    /// </summary>
    class RMDBAccessor : IDataAccessor
    {
        private int _testdataFileIndex = 0;
        private const String TestDataFolder = @"..\..\..\RmConfigModeReadinessHelper.Tests\TestData\";

        #region constructor

        public RMDBAccessor()
        {

        }

        public RMDBAccessor(string conStr)
        {

        }

        #endregion

        #region IDataAccessor Members
        /// <summary>
        /// Returns one RadioInfo per radio row that passes the WorkMode filter in sqlGetTRadioInfo,
        /// and an empty list when none do. The codeplug, template and job tables are outer-joined,
        /// so their columns can be DBNull; Field&lt;string&gt; and the nullable Field&lt;T?&gt;
        /// calls turn DBNull into null. RadioUuid is read as a non-nullable Guid because it comes
        /// from the Radio table itself.
        /// </summary>
        public List<RadioInfo> GetTemplateModeRadioInfo()
        {
            try
            {
                // ToList runs the whole projection inside the try, so a failed query or a row that
                // cannot be converted is caught here rather than later in the caller.
                return QueryDatabase(sqlGetTRadioInfo, ConnectionStringR2DotX).AsEnumerable().Select(row => new RadioInfo
                {
                    SerialNumber = row.Field<string>("SerialNumber"),
                    ModelNumber = row.Field<string>("ModelNumber"),
                    RadioAlias = row.Field<string>("WorkingCodeplugRadioAlias"),
                    FirmwareVersion = row.Field<string>("WorkingCodeplugFirmwareVersion"),
                    TemplateName = row.Field<string>("WorkingTemplateName"),
                    Comment = row.Field<string>("RadioComment"),                        
                    // The enum columns hold int; Mono unboxes a nullable enum only from that enum,
                    // so they are read as int? and cast.
                    LastJobStatus =  (JobStatus?)row.Field<int?>("LastJobStatus"),
                    WorkingProductFamily = (ProductFamily?)row.Field<int?>("WorkingTemplateProductFamily"),
                    WorkingCodeplugVersion = row.Field<string>("WorkingCodeplugVersion"),
                    RadioUuid = row.Field<Guid>("RadioUuid"),                    
                    CurrentCodeplugFileUuid = row.Field<Guid?>("CurrentCodeplugFileUuid"),
                    CurrentProductFamily = (ProductFamily?)row.Field<int?>("CurrentTemplateProductFamily"),
                    CurrentCodeplugVersion = row.Field<string>("CurrentCodeplugVersion"),
                    CurrentCodeplugUuid = row.Field<Guid?>("CurrentCodeplugUuid"),    
                    WorkingCodeplugUuid = row.Field<Guid?>("WorkingCodeplugUuid"),
                    CurrentTemplateUuid = row.Field<Guid?>("CurrentTemplateUuid"),                                                                                                   
                    WorkingTemplateUuid = row.Field<Guid?>("WorkingTemplateUuid"),
                    WorkingCodeplugChangeIndicator = row.Field<int?>("WorkingCodeplugChangeIndicator")
                }).ToList();
            }
            catch (Exception ex)
            {

                // Any failure, whether in connecting, a query timeout or a column cast, is wrapped
                // with QueryTemplateModeRadioInfoFailed and thrown, so no partial list is
                // returned; Controller.AnalyzeDatabase passes it on unchanged.
                throw new GenericException(GenericErrorCodes.QueryTemplateModeRadioInfoFailed, ex);
            }

        }

        /// <summary>
        /// Returns one TemplateInfo per row of the Template table, including templates that no
        /// radio references. RadioRefCount is never null because the query wraps it in ISNULL(...,
        /// 0), which is what lets it be read with the non-nullable Field&lt;int&gt;.
        /// </summary>
        public List<TemplateInfo> GetTemplateInfo()
        {
            try
            {
                return QueryDatabase(sqlGetTemplateInfo, ConnectionStringR2DotX).AsEnumerable().Select(row => new TemplateInfo
                {
                    TemplateName = row.Field<string>("TemplateName"),
                    FirmwareVersion = row.Field<string>("FirmwareVersion"),
                    ModelNumber = row.Field<string>("ModelNumber"),
                    Comment = row.Field<string>("Comment"),
                    CodeplugVersion = row.Field<string>("CodeplugVersion"),
                    TemplateUuid = row.Field<Guid>("TemplateUuid"),
                    ProductFamily = (ProductFamily?)row.Field<int?>("ProductFamily"),
                    RadioReferencedCount = row.Field<int>("RadioRefCount")
                }).ToList();
            }
            catch (Exception ex)
            {

                // Follows the same wrapping rule as the radio query, using QueryTemplateInfoFailed
                // as the code.
                throw new GenericException(GenericErrorCodes.QueryTemplateInfoFailed, ex);
            }


        }

        #endregion

        #region Query RM DB

        /// <summary>
        /// The value is in seconds and is set on each SqlCommand, so every query, including the
        /// existence probes, may run up to three minutes before it throws.
        /// </summary>
        private const int commandTimeout = 180;//if query on server timeout, will indicates the query server timeout

        /// <summary>
        /// Integrated Security makes each connection use the Windows identity of the running
        /// process. This string targets the RMServer database on the MOTORMSVR2 instance and serves
        /// all data and version queries.
        /// </summary>
        private const String ConnectionStringR2DotX = @"server=.\MOTORMSVR2;database=RMServer;Integrated Security=SSPI;Max Pool Size = 300;";
        /// <summary>
        /// The two master strings are used only by CheckRmDbIsExisted. Because master exists on any
        /// SQL Server instance, the connection succeeds even when RMServer is absent, so the probe
        /// can report NotFound instead of failing.
        /// </summary>
        private const String ConnectionStringR1DotXMaster = @"server=.\PRITATRORMSERVER;database=master;Integrated Security=SSPI;Max Pool Size = 300;";
        private const String ConnectionStringR2DotXMaster = @"server=.\MOTORMSVR2;database=master;Integrated Security=SSPI;Max Pool Size = 300;";
        /// <summary>
        /// These names are compared with the instance names taken from WMI service names using
        /// List.Contains, which is an exact, case-sensitive match.
        /// </summary>
        private const String R1DotXServer = @"PRITATRORMSERVER";
        private const String R2DotXServer = @"MOTORMSVR2";

        /// <summary>
        /// The current and working codeplugs are each joined to their own template alias, so a
        /// radio's two codeplugs can point to different templates. Every join is LEFT OUTER, so a
        /// radio with no codeplug or no last job still yields a row, with null columns.
        /// </summary>
        const String sqlGetTRadioInfo = @"SELECT Radio.Uuid AS RadioUuid, Job.JobStatus AS LastJobStatus, Radio.SerialNumber, Radio.ModelNumber, WorkingCodeplug.RadioAlias AS WorkingCodeplugRadioAlias, 
                WorkingCodeplug.ChangeIndicator AS WorkingCodeplugChangeIndicator, WorkingCodeplug.CodeplugVersion AS WorkingCodeplugVersion, CurrentCodeplug.CodeplugVersion AS CurrentCodeplugVersion,
                WorkingCodeplug.FirmwareVersion AS WorkingCodeplugFirmwareVersion, WorkingTemplate.Name AS WorkingTemplateName, 
                WorkingTemplate.CodeplugVersion AS WorkingTemplateCodeplugVersion, WorkingTemplate.ProductFamily AS WorkingTemplateProductFamily, 
                Job.JobStatus AS LastJobStatus, Radio.Comments AS RadioComment, CurrentCodeplug.FileUuid AS CurrentCodeplugFileUuid, 
                CurrentTemplate.ProductFamily AS CurrentTemplateProductFamily, CurrentTemplate.CodeplugVersion AS CurrentTemplateCodeplugVersion, 
                CurrentCodeplug.Uuid AS CurrentCodeplugUuid, CurrentTemplate.Uuid AS CurrentTemplateUuid, WorkingCodeplug.Uuid AS WorkingCodeplugUuid, 
                WorkingTemplate.Uuid AS WorkingTemplateUuid
                FROM            Radio LEFT OUTER JOIN
                Codeplug AS CurrentCodeplug ON Radio.CurrentCodeplugUuid = CurrentCodeplug.Uuid LEFT OUTER JOIN
                Template AS CurrentTemplate ON CurrentCodeplug.TemplateUuid = CurrentTemplate.Uuid LEFT OUTER JOIN
                Codeplug AS WorkingCodeplug ON Radio.WorkingCodeplugUuid = WorkingCodeplug.Uuid LEFT OUTER JOIN
                Template AS WorkingTemplate ON WorkingCodeplug.TemplateUuid = WorkingTemplate.Uuid LEFT OUTER JOIN
                Job ON Radio.LastJobUuid = Job.Uuid
                WHERE Radio.WorkMode = 1";

        /// <summary>
        /// The inner UNION pairs each radio listed in MatrixRadio with the template of its working
        /// codeplug and the template of its current codeplug; UNION drops duplicate pairs, so a
        /// radio whose two codeplugs share a template counts once. Example: radio A with working
        /// and current on T1, plus radio B with current on T1, gives T1 a count of 2. A template in
        /// no pair gets no group, and ISNULL turns its count into 0.
        /// </summary>
        const String sqlGetTemplateInfo = @"SELECT        t.Uuid AS TemplateUuid, t.Name AS TemplateName, t.FirmwareVersion, t.ModelNumber, t.CodeplugVersion, t.Comment, t.ProductFamily, 
                                        ISNULL(TemplateAndRefCount.RadioReferencedCount, 0) AS RadioRefCount
            FROM            Template AS t LEFT OUTER JOIN
                                            (SELECT        Uuid AS RefUuid, COUNT(RadioUuid) AS RadioReferencedCount
                                            FROM            (SELECT        MR.Uuid AS RadioUuid, Template.Uuid
                                                                        FROM            MatrixRadio AS MR INNER JOIN
                                                                                                Radio ON MR.Uuid = Radio.Uuid LEFT OUTER JOIN
                                                                                                Codeplug ON Radio.WorkingCodeplugUuid = Codeplug.Uuid INNER JOIN
                                                                                                Template ON Template.Uuid = Codeplug.TemplateUuid
                                                                        UNION
                                                                        SELECT        MR.Uuid AS RadioUuid, Template_1.Uuid
                                                                        FROM            MatrixRadio AS MR INNER JOIN
                                                                                                Radio AS Radio_1 ON MR.Uuid = Radio_1.Uuid LEFT OUTER JOIN
                                                                                                Codeplug AS Codeplug_1 ON Radio_1.CurrentCodeplugUuid = Codeplug_1.Uuid INNER JOIN
                                                                                                Template AS Template_1 ON Template_1.Uuid = Codeplug_1.TemplateUuid) AS TemplateAndRadio
                                            GROUP BY Uuid) AS TemplateAndRefCount ON t.Uuid = TemplateAndRefCount.RefUuid";

        /// <summary>
        /// GetDatabaseVersion reads only the first column of the first row.
        /// </summary>
        const String sqlGetRMVer = "SELECT RMVersion FROM [Server]";
        /// <summary>
        /// Returns one row when a database named RMServer exists on the instance and no rows
        /// otherwise; CheckRmDbIsExisted maps these to Found and NotFound.
        /// </summary>
        const String sqlCheckRmDbIsExisted = @"
            SELECT name FROM sys.databases WHERE name = N'RMServer'
        ";

        /// <summary>
        /// Fills a new DataTable with every row the command returns. SqlDataAdapter.Fill opens and
        /// closes a closed connection by itself. The using blocks dispose the adapter, command and
        /// connection even when Fill throws, so the exception reaches the caller with nothing left
        /// open. The connection string defaults to the R2 RMServer database.
        /// </summary>
        private static DataTable QueryDatabase(String sqlCmd, String connectionString = ConnectionStringR2DotX)
        {
            DataTable data = new DataTable();
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand(sqlCmd, conn))
                {
                    cmd.CommandTimeout = commandTimeout;
                    using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(data);
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// This is the entry point called by Controller.AnalyzeDatabase. A WMI failure is reported
        /// and turned into None instead of being thrown. None is exactly the value that makes the
        /// private overload probe both instances' master databases, so detection still goes ahead
        /// without WMI.
        /// </summary>
        public ServerStatus AnalyzeRmServerStatus()
        {
            ServerInstanceStatuses instanceStatus = ServerInstanceStatuses.None;
            try
            {
                instanceStatus = AnalyzeRmServerInstanceStatusViaWmi();
            }
            catch (System.Exception ex)
            {
                ExceptionReceiver.Receive(new GenericException(GenericErrorCodes.WmiHandlingFailed, ex));
                instanceStatus = ServerInstanceStatuses.None; // even WMI failed, we try to identify correct instance via check db
            }

            return AnalyzeRmServerStatus(instanceStatus);
        }

        /// <summary>
        /// Example: WMI returns None, the R1 probe throws and gives Unknown, and the R2 probe gives
        /// Found. GetServerInstance(false, true) then yields R2DotXServerInstanceFound, the switch
        /// checks the R2 master again and gets Found, and the version is read from RMServer.
        /// </summary>
        private static ServerStatus AnalyzeRmServerStatus(ServerInstanceStatuses instanceStatus)
        {
            ServerInstanceStatuses newInstanceStatus = instanceStatus;
            ServerDbStatuses dbStatus = ServerDbStatuses.Unknown;
            if (ServerInstanceStatuses.None == instanceStatus)
            {
                // Won't find instance via wim, use check db method
                ServerDbStatuses dbStatusR1DotX = CheckRmDbIsExisted(false);
                ServerDbStatuses dbStatusR2DotX = CheckRmDbIsExisted(true);
                // Only Found counts as present here, so Unknown from a failed probe is treated the
                // same as NotFound.
                newInstanceStatus = GetServerInstance(ServerDbStatuses.Found == dbStatusR1DotX, ServerDbStatuses.Found == dbStatusR2DotX);

            }


            // Get db status
            switch (newInstanceStatus)
            {
                // The database is checked on the instance the status names. R1 alone uses the R1
                // master, while the R2 and both-instance values use the R2 master. None, or any
                // other value, gives Unknown, which keeps ServerStatus.AbleToAnalyze false.
                case ServerInstanceStatuses.R1DotXServerInstanceFound:
                    dbStatus = CheckRmDbIsExisted(false);
                    break;
                case ServerInstanceStatuses.R2DotXServerInstanceFound:
                case ServerInstanceStatuses.BothR1DotXR2DotXServerInstanceFound:
                    dbStatus = CheckRmDbIsExisted(true);
                    break;
                case ServerInstanceStatuses.None:
                default:
                    dbStatus = ServerDbStatuses.Unknown;
                    break;
            }

            // The R2 flag is tested bitwise, so the version is also queried when both flags are
            // set; without that flag the version is an empty string.
            var dbVersion = ((ServerInstanceStatuses.None != (newInstanceStatus & ServerInstanceStatuses.R2DotXServerInstanceFound)) ? GetDatabaseVersion() : string.Empty);
            return new ServerStatus(newInstanceStatus, dbStatus, dbVersion);
        }

        /// <summary>
        /// Try connect to rm db, if succeeded, mean db is existed
        /// </summary>
        /// <returns></returns>
        private static ServerDbStatuses CheckRmDbIsExisted(bool rm2DotX)
        {
            // Starts as Unknown so that only a completed query can produce Found or NotFound.
            ServerDbStatuses dbStatus = ServerDbStatuses.Unknown;
            try
            {
                var connectionString = rm2DotX ? ConnectionStringR2DotXMaster : ConnectionStringR1DotXMaster;
                var dsDbCheck = QueryDatabase(sqlCheckRmDbIsExisted, connectionString);
                // At least one row means RMServer exists on that instance; an empty table means
                // the instance answered but has no such database.
                dbStatus = (dsDbCheck != null && dsDbCheck.Rows != null && dsDbCheck.Rows.Count > 0) ? ServerDbStatuses.Found : ServerDbStatuses.NotFound;
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed connection, is reported and ends as Unknown
                // instead of propagating to AnalyzeRmServerStatus.
                ExceptionReceiver.Receive(new GenericException(GenericErrorCodes.CheckRmDdIsExistedFailed, ex));
                dbStatus = ServerDbStatuses.Unknown;
            }
            return dbStatus;
        }

        /// <summary>
        /// Returns the trimmed first cell of the Server table. It returns an empty string when the
        /// table has no rows or the query fails, and a query failure is reported through
        /// ExceptionReceiver rather than thrown.
        /// </summary>
        private static string GetDatabaseVersion()
        {
            String dbVersion = String.Empty;
            try
            {
                DataTable dt = QueryDatabase(sqlGetRMVer, ConnectionStringR2DotX);
                if (dt != null && dt.Rows.Count > 0)
                {
                    dbVersion = dt.Rows[0].Field<string>(0);
                }
            }
            catch (Exception ex)
            {
                ExceptionReceiver.Receive(new GenericException(GenericErrorCodes.QueryRMVersionFailed, ex));
            }

            return dbVersion.Trim();
        }

        /// <summary>
        /// Lists SQL Server services through the WMI namespace found by GetCorrectWmiNameSpace,
        /// turns each ServiceName into an instance name, and sets a flag for each of the two RM
        /// instance names found. It returns None when the namespace is unavailable, when the query
        /// returns no objects, or when neither name appears. Exceptions escape to the public
        /// AnalyzeRmServerStatus, which reports them.
        /// </summary>
        private ServerInstanceStatuses AnalyzeRmServerInstanceStatusViaWmi()
        {
            // find if sql instance name contains key words "PRITATRORMSERVER" or "MOTORMSVR2" or "MSSQLSERVER"
            string wmiNameSpace = GetCorrectWmiNameSpace(); // get current os architecture's wmi's namespace
            // GetCorrectWmiNameSpace returns an empty string both when listing failed and when no
            // ComputerManagement namespace exists, so either case ends WMI detection here.
            if (string.Equals(wmiNameSpace, string.Empty))
            {
                // won't get name space, we return none
                return ServerInstanceStatuses.None;
            }
            string wmiQueryString = "select * from SqlServiceAdvancedProperty where SQLServiceType = 1 and PropertyName = 'instanceID'";
            using ManagementObjectSearcher getSqlService = new ManagementObjectSearcher(wmiNameSpace, wmiQueryString);
            using ManagementObjectCollection collectionOfSqlServices = getSqlService.Get();
            if (collectionOfSqlServices.Count == 0)
            {
                return ServerInstanceStatuses.None;
            }

            string instanceName = string.Empty;
            string sqlServiceName = string.Empty;
            List<string> serviceNameList = new List<string>();

            Console.WriteLine("Instance Name \t ServiceName \t Edition \t Version \t");
            // get list of instance names
            foreach (ManagementObject prop in collectionOfSqlServices)
            {
                // Each ServiceName is reduced to an instance name before the comparison, so the
                // list holds instance names, not service names.
                sqlServiceName = prop["ServiceName"].ToString();
                instanceName = GetInstanceNameFromServiceName(sqlServiceName);
                serviceNameList.Add(instanceName);

                Console.Write("SQL Instance Name: {0} \n", instanceName);
                Console.Write("SQL Service Name: {0} \n", sqlServiceName);
            }

            // Duplicate entries in the list do not change the result, since only the presence of
            // each constant is checked.
            ServerInstanceStatuses instance = GetServerInstance(serviceNameList);
            Console.WriteLine("RM Server instance status: {0} \t", instance.ToString());
            return instance;
        }

        /// <summary>
        /// Maps the presence of R1DotXServer and R2DotXServer in the list to the two flags. Any
        /// other name, including the default instance MSSQLSERVER, sets nothing.
        /// </summary>
        private static ServerInstanceStatuses GetServerInstance(List<string> serviceNameList)
        {
            bool searchFor1Dotx = serviceNameList.Contains(R1DotXServer);
            bool searchFor2Dotx = serviceNameList.Contains(R2DotXServer);

            return GetServerInstance(searchFor1Dotx, searchFor2Dotx);
        }

        /// <summary>
        /// ORs in one flag per found instance, so two true inputs set both flags and two false
        /// inputs leave None. The WMI path and the database-probe path both use it, so they produce
        /// the same encoding.
        /// </summary>
        private static ServerInstanceStatuses GetServerInstance(bool found1Dotx, bool found2DotX)
        {
            ServerInstanceStatuses result = ServerInstanceStatuses.None;

            if (found1Dotx)
                result |= ServerInstanceStatuses.R1DotXServerInstanceFound;
            if (found2DotX)
                result |= ServerInstanceStatuses.R2DotXServerInstanceFound;

            return result;
        }

        /// <summary>
        /// Finds the SQL Server WMI provider namespace by listing the child namespaces of
        /// root\Microsoft\sqlserver through the __namespace class. The first child whose name
        /// contains ComputerManagement is appended; for example, a child ComputerManagementNN gives
        /// root\Microsoft\sqlserver\ComputerManagementNN. With no such child, the result is an
        /// empty string.
        /// </summary>
        private string GetCorrectWmiNameSpace()
        {
            string nameSpace = @"root\Microsoft\sqlserver";
            List<string> sqlWmiVersions = new List<string>();

            try
            {
                using ManagementClass ms = new ManagementClass(new ManagementScope(nameSpace), new ManagementPath(@"__namespace"), null);
                using ManagementObjectCollection namespaces = ms.GetInstances();
                foreach (ManagementObject prop in namespaces)
                {
                    sqlWmiVersions.Add(prop["Name"].ToString());
                }
            }
            catch (Exception ex)
            {
                // A failure while listing leaves the list empty, which falls through to the empty
                // result below instead of throwing.
                ExceptionReceiver.Receive(new GenericException(GenericErrorCodes.FailedToListSQLInstance, "GetCorrectWmiNameSpace", ex));
            }

            bool computerManagementAccessible = false;
            // Only the first match is used, so if several ComputerManagement namespaces exist, the
            // one enumerated first wins.
            foreach (string s in sqlWmiVersions)
            {
                if (s.Contains("ComputerManagement"))
                {
                    nameSpace = nameSpace + @"\" + s;
                    computerManagementAccessible = true;
                    break;
                }
            }

            if (!computerManagementAccessible)
            {
                nameSpace = string.Empty;
            }
            return nameSpace;
        }

        /// <summary>
        /// Turns a service name into an instance name. The default-instance name MSSQLSERVER,
        /// compared ignoring case, is returned as it is, and null or empty gives an empty string.
        /// </summary>
        private string GetInstanceNameFromServiceName(string serviceName)
        {
            if (!String.IsNullOrEmpty(serviceName))
            {
                // Extract instance name
                // Skip default instance case
                if (String.Equals(serviceName, "MSSQLSERVER", StringComparison.OrdinalIgnoreCase))
                {
                    return serviceName;
                }
                // Keeps what follows the first '$'. For MSSQL$MOTORMSVR2, IndexOf gives 5, so
                // Substring(6, 16 - 5 - 1) returns MOTORMSVR2. A name without '$' gives IndexOf
                // -1, so Substring(0, Length) returns the whole name.
                return serviceName.Substring(serviceName.IndexOf('$') + 1, serviceName.Length - serviceName.IndexOf('$') - 1);
            }
            return String.Empty;
        }
        #endregion
    }
}
