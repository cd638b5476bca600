/*
 * Row with numeric UserId, login id, UserLoginPwdSha256 text, name and LoginErrorTimes count;
 * UserLoginId stays null until assigned.
 */
using HungwinLibrary.Base;
using OptionSmartTrade.Shared.Model.Table;

namespace OptionSmartTrade.Shared.Model.Table;

public class Aut01Entity : EntityBase
{
    public int UserId { get; set; }

    public string UserLoginId { get; set; } = null!;

    public string? UserLoginPwdSha256 { get; set; }

    public string? UserName { get; set; }

    public int LoginErrorTimes { get; set; }

}
