using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNet.SignalR.Client;
using Obtavik.DesktopConnector.Common.Util;

namespace Obtavik.DesktopConnector.DesktopClientLib.Util
{
    public class SignalRConnectionTraceWriter : TextWriter
    {
        private static bool IsEmptyMessage(string value)
        {
            return rxEmpty.IsMatch(value);
        }

        private static string RemoveTimestamp(string value)
        {
            return rxTimestamp.Replace(value, string.Empty);
        }

        public SignalRConnectionTraceWriter() : base(CultureInfo.InvariantCulture)
        {
        }

        public override void WriteLine(string value)
        {
            if (!IsEmptyMessage(value))
            {
                Trace.WriteLine(RemoveTimestamp(value), "SIGNALR");
            }
        }

        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }

        public static TraceLevels GetTraceLevel()
        {
            var logLevel = LogWriter.LogLevel;
            switch (logLevel)
            {
                case LogLevel.Verbose:
                    return TraceLevels.All;
                case LogLevel.Info:
                    return TraceLevels.Events;
                default:
                    return TraceLevels.None;
            }
        }

        private static Regex rxEmpty = new Regex(@"(SSE|WS|LP)\: OnMessage\((Data: {}|{})?\)$");
        private static Regex rxTimestamp = new Regex(@"^[0-9:.]+ \- ");
    }
}
