/*
 * Declares no members, so it carries exactly Option12Entity's properties.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Option12Join : Option12Entity
{ 

}
