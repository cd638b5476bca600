/*
 * Pairs a numeric UserId with one numeric UserRole per row.
 */
using HungwinLibrary.Base;

namespace OptionSmartTrade.Shared.Model.Table;

public class Aut11Entity : EntityBase
{
    public int UserId { get; set; }

    public int UserRole { get; set; }
}
