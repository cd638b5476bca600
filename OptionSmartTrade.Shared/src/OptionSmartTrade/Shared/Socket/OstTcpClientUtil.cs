/*
 * Keeps one TCP link to a server and turns its length-prefixed frames into typed events. Connect
 * opens a new TcpClient, starts a background reader thread and sends clientInfo. The reader cuts
 * frames out of the byte stream, converts each with OtsPacketConverter.ToPacket and passes it to
 * ProcessReceive, which raises the event matching its exact type. isTcpListen and TCPClient are
 * shared between the caller and the reader. Connect, ListenTCP and Disconnect are Synchronized, so
 * they lock this instance, the same lock the reader takes before its final Disconnect. A dropped
 * link or a frame that fails to parse ends the reader, whose closing Disconnect raises
 * OnServerDisconnect.
 */
using CapitalSocket;
using CapitalSocket.Models.QuoteModel;
using HungwinLibrary.Base;
using HungwinLibrary.Model;
using HungwinLibrary.Network;
using HungwinLibrary.Util;
using OptionSmartTrade.Shared.Model.PacketItem;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace OptionSmartTrade.Shared.Socket
{
    public class OstTcpClientUtil
    {

        /// <summary>
        /// Starts as an unconnected placeholder; every Connect closes the current instance and
        /// replaces it, and the reader thread keeps its own reference to the one it serves.
        /// </summary>
        TcpClient TCPClient = new TcpClient();
        private IPEndPoint ServerEndpoint;
        /// <summary>
        /// Sent to the server right after connecting; when the server answers with its own
        /// OstClientInfoPacket, ProcessReceive replaces this object with that reply.
        /// </summary>
        public OstClientInfoPacket clientInfo;
        /// <summary>
        /// True from just before the reader starts until Disconnect; the reader loop runs only
        /// while it is set, ProcessReceive drops packets once it is cleared, and Connect does
        /// nothing while it is true.
        /// </summary>
        public bool isTcpListen;
        public string ID;

        public Thread ThreadTCPListen;
        /// <summary>
        /// Every event raised from ProcessReceive fires on the reader thread, and a handler that
        /// throws ends the reader loop and leads to a disconnect; OnServerConnect is raised when
        /// the server's OstClientInfoPacket arrives, not when the socket opens.
        /// </summary>
        public event EventHandler? OnServerConnect;
        public event EventHandler? OnServerDisconnect;
        public event EventHandler<RespOstTradeSettingPacket>? OnRespOstTradeSetting;
        public event EventHandler<RespOstTradeRecordPacket>? OnRespOstTradeRecord;
        public event EventHandler<RespOstTradeStatusPacket>? OnRespOstTradeStatusPacket;
        public event EventHandler<RespOptionOpenInterestPacket>? OnRespOptionOpenInterest;
        public event EventHandler<NotifyClientHasHubOnlinePacket>? OnNotifyClientHasHubOnline;
        public event EventHandler<ShowTradeRecordPacket>? OnShowTradeRecord;
        public event EventHandler<UpdateEquityPacket>? OnUpdateEquity;
        public event EventHandler<ReqSyncOpenPositionPacket>? OnSyncOpenPosition;
        public event EventHandler<OstActionMessagePacket>? OnActionMessage;
        public event EventHandler<ReqCheckUserLoginPacket>? OnReqCheckUserLogin;
        public event EventHandler<OptionSymbolPrice?>? OnOptionSymbolQuote;
        public event EventHandler<OptionSmartQuoteModel?>? OnOptionSmartQuote;
        public event EventHandler<ExceptionModel>? OnException;
        public OstTcpClientUtil()
        {
            // With no user id, the value from StrUtil.GenRandom(4) serves both as ID and as
            // UserId.
            ID = StrUtil.GenRandom(4);
            clientInfo = new OstClientInfoPacket(ID);
            clientInfo.UserId = ID;
        }
        public OstTcpClientUtil(string userId)
        {
            // ID is the user id, a dash and a StrUtil.GenRandom(4) suffix, while clientInfo.UserId
            // keeps the bare user id, so ID and UserId differ here.
            ID = userId + "-" + StrUtil.GenRandom(4);
            clientInfo = new OstClientInfoPacket(ID);
            clientInfo.UserId = userId;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool Connect(string serverIp, int serverPort)
        {
            try
            {
                // When a link is already being listened to, nothing is reopened and the call just
                // returns true.
                if (!isTcpListen)
                {
                    ///轉換 Server IP Address
                    if (!IPAddress.TryParse(serverIp, out var ipaddress))
                    {
                        // Not an IP literal, so the name is looked up and the first address
                        // returned is used; a failed lookup throws and lands in the catch below.
                        ipaddress = Dns.Resolve(serverIp).AddressList[0];
                    }

                    ServerEndpoint = new IPEndPoint(ipaddress, serverPort);
                    // A fresh TcpClient is needed each time, because a client that was
                    // disconnected cannot be connected again; the old one is closed first.
                    TCPClient.Close();
                    TCPClient = new TcpClient();
                    // Blocks until the link is up or throws; a throw leaves isTcpListen false and
                    // the catch returns false.
                    TCPClient.Client.Connect(ServerEndpoint);

                    // Turns on TCP keep-alive probes so a peer that vanished without closing can
                    // eventually make a Read fail.
                    TCPClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);

                    // Must be set before ListenTCP, which starts the thread only while the flag is
                    // true and whose loop would otherwise exit at once.
                    isTcpListen = true;
                    ListenTCP();
                    SendTCP(clientInfo);
                }
                // True here means a link is open, whether this call opened it or one was already
                // open before the call.
                return isTcpListen;
            }
            catch (Exception ex)
            {
                // Errors are reported through OnException on the calling thread rather than thrown
                // to the caller.
                if (OnException != null)
                    OnException(this, new ExceptionModel()
                    {
                        Action = "Tcp 連線",
                        Message = ex.Message,
                        Ex = ex
                    });
                return false;
            }
        }

        /// <summary>
        /// 創立一個Thread 監聽已連線上之TCP IP
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void ListenTCP()
        {
            // Each frame is an 8-byte ASCII decimal length followed by that many bytes of body;
            // for example "00000012" then 12 body bytes.
            // The thread reads only the client it was started for, never one a later Connect made.
            TcpClient client = TCPClient;
            ThreadTCPListen = new Thread(() =>
            {
                // Can hold a partial header, a partial body, or the tail of one frame followed by
                // the start of the next.
                byte[] remainingPacket = new byte[0];  // 用來存放未處理的數據

                // Reads take at most 1024 bytes, so one frame can span several reads and one read
                // can hold several frames.
                byte[] readBuffer = new byte[1024];  // 每次讀取的緩衝區
                byte[] bytePacketSize = new byte[8];
                int packetSize = 0;
                int bytesRead = 0;

                while (isTcpListen)
                {
                    try
                    {
                        // 讀取數據
                        bytesRead = client.GetStream().Read(readBuffer, 0, readBuffer.Length);
                        // remainingPacket already includes the new bytes, so the length check
                        // below waits exactly while fewer than 8 bytes are buffered.
                        if (bytesRead > 0)
                        {
                            // 拼接新讀到的數據到遺留數據後面
                            remainingPacket = SocketUtil.MargeByte(remainingPacket, readBuffer, bytesRead);
                            // 檢查是否足夠解析數據包長度
                            if (remainingPacket.Length < 8 && bytesRead < 8)
                            {
                                // 數據不足8字節，無法解析包長度，等待更多數據
                                continue;
                            }

                            // 提取前8個字節來確定包的大小
                            bytePacketSize = SocketUtil.GetByteData(remainingPacket, 0, 8);
                            // The header is parsed as decimal text, e.g. "00000012" gives 12; a
                            // header that is not a number throws FormatException, which ends the
                            // loop.
                            packetSize = int.Parse(Encoding.UTF8.GetString(bytePacketSize));

                            // 處理接收到的完整數據包
                            while (packetSize > 0)
                            {
                                // 如果數據足夠一個完整數據包
                                if (packetSize <= remainingPacket.Length - 8)
                                {
                                    // The body starts right after the header, at offset 8, and
                                    // runs for packetSize bytes.
                                    byte[] packetData = SocketUtil.GetByteData(remainingPacket, 8, packetSize);

                                    ///轉換型態
                                    PacketBase item = OtsPacketConverter.ToPacket(packetData);
                                    // Runs on this thread before the next read; an exception from
                                    // conversion or from an event handler goes to the catch below
                                    // and ends the loop.
                                    ProcessReceive(item);

                                    // 更新剩餘數據，移除已處理的包
                                    remainingPacket = SocketUtil.GetByteData(remainingPacket, 8 + packetSize, remainingPacket.Length - packetSize - 8);

                                    // Fewer than 8 bytes left means the next header is incomplete,
                                    // so those bytes stay buffered until the next read.
                                    if (remainingPacket.Length < 8)
                                        break;

                                    // 提取下一個包的大小
                                    bytePacketSize = SocketUtil.GetByteData(remainingPacket, 0, 8);
                                    packetSize = int.Parse(Encoding.UTF8.GetString(bytePacketSize));
                                }
                                else
                                {
                                    // 如果數據不足，退出循環，等待更多數據
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // 當 bytesRead 為 0，表示連線結束
                            // A read of 0 bytes means the server closed the link; leaving the loop
                            // leads to Disconnect below, which clears the flag.
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure carrying this transport message, such as a read on a socket
                        // that was closed, is not reported; any other error goes to OnException,
                        // and either way the loop ends.
                        if (ex.Message.IndexOf("Unable to read data from the transport connection") == -1)
                        {
                            if (OnException != null)
                                OnException(this, new ExceptionModel()
                                {
                                    Action = "Tcp 接收錯誤",
                                    Message = ex.Message,
                                    Ex = ex
                                });
                        }

                        break; // 無需使用 return，因為背景執行緒無需顯式返回
                    }
                }
                // Runs when the link this thread serves drops by itself, so OnServerDisconnect fires
                // once per drop; after a local Disconnect, or once Connect has made a new client,
                // there is nothing left to drop.
                lock (this)
                {
                    if (isTcpListen && client == TCPClient) Disconnect();
                }
    });

            // A background thread does not keep the process alive when it exits.
            ThreadTCPListen.IsBackground = true;
            //監聽Threading
            if (isTcpListen)
            {
                ThreadTCPListen.Start();
            }
        }

        /// <summary>
        /// 斷線使用
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Disconnect()
        {
            // Cleared first so the reader loop and ProcessReceive stop acting on data; closing
            // then makes a blocked Read fail, and the flag check in the reader prevents a second
            // disconnect.
            isTcpListen = false;
            // Closing releases the socket and its stream; a later Connect builds a new client.
            TCPClient.Close();

            // Raised on every call, even when no link was open.
            if (OnServerDisconnect != null)
                OnServerDisconnect(this, new EventArgs());
            

        }

        /// <summary>
        /// Dispatches on the exact runtime type, so a subclass of a listed type, or any type not
        /// listed here such as ReqOstTradeSettingPacket, is dropped silently.
        /// </summary>
        private void ProcessReceive(PacketBase item)
        {
            // Null arrives when a frame's JSON body is the literal null.
            if (item == null)
                return;

            if (!isTcpListen)
                return;

            if (item.GetType() == typeof(OstClientInfoPacket))
            {
                // The server's copy replaces the local one, so a later Connect sends the server's
                // version.
                clientInfo = (OstClientInfoPacket)item;
                if (OnServerConnect is not null)
                    OnServerConnect(this, new EventArgs());
            }
            else if (item.GetType() == typeof(RespOstTradeSettingPacket))
            {
                RespOstTradeSettingPacket resp = (RespOstTradeSettingPacket)item;
                if (OnRespOstTradeSetting is not null)
                    OnRespOstTradeSetting(this, resp);
            }
            else if (item.GetType() == typeof(RespOstTradeRecordPacket))
            {
                RespOstTradeRecordPacket resp = (RespOstTradeRecordPacket)item;
                if (OnRespOstTradeRecord is not null)
                    OnRespOstTradeRecord(this, resp);
            }
            else if (item.GetType() == typeof(RespOstTradeStatusPacket))
            {
                RespOstTradeStatusPacket resp = (RespOstTradeStatusPacket)item;
                if (OnRespOstTradeStatusPacket is not null)
                    OnRespOstTradeStatusPacket(this, resp);
            }
            else if (item.GetType() == typeof(RespOptionOpenInterestPacket))
            {
                RespOptionOpenInterestPacket resp = (RespOptionOpenInterestPacket)item;
                if (OnRespOptionOpenInterest is not null)
                    OnRespOptionOpenInterest(this, resp);
            }
            else if (item.GetType() == typeof(NotifyClientHasHubOnlinePacket))
            {
                NotifyClientHasHubOnlinePacket resp = (NotifyClientHasHubOnlinePacket)item;
                if (OnNotifyClientHasHubOnline is not null)
                    OnNotifyClientHasHubOnline(this, resp);
            }
            else if (item.GetType() == typeof(ShowTradeRecordPacket))
            {
                ShowTradeRecordPacket resp = (ShowTradeRecordPacket)item;
                if (OnShowTradeRecord is not null)
                    OnShowTradeRecord(this, resp);
            }
            else if (item.GetType() == typeof(UpdateEquityPacket))
            {
                UpdateEquityPacket resp = (UpdateEquityPacket)item;
                if (OnUpdateEquity is not null)
                    OnUpdateEquity(this, resp);
            }
            else if (item.GetType() == typeof(ReqSyncOpenPositionPacket))
            {
                ReqSyncOpenPositionPacket resp = (ReqSyncOpenPositionPacket)item;
                if (OnSyncOpenPosition is not null)
                    OnSyncOpenPosition(this, resp);
            }
            else if (item.GetType() == typeof(OstActionMessagePacket))
            {
                OstActionMessagePacket resp = (OstActionMessagePacket)item;
                if (OnActionMessage is not null)
                    OnActionMessage(this, resp);
            }
            else if (item.GetType() == typeof(ReqCheckUserLoginPacket))
            {
                ReqCheckUserLoginPacket resp = (ReqCheckUserLoginPacket)item;
                if (OnReqCheckUserLogin is not null)
                    OnReqCheckUserLogin(this, resp);
            }
            else if (item.GetType() == typeof(OptionSmartQuoteModel))
            {
                OptionSmartQuoteModel resp = (OptionSmartQuoteModel)item;
                if (OnOptionSmartQuote is not null)
                    OnOptionSmartQuote(this, resp);
            }
            else if (item.GetType() == typeof(OptionSymbolPrice))
            {
                OptionSymbolPrice resp = (OptionSymbolPrice)item;
                if (OnOptionSymbolQuote is not null)
                    OnOptionSymbolQuote(this, resp);
            }


        }
        /// <summary>
        /// Sends only while the current TcpClient reports Connected, and otherwise drops the packet
        /// without error; the write itself is done by SocketUtil.SendTCP.
        /// </summary>
        public void SendTCP(PacketBase Item)
        {
            if (TCPClient.Connected)
            {
                SocketUtil.SendTCP(Item, TCPClient);
            }
        }
    }
}
