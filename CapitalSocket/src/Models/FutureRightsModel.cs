namespace CapitalSocket.Models
{
    /// <summary> 期貨權益數/保證金資訊 </summary>
    public class FutureRightsModel
    {
        /// <summary> 權益數 </summary>
        public int Equity { get; set; }
        /// <summary> 可動用保證金 </summary>
        public int AbleAmt { get; set; }


    }
}
