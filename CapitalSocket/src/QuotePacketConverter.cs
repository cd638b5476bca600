/*
 * Turns a received UTF-8 byte buffer into one of the packet classes. The type tag is the text
 * before the first '|', and the rest is parsed as JSON with Json.NET. A switch maps each supported
 * tag to its class. Any other tag, or JSON that cannot be parsed, ends in an exception whose
 * message carries the tag. The result is returned as PacketBase, so its runtime type tells what it
 * holds.
 */
using System;
using System.Text;
using HungwinLibrary.Base;
using CapitalSocket.PacketItem;
using Newtonsoft.Json;

namespace CapitalSocket
{
    /// <summary>
    /// Keeps no state between calls, so each buffer is converted on its own.
    /// </summary>
    public static class QuotePacketConverter
    {
        /// <summary>
        /// Expects "Type|json". A message with no '|' throws IndexOutOfRangeException before the
        /// try block. Only the first '|' splits, so one inside the json stays in the body.
        /// </summary>
        public static PacketBase ToPacket(byte[] bytes)
        {
            // The whole buffer is decoded, so it must hold one complete message.
            var message = Encoding.UTF8.GetString(bytes);
            // For example, "MarginPacket|{"Equity":5}" gives the tag MarginPacket.
            var type = message.Split('|')[0];
            // For the same example, the body is {"Equity":5}.
            var body = message.Split('|', 2)[1];

            try
            {
                // Tags are matched case-sensitively against exact class names, so "quotepacket"
                // falls through to default.
                switch (type)
                {
                    case "QuoteClientInfo":
                        // A body that is the JSON literal null makes these cases return null
                        // instead of throwing.
                        return JsonConvert.DeserializeObject<QuoteClientInfo>(body);
                    case "RequestQuotePacket":
                        return JsonConvert.DeserializeObject<RequestQuotePacket>(body);
                    case "QuotePacket":
                        return JsonConvert.DeserializeObject<QuotePacket>(body);
                    case "ReqOptionSymbolPacket":
                        return JsonConvert.DeserializeObject<ReqOptionSymbolPacket>(body);
                    case "TickPacket":
                        return JsonConvert.DeserializeObject<TickPacket>(body);
                    case "RespOptionSymbolPacket":
                        return JsonConvert.DeserializeObject<RespOptionSymbolPacket>(body);
                    case "Best5Packet":
                        return JsonConvert.DeserializeObject<Best5Packet>(body);
                    case "ActionMessagePacket":
                        return JsonConvert.DeserializeObject<ActionMessagePacket>(body);
                    case "TradePacket":
                        return JsonConvert.DeserializeObject<TradePacket>(body);
                    case "MarginPacket":
                        return JsonConvert.DeserializeObject<MarginPacket>(body);
                    case "ReqKlinePacket":
                        return JsonConvert.DeserializeObject<ReqKlinePacket>(body);
                    case "RespKlinePacket":
                        return JsonConvert.DeserializeObject<RespKlinePacket>(body);
                    default:
                        // This is thrown inside the try, so the catch wraps it again. For tag X
                        // the final message ends with "\ntype:X" twice.
                        throw new Exception("Not Support Type, \ntype:" + type);
                }
            }
            catch (Exception e)
            {
                // Wraps every failure, including unknown types, and keeps the type in the message
                // for the log.
                throw new Exception("Convert Error: " + e.Message + "\ntype:" + type);
            }
        }
    }
}
