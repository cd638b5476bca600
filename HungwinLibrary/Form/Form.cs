using System.Collections.Concurrent;
using HungwinLibrary.Util;

namespace HungwinLibrary.Form
{
    /// <summary>
    /// Holds the rows of the column-definition table once they are loaded.
    /// </summary>
    public class ColumnDefine
    {
        public static List<ColumnDefineEntity> list = new List<ColumnDefineEntity>();
    }

    /// <summary>
    /// One row of the column-definition table: the title shown for a column of a table.
    /// </summary>
    public class ColumnDefineEntity
    {
        public string TableName { get; set; } = "";
        public string ColumnName { get; set; } = "";
        public string ColumnTitle { get; set; } = "";
    }

    /// <summary>
    /// One store for the whole process; every key is prefixed with IdNameStart.
    /// </summary>
    public class AppCache
    {
        private static readonly ConcurrentDictionary<string, object> store = new ConcurrentDictionary<string, object>();
        public LogUtil logUtil;
        public string IdNameStart = "";

        public AppCache(LogUtil _logUtil)
        {
            logUtil = _logUtil;
        }

        public bool IsSet(string idName)
        {
            return store.ContainsKey(IdNameStart + idName);
        }

        public object? Get(string idName)
        {
            store.TryGetValue(IdNameStart + idName, out object? value);
            return value;
        }

        public void Set(string idName, object value)
        {
            store[IdNameStart + idName] = value;
        }
    }

    public static class SysMessage
    {
        public const string QueryParameterError = "查詢參數錯誤";
    }
}
