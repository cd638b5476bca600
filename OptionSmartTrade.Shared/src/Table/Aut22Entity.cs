/*
 * Menu row linked to a title through MenuTitleId, with a required name, an optional URL and an
 * integer IsUse value.
 */
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.Table;

public class Aut22Entity : EntityBase
{
    public int MenuTitleId { get; set; }

    public int MenuId { get; set; }

    public string MenuName { get; set; } = null!;

    public string? MenuUrl { get; set; }

    public int IsUse { get; set; }
}
