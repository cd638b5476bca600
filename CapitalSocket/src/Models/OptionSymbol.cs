namespace CapitalSocket.Models
{
    /// <summary>
    /// One strike row linking the call and put symbols for a product and expiry.
    /// </summary>
    public class OptionSymbol
    {
        public int StrikePrice { get; set; }
        public string Product { get; set; } = "";
        /// <summary> CALL的商品 </summary>
        public string? CallSymbol { get; set; } = "";
        /// <summary> PUT的商品 </summary>
        public string? PutSymbol { get; set; } = "";
        /// <summary> 到期日 </summary>
        public string? LastTradeDay { get; set; } = "";
    }
}
