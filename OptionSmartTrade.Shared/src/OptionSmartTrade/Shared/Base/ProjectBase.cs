/*
 * Sets up the system and handles the end of each request. OnInitSystem reads appSettings.json,
 * decodes the key and the database password, and builds the logger, database managers, cache and
 * business settings. OnInitProject must follow, because it uses ExeEnv, dbManagerSelect, EncyptKey
 * and webApiDbManager set by OnInitSystem. During a request OnException flags the error, rolls
 * back and queues the details in shared fields; OnServiceExecuted or OnWebExecuted then commits
 * unless flagged, writes the log and, for web requests, sends the queues. WebApiDbManager is a
 * DBManager that posts SQL text with JSON parameters to a gateway instead of using a connection.
 */
using HungwinLibrary.DB;
using HungwinLibrary.Form;
using HungwinLibrary.Model;
using HungwinLibrary.Network;
using HungwinLibrary.Setting;
using HungwinLibrary.Util;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using OptionSmartTrade.Shared.Business.Setting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Text;

namespace OptionSmartTrade.Shared.Base
{
    public class ProjectBase
    {

        /// <summary>
        /// Messages queued here are sent only by OnWebExecuted, and only when IsTestMode is false;
        /// OnServiceExecuted leaves them queued.
        /// </summary>
        public Queue<string> queLineError = new Queue<string>();
        public Queue<string> queLineMonitor = new Queue<string>();
        public Queue<string> queLineOperation = new Queue<string>();
        /// <summary>
        /// Reused buffer for the full error report; OnException clears it on each call, so it holds
        /// only the latest exception.
        /// </summary>
        public StringBuilder completeMsg = new StringBuilder();

        /// <summary>
        /// Each config field is loaded from its JSON file only while it is still null, so a
        /// configuration assigned beforehand is used instead of the file.
        /// </summary>
        public IConfiguration? appConfig = null;
        public IConfiguration? projectConfig = null;
        public string SysCode = "Hungwin";
        public string SysName = "";
        public string ExeEnv = "";
        public string dbConnStr = "";
        public string EncyptKey = "";
        public string PasswordSalt = "w";
        public string ErrorLineBearer = ""; //接收ERROR訊息
        public string MonitorLineBearer = ""; //接收MONITOR訊息
        public string OperationsLineBearer = ""; //接收OPERATIONS訊息
        public LogUtil? logUtil = null;
        public DBManager? dbManager = null;
        public WebApiDbManager? webApiDbManager = null;
        public AppCache? appCache = null;
        public BusinessSetting? businessSetting = null;
        public string WinvestWebApi = "";
        public string WinvestEncyptKey = "";
        public bool IsTestMode = false;
        public string dbManagerSelect = "";
        public string DbGatewayUrl = "";
        /// <summary>
        /// Set by OnException and cleared by both end-of-request methods; while it is true, those
        /// methods skip the commit.
        /// </summary>
        public bool isError = false;

        public void OnInitSystem(string entryFileName, string hostIp, string browser)
        {
            if (appConfig == null)
            {
                appConfig = new ConfigurationBuilder().AddJsonFile("appSettings.json").Build();
            }

            SysCode = StrUtil.CheckNull(appConfig.GetSection("SysCode").Value, "");
            SysName = StrUtil.CheckNull(appConfig.GetSection("SysName").Value, "");
            // Convert.ToBoolean returns false for a null string, so a missing IsTestMode means not
            // test mode; text other than true or false throws FormatException.
            IsTestMode = Convert.ToBoolean(appConfig.GetSection("IsTestMode").Value);
            ErrorLineBearer = StrUtil.CheckNull(appConfig.GetSection("ErrorLineBearer").Value, "");
            MonitorLineBearer = StrUtil.CheckNull(appConfig.GetSection("MonitorLineBearer").Value, "");
            OperationsLineBearer = StrUtil.CheckNull(appConfig.GetSection("OperationsLineBearer").Value, "");

            // The key is decoded first because the database password below is decoded with it and
            // the gateway tokens are encoded with it.
            EncyptKey = SecurityUtil.Decode3DES(StrUtil.CheckNull(appConfig.GetSection("EncyptKey").Value, ""), PasswordSalt);
            ExeEnv = StrUtil.CheckNull(appConfig.GetSection("ExeEnv").Value, "");
            string pwd = "";
            // Prod reads the ProdSqlServer connection string and password, while Test and Local
            // both use TestSqlServer; any other ExeEnv, including an empty one, stops
            // initialization.
            if (ExeEnv == ExecEnvEnum.Prod.ToString())
            {
                dbConnStr = StrUtil.CheckNull(appConfig.GetConnectionString("ProdSqlServer"), "");

                pwd = StrUtil.CheckNull(appConfig.GetSection("DatabasePassword")["ProdSqlServer"], "");
            }
            else if (ExeEnv == ExecEnvEnum.Test.ToString() || ExeEnv == ExecEnvEnum.Local.ToString())
            {
                dbConnStr = StrUtil.CheckNull(appConfig.GetConnectionString("TestSqlServer"), "");
                pwd = StrUtil.CheckNull(appConfig.GetSection("DatabasePassword")["TestSqlServer"], "");
            }


            else
            {
                throw new Exception("ExeEnv 設定錯誤: " + ExeEnv);
            }

            // The decoded password replaces the {Password} placeholder, so the configured
            // connection string does not hold the password in readable form.
            pwd = SecurityUtil.Decode3DES(pwd, EncyptKey);
            dbConnStr = dbConnStr.Replace("{Password}", pwd);
            logUtil = new LogUtil(SysCode, StrUtil.CheckNull(appConfig.GetSection("LogOutputPath").Value, ""), entryFileName, hostIp, browser);
            logUtil.LogOutputEncode = Convert.ToBoolean(appConfig.GetSection("LogOutputEncode").Value);
            logUtil.encyptKey = EncyptKey;
            // The SQL DBManager is built in every case; DbManagerSelect below decides only which
            // manager businessSetting uses.
            dbManager = new DBManager(logUtil, dbConnStr);
            webApiDbManager = new WebApiDbManager(logUtil);
            appCache = new AppCache(logUtil);
            appCache.IdNameStart = SysCode + ";";
            businessSetting = new BusinessSetting();
            businessSetting.logUtil = logUtil;
            businessSetting.appCache = appCache;
            businessSetting.SequenceTableName = StrUtil.CheckNull(appConfig.GetSection("TableName:Sequence")["Name"], "");
            // Configuration binding returns null here when the section is missing.
            businessSetting.SequenceColumns = appConfig.GetSection("TableName:Sequence:Column").Get<List<string>>();
            businessSetting.ColumnDefineTableName = StrUtil.CheckNull(appConfig.GetSection("TableName:ColumnDefine")["Name"], "");
            dbManagerSelect = StrUtil.CheckNull(appConfig.GetSection("DbManagerSelect").Value, "");
            // Only the two exact strings are accepted; any other value throws
            // SysMessage.QueryParameterError after the other services have already been assigned.
            if (dbManagerSelect == "dbManager")
            {
                businessSetting.dbManager = dbManager;
            }
            else if (dbManagerSelect == "webApiDbManager")
            {
                businessSetting.dbManager = webApiDbManager;
            }
            else
            {
                throw new Exception(SysMessage.QueryParameterError);
            }

            // Registers the legacy code-page encodings that .NET Core does not provide by default,
            // so Encoding.GetEncoding can resolve them later.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        }
        /// <summary>
        /// Requires OnInitSystem first: it reads ExeEnv, dbManagerSelect and EncyptKey, and it
        /// dereferences webApiDbManager.
        /// </summary>
        public void OnInitProject()
        {
            if (projectConfig == null)
            {
                projectConfig = new ConfigurationBuilder().AddJsonFile("projectSettings.json").Build();
            }
            // The unprefixed keys apply to Prod and to any ExeEnv other than Test or Local; those
            // two override both URLs with their prefixed keys.
            WinvestWebApi = StrUtil.CheckNull(projectConfig.GetSection("WinvestWebApi").Value, "");
            WinvestEncyptKey = SecurityUtil.Decode3DES(StrUtil.CheckNull(projectConfig.GetSection("WinvestEncyptKey").Value, ""), PasswordSalt);
            DbGatewayUrl = StrUtil.CheckNull(projectConfig.GetSection("DbGatewayUrl").Value, "");
            if (ExeEnv == ExecEnvEnum.Test.ToString())
            {
                WinvestWebApi = StrUtil.CheckNull(projectConfig.GetSection("TestWinvestWebApi").Value, "");
                DbGatewayUrl = StrUtil.CheckNull(projectConfig.GetSection("TestDbGatewayUrl").Value, "");
            }
            else if (ExeEnv == ExecEnvEnum.Local.ToString())
            {
                WinvestWebApi = StrUtil.CheckNull(projectConfig.GetSection("LocalWinvestWebApi").Value, "");
                DbGatewayUrl = StrUtil.CheckNull(projectConfig.GetSection("LocalDbGatewayUrl").Value, "");
            }
            // The gateway manager gets its URL and token key only here, after OnInitSystem has
            // created it.
            if (dbManagerSelect == "webApiDbManager")
            {
                webApiDbManager.DbGatewayUrl = DbGatewayUrl;
                webApiDbManager.EncyptKey = EncyptKey;
            }
        }
        #region "取得休市日清單"
        //取得休市日清單
        public void SetExchangeHoliday(SettingBusiness busSetting)
        {
            // ExchangeUtil.listHoliday is static and shared; it is cleared and refilled rather
            // than replaced, so every holder of the same list sees the refreshed contents.
            if (ExchangeUtil.listHoliday == null)
            {
                ExchangeUtil.listHoliday = new List<HolidayModel>();
            }
            else
            {
                ExchangeUtil.listHoliday.Clear();
            }
            // CalendarType is assigned on the passed business object before the query and stays
            // set on it afterwards.
            busSetting.CalendarType = "Holiday";
            List<Model.Table.Setting04Join> listHoliday = busSetting.SelectSetting04<Model.Table.Setting04Join>();
            foreach (var row in listHoliday)
            {
                var holiday = new HolidayModel();
                holiday.CalendarDate = row.CalendarDate;
                holiday.CalendarDuration = row.CalendarDuration;
                ExchangeUtil.listHoliday.Add(holiday);
            }
            // The list is also written as JSON to listHoliday.cache in the working directory,
            // overwriting any earlier file.
            StreamWriter writer = new StreamWriter("listHoliday.cache", false, System.Text.Encoding.UTF8);
            writer.WriteLine(JsonConvert.SerializeObject(ExchangeUtil.listHoliday));
            writer.Flush();
            writer.Close();
        }
        #endregion
        #region "記錄例外訊息到Winvest"
        /// <summary>
        /// Posts a stack trace to the LogSysStackTrace endpoint of WinvestWebApi, using a token
        /// made from the current time encrypted with WinvestEncyptKey. Every exception, including a
        /// network failure, is swallowed, so reporting never throws to the caller.
        /// </summary>
        public void WinvestLogSysStackTrace(string trace)
        {
            try
            {
                var webApiModel = new HungwinLibrary.Base.SysStackTrace();
                webApiModel.Token = SecurityUtil.Encode3DES(DateUtil.GetNowDateTime(), WinvestEncyptKey);
                webApiModel.SysCode = SysCode;
                webApiModel.StackTrace = trace;

                WebApiUtil.CallPostModel<HungwinLibrary.Base.ApiModelBase>($"{WinvestWebApi}Api/LogSysStackTrace",
                                                         webApiModel);


            }
            catch (Exception)
            {
            }

        }
        #endregion
        #region "記錄系統操作"
        /// <summary>
        /// Builds the same request shape as WinvestLogSysStackTrace, with the message carried in
        /// the StackTrace field and posted to NotifyOstOperation; failures are swallowed here as
        /// well.
        /// </summary>
        public void NotifyOstOperation(string msg)
        {
            try
            {
                var webApiModel = new HungwinLibrary.Base.SysStackTrace();
                webApiModel.Token = SecurityUtil.Encode3DES(DateUtil.GetNowDateTime(), WinvestEncyptKey);
                webApiModel.SysCode = SysCode;
                webApiModel.StackTrace = msg;

                WebApiUtil.CallPostModel<HungwinLibrary.Base.ApiModelBase>($"{WinvestWebApi}Api/NotifyOstOperation",
                                                         webApiModel);


            }
            catch (Exception)
            {
            }

        }
        #endregion
        #region "System Execute"
        /// <summary>
        /// 處理系統例外訊息
        /// </summary>
        /// <param name="exModel"></param>
        /// <returns></returns>
        public string OnException(ExceptionModel exModel)
        {
            // Flagged before anything else, so the following end-of-request call skips its commit
            // even if this method throws further down.
            isError = true;
            try
            {
                if (dbManager is not null)
                {
                    // A rollback failure is not rethrown; its text is added to the message so that
                    // it still reaches the log.
                    dbManager.Rollback();
                }
            }
            catch (Exception rex)
            {
                exModel.Message = exModel.Message + "\nRollback Exception: " + rex.Message;
            }

            completeMsg.Length=0;
            // msg joins Message and the exception message with a full-width semicolon, then puts
            // Action on its own first line; for example, Action "Save", Message "A" and Ex.Message
            // "B" give "Save\nA；B".
            string msg = "";
            if (exModel.Message is not null)
            {
                msg = exModel.Message;
            }
            if (exModel.Ex is not null)
            {
                if (msg != "")
                {
                    msg += "；";
                }
                msg = msg + exModel.Ex.Message;
            }
            if (exModel.SysVer is not null)
            {
                completeMsg.AppendLine("SysVer: " + exModel.SysVer);
            }
            if (exModel.UserId is not null)
            {
                completeMsg.AppendLine("UserId: " + exModel.UserId);
            }
            if (exModel.Action is not null)
            {
                msg = exModel.Action + "\n" + msg;
            }
            if (exModel.Param is not null)
            {
                completeMsg.AppendLine("Param: " + exModel.Param);
            }
            // Message is filled from msg only when it was null, so the caller's exModel then
            // carries the combined text; a non-null Message keeps its own text.
            if (exModel.Message is null)
            {
                exModel.Message = msg;
            }
            completeMsg.AppendLine("Exception.Message: " + msg);
            if (exModel.Ex is not null)
            {
                completeMsg.AppendLine("Exception.Type: " + exModel.Ex.GetType().Name);
                completeMsg.AppendLine("Exception.TargetSite: " + exModel.Ex.TargetSite);
                completeMsg.AppendLine("Exception.StackTrace: " + exModel.Ex.StackTrace);
            }
            bool isSaveTrace = true;
            // Without logUtil no classification runs, nothing is logged or queued, and the raw msg
            // is returned.
            if (logUtil is not null)
            {
                logUtil.IsLog = true;
                // Checks run in order and the first match wins, so a text holding both FOREIGN KEY
                // and REFERENCE gets the foreign-key message. Duplicate-key, foreign-key and
                // reference errors replace msg with a short Chinese text and skip the detailed
                // trace.
                if (msg.IndexOf("PRIMARY KEY") > -1
                   || msg.IndexOf("唯一索引") > -1
                   || msg.IndexOf("UNIQUE KEY") > -1)
                {
                    msg = "新增資料重覆";
                    isSaveTrace = false;
                    logUtil.Append(msg);
                }
                else if (msg.IndexOf("FOREIGN KEY") > -1)
                {
                    msg = "相關連資料未先建立";
                    isSaveTrace = false;
                    logUtil.Append(msg);
                }
                else if (msg.IndexOf("REFERENCE") > -1)
                {
                    msg = "該資料已被使用，不可異動";
                    isSaveTrace = false;
                    logUtil.Append(msg);
                }                
                else if (msg.IndexOf("讀取序列化路徑錯誤") > -1 || msg.IndexOf("必須設定環境變數") > -1)
                {
                    // Initialization errors are not turned into a message; a new exception is
                    // thrown, leaving completeMsg filled but neither logged nor queued.
                    throw new Exception("系統初始化錯誤，請先執行 Init");
                }
                else if (msg.IndexOf("__RequestVerificationToken") > -1)
                {
                    // Request-verification-token failures and AuthCheckError are kept out of the
                    // error log and queue.
                    isSaveTrace = false;
                }
                else if (msg == "AuthCheckError" || msg == exModel.Action + "\nAuthCheckError")
                {
                    // The second comparison matches the same error after Action has been prefixed
                    // to msg.
                    isSaveTrace = false;
                }

                // Only unclassified errors write completeMsg to the error log and queue it for
                // OnWebExecuted to report.
                if (isSaveTrace == true)
                {
                    logUtil.AppendErr(completeMsg.ToString());
                    queLineError.Enqueue(completeMsg.ToString());
                }
            }
            return msg;
        }
        /// <summary>
        /// Ends a service call: commits unless OnException flagged an error, writes the log and
        /// resets the flag for the next call. The connection stays open and queued messages are not
        /// sent.
        /// </summary>
        public void OnServiceExecuted()
        {
            if (!isError)
            {
                if (dbManager is not null)
                {
                    dbManager.Commit();
                }
            }
            if (logUtil is not null)
            {
                logUtil.OutputLog();
            }
            isError = false;
        }

        /// <summary>
        /// Ends a web request. It does what OnServiceExecuted does and also closes the connection.
        /// Outside test mode it drains every queue: errors go to LogSysStackTrace, monitor texts go
        /// through LineNotify with the system name prefixed, and operation texts go to
        /// NotifyOstOperation.
        /// </summary>
        public void OnWebExecuted()
        {
            if (!isError)
            {
                if (dbManager is not null)
                {
                    dbManager.Commit();
                }
            }
            // Closed whether or not an error occurred, after the commit or after the rollback in
            // OnException.
            if (dbManager is not null)
            {
                dbManager.Close();
            }
            if (logUtil is not null)
            {
                logUtil.OutputLog();
            }
            if (IsTestMode == false)
            {
                while (queLineError.Count > 0)
                {
                    WinvestLogSysStackTrace(queLineError.Dequeue());
                }
                while (queLineMonitor.Count > 0)
                {
                    LogUtil.LineNotify("[" + SysName + "]" + "\n" + queLineMonitor.Dequeue(), MonitorLineBearer);
                }
                while (queLineOperation.Count > 0)
                {
                    NotifyOstOperation(queLineOperation.Dequeue());
                }
            }
            isError = false;
        }
        #endregion
    }
  /// <summary>
  /// Replaces the base manager's direct database access with calls to the gateway at DbGatewayUrl;
  /// both public fields are assigned in ProjectBase.OnInitProject and used by every request this
  /// class sends.
  /// </summary>
  public class WebApiDbManager : DBManager
    {
        public string DbGatewayUrl;
        public string EncyptKey;
        public WebApiDbManager(LogUtil _logUtil) : base(_logUtil)
        {

        }

        /// <summary>
        /// Without paging (pageNo 0 or less), the query runs once and the total is the returned row
        /// count. With paging, it first runs a COUNT query for the total, then a ROW_NUMBER-wrapped
        /// query that returns only the requested page.
        /// </summary>
        public override List<T> GetDataEntity<T>(string sql, ExpandoObject? param, int pageNo, int pageSize, ref int _TotalRowCount)
        {
            if (param != null)
            {
                RestoreSQL(sql, param);
            }

            Stopwatch watch = new Stopwatch();
            watch.Start();
            List<T> result;
            //進行分頁查詢

            if (pageNo > 0)
            {
                string querySQL = sql;

                //將ORDER BY 取出先保留，如果有ORDER by將資料刪除
                string orderByStr;
                // The ORDER BY tail is removed for the count query, because SQL Server rejects
                // ORDER BY inside a derived table without TOP.
                if (querySQL.ToUpper().IndexOf("ORDER BY") > -1)
                {
                    orderByStr = querySQL.Substring(sql.ToUpper().LastIndexOf("ORDER BY"));
                    querySQL = querySQL.Replace(orderByStr, "");
                }

                querySQL = "SELECT COUNT(*) AS CNT FROM (" + querySQL + ") CNT_TABLE";

                // The count query returns a single row, whose CNT becomes the total.
                foreach (var rowHash in CallApiGatewayData<Hashtable>(querySQL, param))
                {
                    _TotalRowCount = Convert.ToInt32(rowHash["CNT"]);
                }

                //分兩段 最後資料數放在上頭 1.原始資料 2.排序資料 3.顯示的資料
                int start = (pageNo - 1) * pageSize + 1;
                // For pageNo 3 and pageSize 20, start is 41 and end is 60, and both are inclusive
                // in the BETWEEN below.
                int end = start + pageSize - 1;
                // Paged queries must contain ORDER BY; without it, LastIndexOf gives -1 and
                // Substring throws ArgumentOutOfRangeException.
                orderByStr = sql.Substring(sql.ToUpper().LastIndexOf("ORDER BY"));
                sql = sql.Replace(orderByStr, "");

                // The clause is upper-cased and each comma-separated item loses its table alias,
                // because the outer queries see only the derived table's column names. For
                // example, "ORDER BY a.Code, b.Seq DESC" becomes "ORDER BY CODE,SEQ DESC".
                orderByStr = orderByStr.ToUpper().Replace("ORDER BY", "");
                StringBuilder sbColumn = new StringBuilder();
                string[] stringSplit = orderByStr.Split(',');
                for (int i = 0; i < stringSplit.Length; i++)
                {
                    if (sbColumn.Length > 0)
                    {
                        sbColumn.Append(",");
                    }
                    string subStr = stringSplit[i];
                    int idx = subStr.IndexOf('.');
                    if (idx > -1)
                    {
                        sbColumn.Append(subStr.Substring(idx + 1));
                    }
                    else
                    {
                        sbColumn.Append(subStr);
                    }
                }
                sbColumn.Insert(0, "ORDER BY ");

                // The same clause numbers the rows inside and orders the page outside, so rows
                // come back in the requested order; RCOUNT is returned as an extra column.
                sql = "SELECT * FROM (" +
                         "SELECT *, ROW_NUMBER() OVER (" + sbColumn + ") AS RCOUNT FROM (" + sql + ") PAGE_SQL " +
                      ") PAGE_SQL2 " +
                      "WHERE PAGE_SQL2.RCOUNT BETWEEN " + start + " AND " + end + " " + sbColumn.ToString();

                result = CallApiGatewayData<T>(sql, param);
            }
            else
            {
                result = CallApiGatewayData<T>(sql, param);
                _TotalRowCount = result.Count;
            }
            watch.Stop();

            return result;
        }
        /// <summary>
        /// Sends the SQL text and its parameters, serialized to JSON, to the gateway's GetSqlData
        /// endpoint with a token made from the current time and EncyptKey. A reported error, or a
        /// response token that fails ValidToken, throws; otherwise resultMsg is read as a JSON list
        /// of T, and a null result becomes an empty list.
        /// </summary>
        public List<T> CallApiGatewayData<T>(string sql, System.Dynamic.ExpandoObject? param)
        {
            Model.Api.WebApiModel.GetSqlDataIn dataIn = new Model.Api.WebApiModel.GetSqlDataIn();
            dataIn.sql = sql;
            dataIn.sParam = JsonConvert.SerializeObject(param);
            dataIn.Token = SecurityUtil.Encode3DES(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),EncyptKey);
            HungwinLibrary.Base.ApiModelBase retVal = WebApiUtil.CallPostModel<HungwinLibrary.Base.ApiModelBase>(this.DbGatewayUrl + "Api/GetSqlData", dataIn);
            if (string.IsNullOrEmpty(retVal.errMsg) == false)
            {
                throw new Exception("GetDataEntity Error: " + retVal.errMsg);
            }
            string tokenErrorMessage = WebApiUtil.ValidToken(retVal.Token,EncyptKey);
            if (tokenErrorMessage != "")
            {
                throw new Exception("GetDataEntity Error: " + tokenErrorMessage);
            }

            var rows = JsonConvert.DeserializeObject<List<T>>(retVal.resultMsg);
            if (rows == null)
            {
                rows = new List<T>{};
            }

            return rows;
        }
        public override int Insert(string tableName, string columnSql, string valueSql, System.Dynamic.ExpandoObject param)
        {
            StringBuilder sbSqL = new StringBuilder();
            sbSqL.Append($"INSERT INTO {tableName}({columnSql}, {TableFixedColumn}) VALUES ({valueSql}");


            // Names are used exactly as split, so TableFixedColumn must hold comma-separated names
            // without spaces for the @ placeholders to match.
            string[] strSplit = this.TableFixedColumn.Split(',');
            foreach (string col in strSplit)
            {
                sbSqL.Append(",@" + col);
            }
            sbSqL.Append(")");

            // Parameters are added through the ExpandoObject dictionary, which throws if the
            // caller already set one of the same name; a fixed column matching no pattern gets no
            // value.
            var dictionary = (IDictionary<string, object?>?)param;
            foreach (string col in strSplit)
            {
                if (col.IndexOf("UserId") > -1)
                {
                    dictionary.Add(col, logUtil.LoginUser);
                }
                else if (col.IndexOf("Date") > -1)
                {
                    dictionary.Add(col, DateTime.Now.ToString("yyyy/MM/dd"));
                }
                else if (col.IndexOf("Time") > -1)
                {
                    dictionary.Add(col, DateTime.Now.ToString("HH:mm:ss"));
                }
                else if (col.IndexOf("Function") > -1)
                {
                    dictionary.Add(col, logUtil.FunctionName);
                }
            }
            RestoreSQL(sbSqL.ToString(), param);

            return CallApiGatewayCommand(sbSqL.ToString(), param);
        }
        public override int Update(string tableName, string columnSql, string whereSql, System.Dynamic.ExpandoObject param)
        {
            if (whereSql.Length == 0)
            {
                throw new Exception("警告：修改資料未帶條件");
            }
            StringBuilder sbSqL = new StringBuilder();
            sbSqL.Append($"UPDATE {tableName} SET {columnSql}");

            string[] strSplit = this.TableFixedColumn.Split(',');
            foreach (string col in strSplit)
            {
                sbSqL.Append($",{col} = @{col}");
            }
            sbSqL.Append(" WHERE 1=1 " + whereSql);

            var dictionary = (IDictionary<string, object?>?)param;
            foreach (string col in strSplit)
            {
                if (col.IndexOf("UserId") > -1)
                {
                    dictionary.Add(col, logUtil.LoginUser);
                }
                else if (col.IndexOf("Date") > -1)
                {
                    dictionary.Add(col, DateTime.Now.ToString("yyyy/MM/dd"));
                }
                else if (col.IndexOf("Time") > -1)
                {
                    dictionary.Add(col, DateTime.Now.ToString("HH:mm:ss"));
                }
                else if (col.IndexOf("Function") > -1)
                {
                    dictionary.Add(col, logUtil.FunctionName);
                }
            }
            RestoreSQL(sbSqL.ToString(), param);
            return CallApiGatewayCommand(sbSqL.ToString(), param);
        }

        /// <summary>
        /// Follows the same rule as Update: whereSql must begin with AND, and an empty condition
        /// throws instead of deleting every row.
        /// </summary>
        public override int Delete(string tableName, string whereSql, ExpandoObject param)
        {
            if (whereSql.Length == 0)
            {
                throw new Exception("警告：刪除資料未帶條件");
            }
            string sbSqL = "DELETE FROM " + tableName + " WHERE 1=1 " + whereSql;
            RestoreSQL(sbSqL, param);
            return CallApiGatewayCommand(sbSqL, param);
        }
        /// <summary>
        /// Posts the statement to the gateway's ExecuteSql endpoint with the same token scheme as
        /// CallApiGatewayData. A reported error or an invalid response token throws; otherwise it
        /// returns the affected-row count the gateway reports in cnt.
        /// </summary>
        private int CallApiGatewayCommand(string sql, System.Dynamic.ExpandoObject? param)
        {
            Model.Api.WebApiModel.ExecuteSqlIn dataIn = new Model.Api.WebApiModel.ExecuteSqlIn();
            dataIn.sql = sql;
            dataIn.sParam = JsonConvert.SerializeObject(param);
            dataIn.Token = SecurityUtil.Encode3DES(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), EncyptKey);

            Model.Api.WebApiModel.ExecuteSqlOut retVal = WebApiUtil.CallPostModel<Model.Api.WebApiModel.ExecuteSqlOut>(this.DbGatewayUrl + "Api/ExecuteSql", dataIn);
            if (string.IsNullOrEmpty(retVal.errMsg) == false)
            {
                throw new Exception("CallApiGatewayCommand Error: " + retVal.errMsg);
            }

            string tokenErrorMessage = WebApiUtil.ValidToken(retVal.Token, EncyptKey);
            if (tokenErrorMessage != "")
            {
                throw new Exception("CallApiGatewayCommand Error: " + tokenErrorMessage);
            }

            return retVal.cnt;
        }
    }
}
