namespace HungwinLibrary.Model
{
    /// <summary>
    /// What ProjectBase.OnException and the socket clients report about an error.
    /// </summary>
    public class ExceptionModel
    {
        public string? Action { get; set; }
        public string? Message { get; set; }
        public Exception? Ex { get; set; }
        public string? SysVer { get; set; }
        public string? UserId { get; set; }
        public string? Param { get; set; }
    }

    public class HolidayModel
    {
        public DateTime CalendarDate { get; set; }
        public int CalendarDuration { get; set; }
    }

    public enum ExecEnvEnum
    {
        Prod,
        Test,
        Local
    }

    /// <summary>
    /// 委託商品類別
    /// </summary>
    public enum TradeCommTypeEnum
    {
        Future,
        Option
    }
}
