/*
 * Declares no members, so it carries exactly Option20Entity's properties.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Option20Join : Option20Entity
{

}
