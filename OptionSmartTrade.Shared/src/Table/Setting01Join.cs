/*
 * Declares no members, so it carries exactly Setting01Entity's properties.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Setting01Join : Setting01Entity
{
}
