/*
 * Declares no members, so it carries exactly Setting04Entity's properties.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Setting04Join : Setting04Entity
{ 

}
