/*
 * Message row with optional UserName, UserEmail, UserTel and UserMessage, an integer MessageType,
 * a CreateTime and an optional SourceIp.
 */
using System;
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.Table;

public class Service10Entity : EntityBase
{
    public string? UserName { get; set; }

    public string? UserEmail { get; set; }

    public string? UserTel { get; set; }

    public int MessageType { get; set; }

    public string? UserMessage { get; set; }

    public DateTime CreateTime { get; set; }

    public string? SourceIp { get; set; }
}
