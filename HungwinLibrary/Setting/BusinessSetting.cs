using HungwinLibrary.DB;
using HungwinLibrary.Form;
using HungwinLibrary.Util;

namespace HungwinLibrary.Setting
{
    /// <summary>
    /// What every business class is built from: the log, the cache, the selected DB manager and
    /// the names of the shared tables.
    /// </summary>
    public class BusinessSetting
    {
        public LogUtil? logUtil;
        public AppCache? appCache;
        public DBManager? dbManager;
        public string SequenceTableName = "";
        public List<string>? SequenceColumns;
        public string ColumnDefineTableName = "";
    }
}
