/*
 * Declares no members, so it carries exactly Option31Entity's properties.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Option31Join : Option31Entity
{
}
