/*
 * Keeps one TCP link to a quote server and turns its byte stream into typed events. Connect
 * resolves the host, opens the socket, starts a background reader and sends clientInfo. The reader
 * buffers bytes, cuts them into frames made of an 8-byte decimal length header plus a body,
 * converts each body with QuotePacketConverter and passes it to ProcessReceive, which raises the
 * event for the packet's exact type. The shared isTcpListen flag governs the reader loop;
 * Disconnect clears it, closes the socket and raises OnServerDisconnect. The Synchronized methods
 * and the reader's lock(this) share one lock on the instance.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CapitalSocket.PacketItem;
using HungwinLibrary.Base;
using HungwinLibrary.Network;
using Newtonsoft.Json;
using CapitalSocket.Models;
using HungwinLibrary.Model;
using HungwinLibrary.Util;

namespace CapitalSocket
{
    public class QuoteTcpClientUtil
    {
        /// <summary>
        /// Raised when the server echoes a QuoteClientInfo back, not when the socket opens.
        /// </summary>
        public event EventHandler OnServerConnect;
        public event EventHandler OnServerDisconnect;
        public event EventHandler<QuotePacket> OnQuoteUpdate;
        public event EventHandler<TickPacket> OnTickUpdate;
        public event EventHandler<Best5Packet> OnBest5Update;
        public event EventHandler<RespOptionSymbolPacket> OnRespOptionSymbol;
        public event EventHandler<TradePacket> OnTradeReply;
        public event EventHandler<ActionMessagePacket> OnMessageReply;
        public event EventHandler<MarginPacket> OnMarginReply;
        public event EventHandler<RespKlinePacket> OnKlineResp;
        /// <summary>
        /// Receives connect and read errors, which Connect and the reader catch and report here
        /// instead of throwing.
        /// </summary>
        public event EventHandler<ExceptionModel> OnException;

        private IPEndPoint ServerEndpoint;
        /// <summary>
        /// Replaced by a fresh TcpClient on each Connect; SendTCP and Disconnect always act on the
        /// current one.
        /// </summary>
        TcpClient TCPClient = new TcpClient();
        public QuoteClientInfo clientInfo;
        /// <summary>
        /// True from a successful socket connect until Disconnect; the reader loop and
        /// ProcessReceive check it, and Connect uses it to skip a second connect.
        /// </summary>
        public bool isTcpListen;
        public string SocketId;
        /// <summary>
        /// Refers to the reader thread of the latest ListenTCP call.
        /// </summary>
        public Thread ThreadTCPListen;

        /// <summary>
        /// The socket id is the user id, a dash and the result of StrUtil.GenRandom(4); clientInfo
        /// carries both ids to the server on connect.
        /// </summary>
        public QuoteTcpClientUtil(string userId)
        {
            SocketId = userId + "-" + StrUtil.GenRandom(4);
            clientInfo = new QuoteClientInfo(SocketId) { UserId = userId };
        }

        /// <summary>
        /// Returns true at once, without reconnecting, while already listening.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public bool Connect(string serverIp, int serverPort)
        {
            try
            {
                if (!isTcpListen)
                {
                    IPAddress ip;
                    // A host name is resolved, and the first address whose text is under 16
                    // characters is taken, which picks dotted IPv4 text (at most 15 characters)
                    // over longer IPv6 text. If none qualifies, ip stays null, the IPEndPoint
                    // constructor throws, and the catch reports it and returns false.
                    if (!IPAddress.TryParse(serverIp, out ip))
                    {
                        foreach (var serverip in Dns.Resolve(serverIp).AddressList)
                        {
                            if (serverip.ToString().Length < 16)
                            {
                                ip = serverip;
                                break;
                            }
                        }
                    }

                    ServerEndpoint = new IPEndPoint(ip, serverPort);
                    // The previous client is closed and replaced, because a closed TcpClient
                    // cannot connect again.
                    TCPClient.Close();
                    TCPClient = new TcpClient();
                    TCPClient.Client.Connect(ServerEndpoint);
                    TCPClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
                    // The flag must be set before ListenTCP, which starts the thread only while it
                    // is true. The reader must also be running before clientInfo goes out, so the
                    // server's echo is caught.
                    isTcpListen = true;
                    ListenTCP();
                    SendTCP(clientInfo);
                }
                return isTcpListen;
            }
            catch (Exception ex)
            {
                if (OnException != null) OnException(this, new ExceptionModel() { Action = "Tcp 連線", Message = ex.Message, Ex = ex });
                return false;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void ListenTCP()
        {
            // The thread reads only the client it was started for, never one a later Connect made.
            TcpClient client = TCPClient;
            System.Action action = () =>
            {
                // rcvBytes holds received bytes not yet used; each read of up to 1024 bytes is
                // appended to it.
                byte[] rcvBytes = new byte[0];
                byte[] Returns = new byte[1024]; /** 接收到的訊息內容 */
                byte[] HeadLength = new byte[8]; /** 表頭表長度 */
                int iRead = 0;
                int MessageLength = 0; /** 訊息長度 */
                while (isTcpListen) /** 判斷有沒有收到*/
                {
                    try
                    {
                        iRead = client.GetStream().Read(Returns, 0, Returns.Length); /** 網路流讀取 大小 */
                        if (iRead > 0) /** 判斷 大小是否>0*/
                        {
                            rcvBytes = SocketUtil.MargeByte(rcvBytes, Returns, iRead); /** 處理資料 **/
                            // Keeps reading until at least 8 bytes are buffered, enough for the
                            // length header.
                            if (rcvBytes.Length < 8 && iRead < 8) continue;
                            HeadLength = SocketUtil.GetByteData(rcvBytes, 0, 8);
                            // The header is 8 bytes of UTF-8 text parsed as a decimal int:
                            // 00000120 means a 120-byte body starting at offset 8. Text that is
                            // not numeric throws, which ends the loop through the catch.
                            MessageLength = int.Parse(Encoding.UTF8.GetString(HeadLength));
                            while (MessageLength > 0)
                            {
                                // An incomplete body waits for further reads, with the buffer left
                                // intact.
                                if (MessageLength > rcvBytes.Length - 8) break;
                                var packetItem = QuotePacketConverter.ToPacket(SocketUtil.GetByteData(rcvBytes, 8, MessageLength));
                                // Handlers run on this reader thread, and an exception thrown by
                                // one ends the loop just like a read error.
                                ProcessReceive(packetItem);
                                // Drops the header and body just handled and keeps the rest: with
                                // 300 bytes buffered and a 120-byte body, 172 bytes remain and the
                                // next header is parsed from them.
                                rcvBytes = SocketUtil.GetByteData(rcvBytes, 8 + MessageLength, rcvBytes.Length - MessageLength - 8);
                                if (rcvBytes.Length < 8) break;

                                HeadLength = SocketUtil.GetByteData(rcvBytes, 0, 8);
                                MessageLength = int.Parse(Encoding.UTF8.GetString(HeadLength));
                            }
                        }
                        else
                        {
                            // A read of 0 means the server closed the stream; Disconnect below
                            // clears the flag.
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors whose message contains this read-failure text, as when the socket
                        // is closed under a blocked read, are not reported; every exception still
                        // ends the loop.
                        if (ex.Message.IndexOf("Unable to read data from the transport connection") == -1)
                        {
                            if (OnException != null) OnException(this, new ExceptionModel() { Action = "Tcp 接收錯誤", Message = ex.Message, Ex = ex });
                        }
                        break;
                    }
                }
                // Runs when the link this thread serves ends by itself, so OnServerDisconnect fires
                // once even for a normal close; after a local Disconnect, or once Connect has made a
                // new client, there is nothing left to drop.
                lock (this)
                {
                    if (isTcpListen && client == TCPClient) Disconnect();
                }
            };
            ThreadTCPListen = new Thread(new ThreadStart(action));
            // A background thread does not keep the process alive once the foreground threads
            // exit.
            ThreadTCPListen.IsBackground = true;
            if (isTcpListen)
                ThreadTCPListen.Start();
        }

        [System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Disconnect()
        {
            isTcpListen = false;
            // Closing releases the socket and its stream; a later Connect builds a new client.
            TCPClient.Close();
            if (OnServerDisconnect != null) OnServerDisconnect(this, new EventArgs());
        }

        /// <summary>
        /// Drops null items and anything that arrives after Disconnect. Types are compared exactly,
        /// so a subclass of a listed packet, or any type not listed, raises nothing.
        /// </summary>
        private void ProcessReceive(PacketBase Item)
        {
            if (Item == null) return;
            if (!isTcpListen) return;
            if (Item.GetType() == typeof(QuoteClientInfo))
            {
                // The server's copy replaces the local clientInfo, so any fields the server filled
                // in become visible here.
                clientInfo = (QuoteClientInfo)Item;
                if (OnServerConnect != null) OnServerConnect(this, new EventArgs());
            }
            else if (Item.GetType() == typeof(QuotePacket))
            {
                QuotePacket Packet = (QuotePacket)Item;
                if (OnQuoteUpdate != null) OnQuoteUpdate(this, Packet);
            }
            else if (Item.GetType() == typeof(TickPacket))
            {
                TickPacket Packet = (TickPacket)Item;
                if (OnTickUpdate != null) OnTickUpdate(this, Packet);
            }
            else if (Item.GetType() == typeof(RespOptionSymbolPacket))
            {
                RespOptionSymbolPacket Packet = (RespOptionSymbolPacket)Item;
                if (OnRespOptionSymbol != null) OnRespOptionSymbol(this, Packet);
            }
            else if (Item.GetType() == typeof(Best5Packet))
            {
                Best5Packet Packet = (Best5Packet)Item;
                if (OnBest5Update != null) OnBest5Update(this, Packet);
            }
            else if (Item.GetType() == typeof(TradePacket))
            {
                TradePacket Packet = (TradePacket)Item;
                if (OnTradeReply != null) OnTradeReply(this, Packet);
            }
            else if (Item.GetType() == typeof(ActionMessagePacket))
            {
                ActionMessagePacket Packet = (ActionMessagePacket)Item;
                if (OnMessageReply != null) OnMessageReply(this, Packet);
            }
            else if (Item.GetType() == typeof(MarginPacket))
            {
                MarginPacket Packet = (MarginPacket)Item;
                if (OnMarginReply != null) OnMarginReply(this, Packet);
            }
            else if (Item.GetType() == typeof(RespKlinePacket))
            {
                RespKlinePacket Packet = (RespKlinePacket)Item;
                if (OnKlineResp != null) OnKlineResp(this, Packet);
            }
        }

        /// <summary>
        /// Sends only while the current client reports Connected; otherwise the packet is dropped
        /// without notice.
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
