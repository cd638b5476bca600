using System.Net.Sockets;
using System.Text;
using HungwinLibrary.Base;
using HungwinLibrary.Util;
using Newtonsoft.Json;

namespace HungwinLibrary.Network
{
    /// <summary>
    /// One frame on the wire: 8 ASCII digits with the body's byte length, then the UTF-8 body
    /// "TypeName|json".
    /// </summary>
    public static class SocketUtil
    {
        public static byte[] MargeByte(byte[] a, byte[] b, int bCount)
        {
            byte[] result = new byte[a.Length + bCount];
            Buffer.BlockCopy(a, 0, result, 0, a.Length);
            Buffer.BlockCopy(b, 0, result, a.Length, bCount);
            return result;
        }

        public static byte[] GetByteData(byte[] src, int start, int count)
        {
            byte[] result = new byte[count];
            Buffer.BlockCopy(src, start, result, 0, count);
            return result;
        }

        public static void SendTCP(PacketBase item, TcpClient client)
        {
            byte[] body = Encoding.UTF8.GetBytes(item.GetType().Name + "|" + JsonConvert.SerializeObject(item));
            byte[] frame = MargeByte(Encoding.ASCII.GetBytes(body.Length.ToString("D8")), body, body.Length);
            lock (client)
            {
                client.GetStream().Write(frame, 0, frame.Length);
            }
        }
    }

    public static class WebApiUtil
    {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Posts the model as JSON and reads the JSON answer as T.
        /// </summary>
        public static T CallPostModel<T>(string url, object model)
        {
            using var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
            using HttpResponseMessage response = client.PostAsync(url, content).Result;
            response.EnsureSuccessStatusCode();
            return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result)!;
        }

        /// <summary>
        /// A token is the time it was made, 3DES-encoded with the key. Returns "" when it decodes
        /// to a time within 5 minutes of now, else the reason.
        /// </summary>
        public static string ValidToken(string? token, string key)
        {
            if (string.IsNullOrEmpty(token))
            {
                return "Token 空白";
            }
            DateTime tokenTime;
            try
            {
                tokenTime = DateTime.Parse(SecurityUtil.Decode3DES(token, key));
            }
            catch (Exception)
            {
                return "Token 無法解密";
            }
            if (Math.Abs(DateUtil.DateDiff(DateDiffCompareTypeEnum.Minute, tokenTime, DateTime.Now)) >= 5)
            {
                return "Token 逾時";
            }
            return "";
        }
    }
}
