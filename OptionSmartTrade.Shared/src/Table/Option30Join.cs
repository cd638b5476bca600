/*
 * Adds InOutQtySumDiffText, a non-nullable string that is null until set.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Option30Join : Option30Entity
{
    public string InOutQtySumDiffText { get; set; } = null!;
}
