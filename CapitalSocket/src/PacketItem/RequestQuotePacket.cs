/*
 * Asks for quote, tick and best-five feeds for a list of symbols, each chosen by its own flag; the
 * list starts empty, and the constructor stamps SocketId.
 */
using HungwinLibrary.Base;
using System.Collections.Generic;

    namespace CapitalSocket.PacketItem
    {
        public class RequestQuotePacket : PacketBase
        {
            public RequestQuotePacket(string id)
            {
                this.SocketId = id;
            }
            public List<string> Symbol { get; set; } = new List<string>();
            public bool NeedQuote { get; set; }
            public bool NeedTick { get; set; }
            public bool NeedBest5 { get; set; }
        }
    }
