/*
 * Declares no members, so it carries exactly Service10Entity's properties.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Service10Join : Service10Entity
{
}
