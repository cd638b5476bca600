/*
 * Adds role text, a role string array and a role name.
 */
namespace OptionSmartTrade.Shared.Model.Table;

public class Aut01Join : Aut01Entity
{
    public string? UserRoles { get; set; }

    public string[]? aryUserRoles { get; set; }
    public string UserRolesName { get; set; }
}
