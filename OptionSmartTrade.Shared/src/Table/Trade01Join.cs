/*
 * Declares no members, so it carries exactly Trade01Entity's properties.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Trade01Join : Trade01Entity
{
}
