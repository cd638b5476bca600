/*
 * Ties a RequestSource to a socket id and symbol; both strings default to empty.
 */
using System.Net.Sockets;

namespace CapitalSocket.Models
{
    public class UserRquest
    {
        public RequestSource RequestSource { get; set; }
        public string SocketId { get; set; } = "";
        public string Symbol { get; set; } = "";
    }
}
