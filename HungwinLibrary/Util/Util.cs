using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using HungwinLibrary.Model;

namespace HungwinLibrary.Util
{
    public static class StrUtil
    {
        private const string RandomChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        public static string CheckNull(string? value, string defaultValue)
        {
            return value ?? defaultValue;
        }

        public static string GenRandom(int length)
        {
            return RandomNumberGenerator.GetString(RandomChars, length);
        }
    }

    /// <summary>
    /// Two-key 3DES (ECB, PKCS7): the MD5 of the key string gives K1 and K2, used as K1 K2 K1. The
    /// cipher text is Base64; an empty text stays empty both ways.
    /// </summary>
    public static class SecurityUtil
    {
        private static TripleDES Create(string key)
        {
            TripleDES des = TripleDES.Create();
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(key));
            des.Key = hash.Concat(hash.Take(8)).ToArray();
            return des;
        }

        public static string Encode3DES(string text, string key)
        {
            if (text == "")
            {
                return "";
            }
            using TripleDES des = Create(key);
            return Convert.ToBase64String(des.EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.PKCS7));
        }

        public static string Decode3DES(string cipher, string key)
        {
            if (cipher == "")
            {
                return "";
            }
            using TripleDES des = Create(key);
            return Encoding.UTF8.GetString(des.DecryptEcb(Convert.FromBase64String(cipher), PaddingMode.PKCS7));
        }
    }

    public enum DateDiffCompareTypeEnum
    {
        Second,
        Minute
    }

    public static class DateUtil
    {
        public static string GetNowDateTime()
        {
            return DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>
        /// The time from start to end in the unit asked for, fractions kept, negative when end is
        /// earlier.
        /// </summary>
        public static double DateDiff(DateDiffCompareTypeEnum compareType, DateTime start, DateTime end)
        {
            TimeSpan span = end - start;
            return compareType == DateDiffCompareTypeEnum.Second ? span.TotalSeconds : span.TotalMinutes;
        }
    }

    public static class ExchangeUtil
    {
        public static List<HolidayModel>? listHoliday;
    }

    /// <summary>
    /// Collects the log lines of one run or request. OutputLog writes them to a daily file under
    /// the output path when IsLog is set (OnException sets it), each block 3DES-encoded when
    /// LogOutputEncode is set, then starts over.
    /// </summary>
    public class LogUtil
    {
        /// <summary>
        /// The LINE notification endpoint; runs here point it at the stub server.
        /// </summary>
        public static string LineNotifyUrl = "https://notify-api.line.me/api/notify";
        private static readonly HttpClient lineClient = new HttpClient();

        public bool LogOutputEncode;
        public string encyptKey = "";
        public bool IsLog;
        public string LoginUser = "";
        public string FunctionName = "";
        private readonly string sysCode;
        private readonly string outputPath;
        private readonly string header;
        private readonly StringBuilder sbLog = new StringBuilder();

        public LogUtil(string _sysCode, string _outputPath, string entryFileName, string hostIp, string browser)
        {
            sysCode = _sysCode;
            outputPath = _outputPath;
            header = $"{entryFileName} {hostIp} {browser}";
        }

        public void Append(string msg)
        {
            lock (sbLog)
            {
                sbLog.AppendLine($"{DateUtil.GetNowDateTime()} {msg}");
            }
        }

        public void AppendErr(string msg)
        {
            Append("[ERROR] " + msg);
        }

        public void AppendMethod(string method)
        {
            Append("[METHOD] " + method);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCurrentClassNameMethodName()
        {
            var method = new StackFrame(1).GetMethod();
            return method?.DeclaringType?.Name + "." + method?.Name;
        }

        public void OutputLog()
        {
            string text;
            lock (sbLog)
            {
                text = $"[{header}] {LoginUser} {FunctionName}\n{sbLog}";
                sbLog.Clear();
            }
            if (!IsLog)
            {
                return;
            }
            IsLog = false;
            if (LogOutputEncode)
            {
                text = SecurityUtil.Encode3DES(text, encyptKey) + "\n";
            }
            Directory.CreateDirectory(outputPath);
            File.AppendAllText(Path.Combine(outputPath, $"{sysCode}_{DateTime.Now:yyyyMMdd}.log"), text);
        }

        /// <summary>
        /// Posts the message to the LINE notification endpoint; a failure is swallowed like the
        /// other error reports.
        /// </summary>
        public static void LineNotify(string message, string bearer)
        {
            try
            {
                using var request = new HttpRequestMessage(HttpMethod.Post, LineNotifyUrl);
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", bearer);
                request.Content = new FormUrlEncodedContent(new Dictionary<string, string> { { "message", message } });
                lineClient.Send(request).Dispose();
            }
            catch (Exception)
            {
            }
        }
    }
}
