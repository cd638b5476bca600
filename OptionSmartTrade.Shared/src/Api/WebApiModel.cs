/*
 * Groups web API request and response shapes as nested ApiModelBase classes. The login pair
 * returns a user id, an end time and a holiday list. The SQL pair sends statement text with a
 * single parameter string, and the execute call answers with a count.
 */
using HungwinLibrary.Base;
using HungwinLibrary.Model;
using System;
using System.Collections.Generic;

namespace OptionSmartTrade.Shared.Model.Api;

public class WebApiModel
{
    public class ApiLoginIn : ApiModelBase
    {
        public string UserLoginId { get; set; }
        public string FutureAcct { get; set; }
    }

    public class ApiLoginOut : ApiModelBase
    {
        public string UserId { get; set; }
        public DateTime UseEndTime { get; set; }
        public List<HolidayModel> listHoliday { get; set; }

    }

    public class GetSqlDataIn : ApiModelBase
    {
        public string sql { get; set; }
        public string sParam { get; set; }
    }

    public class ExecuteSqlIn : ApiModelBase
    {
        public string sql { get; set; }
        public string sParam { get; set; }
    }

    public class ExecuteSqlOut : ApiModelBase
    {
        public int cnt { get; set; }
    }
}
