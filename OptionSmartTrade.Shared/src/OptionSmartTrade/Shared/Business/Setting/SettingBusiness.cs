/*
 * Reads Setting04 rows through the inherited database helper, with a filter built from
 * CalendarType and the results sorted by CalendarDate. The column values are cleared once the
 * query has run, so each call depends only on the values set just before it.
 */
using HungwinLibrary.Base;
using HungwinLibrary.Setting;
using System.Dynamic;
using System.Text;

namespace OptionSmartTrade.Shared.Business.Setting
{
    public class SettingBusiness : BusinessBase
    {
        public string? CalendarType { get; set; }

        public SettingBusiness(BusinessSetting setting) : base(setting)
        {
        }

        /// <summary>
        /// 查詢Setting04
        /// The rows matching the columns that are set, by date; the columns are cleared after.
        /// </summary>
        public List<T> SelectSetting04<T>()
        {
            logUtil.AppendMethod(logUtil.GetCurrentClassNameMethodName());
            var where = new StringBuilder();
            var p = new ExpandoObject();
            GenWhere(where, p, "CalendarType", "=", CalendarType);
            int total = 0;
            // The constant condition 1=1 keeps the statement valid when the where builder stays
            // empty, since the SQL text is a plain concatenation.
            var result = dbManager.GetDataEntity<T>("SELECT * FROM Setting04 WHERE 1=1" + where + " ORDER BY CalendarDate", p, 0, 0, ref total);
            ResetColumn();
            return result;
        }
    }
}
