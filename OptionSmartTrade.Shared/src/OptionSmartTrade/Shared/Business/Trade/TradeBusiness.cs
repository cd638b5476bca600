/*
 * Writes this business object's current field values to the Trade10 table in a single update.
 * UpdateTrade10 adds each settable column to one builder through GenUpdate and each match
 * condition to another through GenWhere. Both use one dynamic parameter object, and the two texts
 * and that object go to dbManager.Update. ResetColumn is called before the result is returned.
 */
using HungwinLibrary.Base;
using HungwinLibrary.DB;
using Dapper;
using System.Text;

namespace OptionSmartTrade.Shared.Business.Trade
{
    public partial class TradeBusiness:BusinessBase
    {
		/// <summary>
		/// 更新Trade10
		/// 只用於Update不可為null欄位
		/// </summary>
		public int UpdateTrade10()
		{			
			logUtil.AppendMethod(logUtil.GetCurrentClassNameMethodName());
			var where = new StringBuilder();
			var update = new StringBuilder();
			// One ExpandoObject carries the parameters for both the SET and WHERE parts, so this
			// same object must be passed to dbManager.Update.
			dynamic p = new System.Dynamic.ExpandoObject();
			
			GenUpdate(update,p,"OptionProduct", OptionProduct);
			GenUpdate(update,p,"CommType", CommType);
			GenUpdate(update,p,"EntrustTime", EntrustTime);
			GenUpdate(update,p,"SymbolCode", SymbolCode);
			GenUpdate(update,p,"SymbolCode2", SymbolCode2);
			GenUpdate(update,p,"BuySell", BuySell);
			GenUpdate(update,p,"BuySell2", BuySell2);
			GenUpdate(update,p,"BuySellName", BuySellName);
			GenUpdate(update,p,"StrikePrice", StrikePrice);
			GenUpdate(update,p,"StrikePrice2", StrikePrice2);
			GenUpdate(update,p,"Qty", Qty);
			GenUpdate(update,p,"TriggerPrice", TriggerPrice);
			GenUpdate(update,p,"EntrustPrice", EntrustPrice);
			GenUpdate(update,p,"EntrustType", EntrustType);
			GenUpdate(update,p,"EntrustNewClose", EntrustNewClose);
			GenUpdate(update,p,"EntrustNo", EntrustNo);
			GenUpdate(update,p,"TradeStatus", TradeStatus);
			GenUpdate(update,p,"TradePrice", TradePrice);
			GenUpdate(update,p,"TradeTime", TradeTime);
			GenUpdate(update,p,"TradeMsg", TradeMsg);
			GenUpdate(update,p,"IsTradeError", IsTradeError);
			GenUpdate(update,p,"StopPrice", StopPrice);
			GenUpdate(update,p,"StopTime", StopTime);
			GenUpdate(update,p,"ActionName", ActionName);
			// UpdateTime is compared with equality alongside the key fields rather than being set.
			GenWhere(where, p, "UpdateTime", "=", UpdateTime);
			GenWhere(where, p, "UserId", "=", UserId);
			GenWhere(where, p, "FutureAcct", "=", FutureAcct);
			GenWhere(where, p, "TradeId", "=", TradeId);
			GenWhere(where, p, "ContractDate", "=", ContractDate);

			var result = (int)dbManager.Update("Trade10", update.ToString(), where.ToString(), p);
			// ResetColumn runs only after the update result has been captured.
			ResetColumn();
			return result;
		}
	}
}
