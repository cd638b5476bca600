namespace CapitalSocket.Models
{
    /// <summary>
    /// 訊息請求來源
    /// </summary>
    public enum RequestSource
    {
        /// <summary>
        /// 報價
        /// <para>報價訊息</para>
        /// </summary>
        Quote = 0,

        /// <summary>
        /// 成交
        /// <para>成交訊息</para>
        /// </summary>
        Tick = 1,

        /// <summary>
        /// 五檔
        /// <para>五檔訊息</para>
        /// </summary>
        Best5 = 2
    }

    /// <summary>
    /// 開低平倉
    /// </summary>
    public enum EntrustNewCloseEnum
    {
        /// <summary>
        /// 開倉
        /// </summary>
        New = 0,

        /// <summary>
        /// 平倉
        /// </summary>
        Close = 1,

        /// <summary>
        /// 自動
        /// <para>非100%確認會造成開倉。使用時須客戶自行負責</para>
        /// </summary>
        Auto = 2

    }

    /// <summary>
    /// 內外盤
    /// </summary>
    public enum InOutPlateEnum
    {
        /// <summary>
        /// 內盤
        /// </summary>
        In = 0,
 
        /// <summary>
        /// 外盤
        /// </summary>
        Out = 1,

     }

    /// <summary>
    /// 買賣別
    /// </summary>
    public enum TradeBuySellEnum
    {
        /// <summary>
        /// 買
        /// </summary>
        Buy = 0,

        /// <summary>
        /// 賣
        /// </summary>
        Sell = 1

    }

    /// <summary>
    /// 委託條件，預約單使用
    /// <para>itemTradeType 使用</para>
    /// </summary>
    public enum EntrustTypeEnum
    {
        /// <summary>
        /// ROD
        /// </summary>
        ROD = 0,

        /// <summary>
        /// IOC
        /// </summary>
        IOC = 1,

    }
}
