using Obtavik.DesktopConnector.Common.Message;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace LordaTix
{
    public class InitAction : ActionBase{

        public InitAction(Guid bid, int transactionId, Action<Guid, int, int, int, String> callback, String cmd, IDictionary<string, object> parameters) : base (bid, transactionId, callback, cmd, parameters)
        {

        }

        public InitAction(Guid desktopId, RequestMessage requestMessage, Action<ResponseMessage> callback, IDictionary<string, object> parameters) : base(desktopId, requestMessage, callback, parameters)
        {

        }

        public override bool IsSta()
        {
            return false;
        }

        public override void Run()
        {
            //Setup the initial parameter list
            ContentMap[MSG_KEY_VERSION] = GetVersion();
            Directory.CreateDirectory(BASETEMPPATH);
            ContentMap[MSG_KEY_TEMPPATH] = BASETEMPPATH;
        }

        private String GetVersion()
        {
            Assembly _assembly = System.Reflection.Assembly.GetExecutingAssembly();
            FileVersionInfo _FileVersionInfo = FileVersionInfo.GetVersionInfo(_assembly.Location);
            return _FileVersionInfo.ProductVersion;
        }

        public String DictToString(IDictionary<string, object> dictionary)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var value in dictionary)
            {
                sb.Append(value.Key + "='" + value.Value + "' ");
            }

            return sb.ToString();
        }
    }

}
