/*
 * Adds OrderStatusName, UserLoginId and UserName strings to the order row.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Order01Join : Order01Entity
{
    public string OrderStatusName { get; set; }
    public string UserLoginId { get; set; }
    public string UserName { get; set; }
}
