using System.Dynamic;
using System.Reflection;
using System.Text;
using HungwinLibrary.DB;
using HungwinLibrary.Setting;
using HungwinLibrary.Util;

namespace HungwinLibrary.Base
{
    /// <summary>
    /// Base of every socket packet; SocketId names the connection the packet belongs to.
    /// </summary>
    public class PacketBase
    {
        public string? SocketId { get; set; }
    }

    /// <summary>
    /// Base of the web API models: a time token, an error message and a JSON result.
    /// </summary>
    public class ApiModelBase
    {
        public string? Token { get; set; }
        public string? errMsg { get; set; }
        public string? resultMsg { get; set; }
    }

    public class SysStackTrace : ApiModelBase
    {
        public string? SysCode { get; set; }
        public string? StackTrace { get; set; }
    }

    /// <summary>
    /// Base of the table rows.
    /// </summary>
    public class EntityBase
    {
    }

    /// <summary>
    /// Base of the business classes. The public properties a subclass declares are its columns:
    /// GenUpdate and GenWhere skip the ones left null, and ResetColumn sets them all back to null.
    /// </summary>
    public class BusinessBase
    {
        public LogUtil logUtil;
        public DBManager dbManager;

        public BusinessBase(BusinessSetting setting)
        {
            logUtil = setting.logUtil!;
            dbManager = setting.dbManager!;
        }

        /// <summary>
        /// Appends "column = @column" to the SET list and the value to p, only when value is not
        /// null.
        /// </summary>
        public void GenUpdate(StringBuilder sb, ExpandoObject p, string column, object? value)
        {
            if (value == null)
            {
                return;
            }
            if (sb.Length > 0)
            {
                sb.Append(",");
            }
            sb.Append($"{column} = @{column}");
            ((IDictionary<string, object?>)p)[column] = value;
        }

        /// <summary>
        /// Appends " AND column op @column" and the value to p, only when value is not null.
        /// </summary>
        public void GenWhere(StringBuilder sb, ExpandoObject p, string column, string op, object? value)
        {
            if (value == null)
            {
                return;
            }
            sb.Append($" AND {column} {op} @{column}");
            ((IDictionary<string, object?>)p)[column] = value;
        }

        public void ResetColumn()
        {
            foreach (PropertyInfo prop in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (prop.CanWrite)
                {
                    prop.SetValue(this, null);
                }
            }
        }
    }
}
