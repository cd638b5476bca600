/*
 * Declares no members, so it carries exactly Aut22Entity's properties.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Aut22Join : Aut22Entity
{
}
