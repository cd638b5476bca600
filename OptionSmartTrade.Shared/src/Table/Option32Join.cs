/*
 * Declares no members, so it carries exactly Option32Entity's properties.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Option32Join : Option32Entity
{
}
