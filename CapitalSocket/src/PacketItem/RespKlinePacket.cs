/*
 * Carries the one-minute bars that answer a kline request for one symbol and day.
 * QuotePacketConverter rebuilds it from text tagged "RespKlinePacket".
 */
using System;
using System.Collections.Generic;
using CapitalSocket.Models;
using HungwinLibrary.Base;

namespace CapitalSocket.PacketItem
{
    /// <summary>
    /// Answers ReqKlinePacket. KlinePeriod defaults to 1 minute, matching RequestKline.
    /// </summary>
    public class RespKlinePacket : PacketBase
    {
        public string AssetType { get; set; } = "";
        public string SymbolCode { get; set; } = "";
        public int KlinePeriod { get; set; } = 1;
        public DateTime Date { get; set; }
        /// <summary>
        /// Starts empty rather than null, so code can loop over the bars directly.
        /// </summary>
        public List<KlineModel> listKline { get; set; } = new();
    }
}
