/*
 * Declares no members, so it carries exactly Aut21Entity's properties.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Aut21Join : Aut21Entity
{
}
