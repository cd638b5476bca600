/*
 * Calendar row with a date, required name and type strings, and an integer CalendarDuration.
 */
using System;
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.Table;

public class Setting04Entity : EntityBase
{
    public DateTime CalendarDate { get; set; }

    public string CalendarName { get; set; } = null!;

    public string CalendarType { get; set; } = null!;

    public int CalendarDuration { get; set; }

}
