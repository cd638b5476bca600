// Stand-in for the HTTP services these machines lack: the DB gateway (Api/GetSqlData and
// Api/ExecuteSql) over an in-memory SQLite database made from schema.sql, the log and operation
// services (Api/LogSysStackTrace, Api/NotifyOstOperation) and the LINE notification (api/notify).
// Each checks its token or bearer, and keeps and prints what it receives.
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Web;
using HungwinLibrary.Network;
using HungwinLibrary.Util;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public class StubHttpServices
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        private readonly string encyptKey;
        private readonly string winvestEncyptKey;
        private readonly string lineBearer;

        /// <summary>"path: message" for each message the log, operation and LINE services took.</summary>
        public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();
        public string Url { get; }

        /// <summary>
        /// The gateway checks tokens with encyptKey, the log services with winvestEncyptKey, and
        /// the LINE notification takes lineBearer.
        /// </summary>
        public StubHttpServices(int port, string _encyptKey, string _winvestEncyptKey, string _lineBearer, string schemaSql)
        {
            encyptKey = _encyptKey;
            winvestEncyptKey = _winvestEncyptKey;
            lineBearer = _lineBearer;
            db.Open();
            using (SqliteCommand command = db.CreateCommand())
            {
                command.CommandText = schemaSql;
                command.ExecuteNonQuery();
            }
            Url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                (int status, string answer) = Handle(context.Request.Url!.AbsolutePath, body, context.Request.Headers["Authorization"]);
                byte[] data = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(data);
                context.Response.Close();
            }
        }

        private (int, string) Handle(string path, string body, string? authorization)
        {
            switch (path)
            {
                case "/Api/GetSqlData":
                case "/Api/ExecuteSql":
                    return (200, Gateway(path, JObject.Parse(body)));
                case "/Api/LogSysStackTrace":
                case "/Api/NotifyOstOperation":
                    JObject model = JObject.Parse(body);
                    string tokenError = WebApiUtil.ValidToken((string?)model["Token"], winvestEncyptKey);
                    if (tokenError == "")
                    {
                        Keep(path, (string?)model["StackTrace"]);
                    }
                    return (200, new JObject { ["errMsg"] = tokenError }.ToString());
                case "/api/notify":
                    if (authorization != "Bearer " + lineBearer)
                    {
                        return (401, "{\"status\":401,\"message\":\"Invalid access token\"}");
                    }
                    // A missing message is still kept and answered 200 here, unlike LINE Notify,
                    // which answers 400.
                    Keep(path, HttpUtility.ParseQueryString(body)["message"]);
                    return (200, "{\"status\":200,\"message\":\"ok\"}");
                default:
                    return (404, "");
            }
        }

        /// <summary>
        /// Runs sql with sParam's values as its parameters and answers a fresh token with the rows
        /// as JSON (resultMsg) or the count (cnt), else errMsg.
        /// </summary>
        private string Gateway(string path, JObject request)
        {
            string sql = (string?)request["sql"] ?? "";
            Console.WriteLine($"{path}: {sql}");
            var answer = new JObject();
            string tokenError = WebApiUtil.ValidToken((string?)request["Token"], encyptKey);
            if (tokenError != "")
            {
                answer["errMsg"] = tokenError;
                return answer.ToString();
            }
            try
            {
                lock (db)
                {
                    using SqliteCommand command = db.CreateCommand();
                    command.CommandText = sql;
                    if (JsonConvert.DeserializeObject((string?)request["sParam"] ?? "null") is JObject param)
                    {
                        foreach (JProperty property in param.Properties())
                        {
                            command.Parameters.AddWithValue("@" + property.Name, ((JValue)property.Value).Value ?? DBNull.Value);
                        }
                    }
                    if (path == "/Api/GetSqlData")
                    {
                        var rows = new JArray();
                        using SqliteDataReader reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            var row = new JObject();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                row[reader.GetName(i)] = new JValue(reader.IsDBNull(i) ? null : reader.GetValue(i));
                            }
                            rows.Add(row);
                        }
                        answer["resultMsg"] = rows.ToString(Formatting.None);
                    }
                    else
                    {
                        answer["cnt"] = command.ExecuteNonQuery();
                    }
                }
                answer["Token"] = SecurityUtil.Encode3DES(DateUtil.GetNowDateTime(), encyptKey);
            }
            catch (SqliteException ex)
            {
                answer["errMsg"] = ex.Message;
            }
            return answer.ToString();
        }

        private void Keep(string path, string? message)
        {
            Received.Enqueue($"{path}: {message}");
            Console.WriteLine($"{path}: {message}");
        }

        public void Stop()
        {
            listener.Stop();
        }
    }
}
