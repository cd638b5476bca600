/*
 * Declares no members, so it carries exactly Aut11Entity's properties.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Aut11Join : Aut11Entity
{
}
