/*
 * Turns one frame body into a packet object. The UTF-8 text is split into a class name before the
 * first '|' and a JSON body after it, and the name picks the type that Json.NET deserializes into;
 * for example "UpdateEquityPacket|{...}" yields an UpdateEquityPacket. Any failure inside the
 * switch, including an unknown name, comes back as one Exception whose message starts with
 * "Convert Error:".
 */
using CapitalSocket.Models.QuoteModel;
using HungwinLibrary.Base;
using Newtonsoft.Json;
using OptionSmartTrade.Shared.Model.PacketItem;
using System.Text;

namespace OptionSmartTrade.Shared.Socket
{
    public static class OtsPacketConverter
    {
        /// <summary>
        /// Takes only the body of a frame, after the reader has stripped the 8-byte length header,
        /// and decodes it as UTF-8.
        /// </summary>
        public static PacketBase ToPacket(byte[] bytes)
        {
            string packetText = Encoding.UTF8.GetString(bytes);

            // The body is split at the first '|' only, so a '|' inside the json stays in it; a
            // body with no '|' throws IndexOutOfRange before the try block is reached.
            string packetClassName = packetText.Split('|')[0];
            string packetBody = packetText.Split('|', 2)[1];
            try
            {
                // Names are matched case-sensitively against class names taken with nameof, so
                // renaming a packet class changes the name expected on the wire.
                switch (packetClassName)
                {
                    case nameof(OstClientInfoPacket):
                        // Json.NET returns null for a body of "null", and ProcessReceive ignores
                        // such items.
                        return JsonConvert.DeserializeObject<OstClientInfoPacket>(packetBody);
                    case nameof(ReqOstTradeSettingPacket):
                        return JsonConvert.DeserializeObject<ReqOstTradeSettingPacket>(packetBody);
                    case nameof(RespOstTradeSettingPacket):
                        return JsonConvert.DeserializeObject<RespOstTradeSettingPacket>(packetBody);
                    case nameof(ReqOstTradeRecordPacket):
                        return JsonConvert.DeserializeObject<ReqOstTradeRecordPacket>(packetBody);
                    case nameof(RespOstTradeRecordPacket):
                        return JsonConvert.DeserializeObject<RespOstTradeRecordPacket>(packetBody);
                    case nameof(ReqOstTradeStatusPacket):
                        return JsonConvert.DeserializeObject<ReqOstTradeStatusPacket>(packetBody);
                    case nameof(RespOstTradeStatusPacket):
                        return JsonConvert.DeserializeObject<RespOstTradeStatusPacket>(packetBody);
                    case nameof(ReqHubClientDisconnectPacket):
                        return JsonConvert.DeserializeObject<ReqHubClientDisconnectPacket>(packetBody);
                    case nameof(ReqOptionOpenInterestPacket):
                        return JsonConvert.DeserializeObject<ReqOptionOpenInterestPacket>(packetBody);
                    case nameof(RespOptionOpenInterestPacket):
                        return JsonConvert.DeserializeObject<RespOptionOpenInterestPacket>(packetBody);
                    case nameof(UploadTradeRecordPacket):
                        return JsonConvert.DeserializeObject<UploadTradeRecordPacket>(packetBody);
                    case nameof(NotifyClientUpdateTradeSettingPacket):
                        return JsonConvert.DeserializeObject<NotifyClientUpdateTradeSettingPacket>(packetBody);
                    case nameof(ClientLogPacket):
                        return JsonConvert.DeserializeObject<ClientLogPacket>(packetBody);
                    case nameof(NotifyClientHasHubOnlinePacket):
                        return JsonConvert.DeserializeObject<NotifyClientHasHubOnlinePacket>(packetBody);
                    case nameof(ShowTradeRecordPacket):
                        return JsonConvert.DeserializeObject<ShowTradeRecordPacket>(packetBody);
                    case nameof(UpdateEquityPacket):
                        return JsonConvert.DeserializeObject<UpdateEquityPacket>(packetBody);
                    case nameof(ReqSyncOpenPositionPacket):
                        return JsonConvert.DeserializeObject<ReqSyncOpenPositionPacket>(packetBody);
                    case nameof(ReqCheckUserLoginPacket):
                        return JsonConvert.DeserializeObject<ReqCheckUserLoginPacket>(packetBody);
                    case nameof(OstActionMessagePacket):
                        return JsonConvert.DeserializeObject<OstActionMessagePacket>(packetBody);
                    case nameof(OptionSmartQuoteModel):
                        return JsonConvert.DeserializeObject<OptionSmartQuoteModel>(packetBody);
                    case nameof(OptionSymbolPrice):
                        return JsonConvert.DeserializeObject<OptionSymbolPrice>(packetBody);
                    default:
                        // Thrown inside the try, so the catch rewraps it and the final message
                        // carries the type name twice.
                        throw new Exception("Not Support Type, \ntype:" + packetClassName);
                }
            }
            catch (Exception ex)
            {

                // Only the class name goes into the message, since a frame such as a login check
                // carries a password; the original exception is not kept as the inner exception.
                throw new Exception("Convert Error: " + ex.Message + "\ntype:" + packetClassName);
            }
        }
    }
}
