/*
 * Groups a required PhraseKey and PhraseValue under a PhraseType, with optional PhraseSort and
 * IsUse integers.
 */
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.Table;

public class Setting01Entity : EntityBase
{
    public string PhraseType { get; set; } = null!;

    public string PhraseKey { get; set; } = null!;

    public string PhraseValue { get; set; } = null!;

    public int? PhraseSort { get; set; }

    public int? IsUse { get; set; }
}
