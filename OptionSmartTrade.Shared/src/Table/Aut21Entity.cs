/*
 * Menu title row with a numeric id, a required name that is null until set, and optional icon
 * text.
 */
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.Table;

public class Aut21Entity : EntityBase
{
    public int MenuTitleId { get; set; }

    public string MenuTitleName { get; set; } = null!;

    public string? MenuTitleIcon { get; set; }
}
