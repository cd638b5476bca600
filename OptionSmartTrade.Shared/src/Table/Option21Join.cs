/*
 * Adds a week label, nullable ChangeRatio values, ChangeRatioHtml text and its own TimeValue.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Option21Join : Option21Entity 
{
    public string RecordDatetimeWeek { get; set; } = null!;

    public double? ChangeRatio { get; set; }
    public double? ChangeRatioNext { get; set; }
    public string? ChangeRatioHtml { get; set; }

    public int TimeValue { get; set; }

}
