/*
 * Order row tying a string OrderId to a numeric UserId and a FutureAcct string, with UseStartTime
 * and UseEndTime, an amount and a status code.
 */
using System;
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.Table;

public class Order01Entity : EntityBase
{
    public string OrderId { get; set; } = null!;

    public int UserId { get; set; }

    public string FutureAcct { get; set; } = null!;

    public DateTime UseStartTime { get; set; }

    public DateTime UseEndTime { get; set; }

    public int OrderAmt { get; set; }

    public int OrderStatus { get; set; }
}
