using CapitalSocket.Models.QuoteModel;
using HungwinLibrary.Base;
using Newtonsoft.Json;
using OptionSmartTrade.Shared.Model.PacketItem;
using System.Text;

namespace OptionSmartTrade.Shared.Socket
{
    /// <summary>
    /// Turns a frame body of the form "ClassName|json" back into the matching packet object.
    /// </summary>
    public static class OtsPacketConverter
    {
        public static PacketBase ToPacket(byte[] bytes)
        {
            string packetJson = Encoding.UTF8.GetString(bytes);

            // The body is split at the first '|' only, so a '|' inside the json stays in it; a
            // body with no '|' throws IndexOutOfRange before the try block is reached.
            string packetClassName = packetJson.Split('|')[0];
            string packetBytes = packetJson.Split('|', 2)[1];
            try
            {
                // Every packet type the client may receive needs a case here, and its name must
                // match the sender's nameof exactly.
                switch (packetClassName)
                {
                    case nameof(OstClientInfoPacket):
                        return JsonConvert.DeserializeObject<OstClientInfoPacket>(packetBytes);
                    case nameof(ReqOstTradeSettingPacket):
                        return JsonConvert.DeserializeObject<ReqOstTradeSettingPacket>(packetBytes);
                    case nameof(RespOstTradeSettingPacket):
                        return JsonConvert.DeserializeObject<RespOstTradeSettingPacket>(packetBytes);
                    case nameof(ReqOstTradeRecordPacket):
                        return JsonConvert.DeserializeObject<ReqOstTradeRecordPacket>(packetBytes);
                    case nameof(RespOstTradeRecordPacket):
                        return JsonConvert.DeserializeObject<RespOstTradeRecordPacket>(packetBytes);
                    case nameof(ReqOstTradeStatusPacket):
                        return JsonConvert.DeserializeObject<ReqOstTradeStatusPacket>(packetBytes);
                    case nameof(RespOstTradeStatusPacket):
                        return JsonConvert.DeserializeObject<RespOstTradeStatusPacket>(packetBytes);
                    case nameof(ReqHubClientDisconnectPacket):
                        return JsonConvert.DeserializeObject<ReqHubClientDisconnectPacket>(packetBytes);
                    case nameof(ReqOptionOpenInterestPacket):
                        return JsonConvert.DeserializeObject<ReqOptionOpenInterestPacket>(packetBytes);
                    case nameof(RespOptionOpenInterestPacket):
                        return JsonConvert.DeserializeObject<RespOptionOpenInterestPacket>(packetBytes);
                    case nameof(UploadTradeRecordPacket):
                        return JsonConvert.DeserializeObject<UploadTradeRecordPacket>(packetBytes);
                    case nameof(NotifyClientUpdateTradeSettingPacket):
                        return JsonConvert.DeserializeObject<NotifyClientUpdateTradeSettingPacket>(packetBytes);
                    case nameof(ClientLogPacket):
                        return JsonConvert.DeserializeObject<ClientLogPacket>(packetBytes);
                    case nameof(NotifyClientHasHubOnlinePacket):
                        return JsonConvert.DeserializeObject<NotifyClientHasHubOnlinePacket>(packetBytes);
                    case nameof(ShowTradeRecordPacket):
                        return JsonConvert.DeserializeObject<ShowTradeRecordPacket>(packetBytes);
                    case nameof(UpdateEquityPacket):
                        return JsonConvert.DeserializeObject<UpdateEquityPacket>(packetBytes);
                    case nameof(ReqSyncOpenPositionPacket):
                        return JsonConvert.DeserializeObject<ReqSyncOpenPositionPacket>(packetBytes);
                    case nameof(ReqCheckUserLoginPacket):
                        return JsonConvert.DeserializeObject<ReqCheckUserLoginPacket>(packetBytes);
                    case nameof(OstActionMessagePacket):
                        return JsonConvert.DeserializeObject<OstActionMessagePacket>(packetBytes);
                    case nameof(OptionSmartQuoteModel):
                        return JsonConvert.DeserializeObject<OptionSmartQuoteModel>(packetBytes);
                    case nameof(OptionSymbolPrice):
                        return JsonConvert.DeserializeObject<OptionSymbolPrice>(packetBytes);
                    default:
                        // An unknown class name is caught below and thrown again as a convert
                        // error.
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
