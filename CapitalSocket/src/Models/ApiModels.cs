using HungwinLibrary.Base;
using HungwinLibrary.Model;

namespace CapitalSocket.Models
{
    /// <summary>
    /// Container only; the nested request and response types are the real models.
    /// </summary>
    public class ApiModels
    {
        /// <summary>
        /// Login reply; the string defaults keep these values non-null when a field is absent from
        /// the reply.
        /// </summary>
        public class LoginDmiResp : ApiModelBase
        {
            public string UserId { get; set; } = "";
            public string UserName { get; set; } = "";
            public string FutureDMIWinVer { get; set; } = "";
            public string PfcfOrderApiVer { get; set; } = "";
        }

        public class LoginVersionResp : ApiModelBase
        {
            public string Version { get; set; }
        }



        /// <summary>
        /// Request for a moving average of a symbol over a given candle period and averaging
        /// length.
        /// </summary>
        public class GetSymbolAvgReq : ApiModelBase
        {
            public string Exchange { get; set; }
            public string AssetType { get; set; }
            public string Symbol { get; set; }
            public int KlinePeriod { get; set; }
            public int Avg { get; set; }
        }

        public class GetSymbolAvgResp : ApiModelBase
        {
            /// <summary>
            /// The average comes back as text, so callers must parse it before using it as a
            /// number.
            /// </summary>
            public string MA { get; set; }
        }

        /// <summary>
        /// Empty-string defaults mean an unset filter is sent as "" rather than null.
        /// </summary>
        public class GetUserTradeReq : ApiModelBase
        {
            public string UserId { get; set; } = "";
            public string FutureAcct { get; set; } = "";
            public string SymbolLastTradeDay { get; set; } = "";
        }

        public class GetUserTradeResp : ApiModelBase
        {
            /// <summary>
            /// Has no initializer, so it stays null unless the response fills it.
            /// </summary>
            public List<TradeModel> TradeList { get; set; }
        }

        /// <summary> 選擇權交易下單模型 </summary>
        public class TradeModel : ApiModelBase
        {
            public string UserId { get; set; } = "";

            public string FutureAcct { get; set; } = "";

            /// <summary> 委託單號 </summary>
            public string TradeId { get; set; } = "";
            /// <summary> 掛單到期日 </summary>
            public DateTime SymbolLastTradeDay { get; set; }
            /// <summary> 委託類別 </summary>
            public TradeCommTypeEnum CommType { get; set; }
            /// <summary> 委託時間 </summary>
            public DateTime EntrustTime { get; set; }
            /// <summary> 交易商品 </summary>
            public string SymbolCode { get; set; } = "";
            /// <summary> 委託商品2 </summary>
            public string SymbolCode2 { get; set; }
            /// <summary> 買賣 B/S </summary>
            public string BuySell { get; set; } = "";
            /// <summary>
            /// Display text kept alongside the B/S code; it is not derived from BuySell here.
            /// </summary>
            public string BuySellName { get; set; } = "";
            /// <summary> 買賣2 </summary>
            public string BuySell2 { get; set; }
            /// <summary> 座數 </summary>
            public int Qty { get; set; }
            /// <summary> 委託類別 </summary>
            public string EntrustType { get; set; } = "";
            /// <summary> 委託新平倉 </summary>
            public string EntrustNewClose { get; set; } = "";
            /// <summary> 履約價 </summary>
            public int? StrikePrice { get; set; }
            /// <summary> 履約價2 </summary>
            public int? StrikePrice2 { get; set; }
            /// <summary> 指定價 </summary>
            public double TriggerPrice { get; set; }
            /// <summary> 委託價 </summary>
            public double EntrustPrice { get; set; }
            /// <summary> CAPITAL委託時回傳的Futureordno </summary>
            public string EntrustNo { get; set; }
            /// <summary> 狀態 </summary>
            public string TradeStatus { get; set; }
            /// <summary> 成交平均價 </summary>
            public double? TradePrice { get; set; }
            /// <summary> 成交時間 </summary>
            public DateTime? TradeTime { get; set; }
            /// <summary> 委託訊息 </summary>
            public string TradeMsg { get; set; }
            /// <summary> 當刻報價 </summary>
            public double? NowPrice { get; set; }
            /// <summary> 目前損益(差價) </summary>
            public double? ProfitPoint1 { get; set; }
            /// <summary> 未平倉損益(差價) </summary>
            public double? ProfitPoint { get; set; }
            /// <summary> 未平倉投報率 </summary>
            public double? ProfitPercent { get; set; }
            /// <summary> 停損價 </summary>
            public double? StopPrice { get; set; }
            /// <summary> 停損達時間 </summary>
            public DateTime? StopTime { get; set; }
            /// <summary> 是否為停損(利)單 </summary>
            public bool IsStopOrder { get; set; }
            /// <summary> 停損動作 </summary>
            public string ActionName { get; set; }
            /// <summary> 母單號，如為停損單會記錄出發交易的委託單號(TradeId) </summary>
            public string oriTradeId { get; set; }
            /// <summary> 委託單帳號 </summary>
            public string ElectNo { get; set; }
            /// <summary> 電子單號 </summary>
            public string WebId { get; set; }
            /// <summary> 距離 </summary>
            public int? Distance { get; set; }

            /// <summary>
            /// Starts at zero, so it only holds a real peak once something updates it.
            /// </summary>
            public double MaxProfit { get; set; } = 0;

            /// <summary>
            /// Starts false on every new instance.
            /// </summary>
            public bool IsSendReplyCheck { get; set; } = false;
        }

        public class ClientLogReq : ApiModelBase
        {
            public string UserId { get; set; } = "";

            public string LogContent { get; set; } = "";
        }

        public class GetExchangeHolidayResp : ApiModelBase
        {
            /// <summary>
            /// Has no initializer, so it stays null unless filled.
            /// </summary>
            public List<HolidayModel> listHoliday { get; set; }
        }
    }
}
