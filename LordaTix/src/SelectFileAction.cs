using System.Globalization;
using System.Threading;
using Obtavik.DesktopConnector.Common.Message;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace LordaTix
{
    public class SelectFileAction : ActionBase{

        private static String initialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

        private static IDictionary<String, String> filterFormats = new Dictionary<string, string>() 
        {
            { "txt", "Text" },
            { "doc", "Word"},
            { "dotm", "Word"},
            { "dotx", "Word"},
            { "docx", "Word"},
            { "docm", "Word"},
            { "xls", "Excel"},
            { "csv", "Excel"},
            { "xlsx", "Excel"},
            { "xlsm", "Excel"},
            { "xlsb", "Excel"}
        };

        public SelectFileAction(Guid bid, int transactionId, Action<Guid, int, int, int, String> callback, String cmd, IDictionary<string, object> parameters) : base (bid, transactionId, callback, cmd, parameters)
        {

        }

        public SelectFileAction(Guid desktopId, RequestMessage requestMessage, Action<ResponseMessage> callback, IDictionary<string, object> parameters) : base(desktopId, requestMessage, callback, parameters)
        {

        }

        public override bool IsSta()
        {
            return true;
        }

        public override void Run()
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("en-US");

            JArray filterArray = (JArray)Parameters[MSG_KEY_PARAMETERS];

            //Show dialog
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = CreateFilterString(filterArray);
            openFileDialog.InitialDirectory = initialDirectory;
            DialogResult result = openFileDialog.ShowDialog(ForegroundWindow.CurrentWindow);

            if (DialogResult.OK == result)
            {
                //Setup the return
                ContentMap[ActionBase.MSG_KEY_FILEPATH] = openFileDialog.FileName;
                ContentMap[ActionBase.MSG_KEY_FILENAME] = Path.GetFileName(openFileDialog.FileName);
                ContentMap[ActionBase.MSG_KEY_FILESIZE] = new FileInfo(openFileDialog.FileName).Length;
                initialDirectory = Path.GetDirectoryName(openFileDialog.FileName);
            }
        }

        private static String CreateFilterString(JArray filterArray)
        {
            StringBuilder sb = new StringBuilder();

            //Create a dictionary that maps each format to the
            //type
            IDictionary<String, IList<String>> filters =
                new Dictionary<String, IList<String>>();

            foreach (var entry in filterArray)
            {
                String software = (string)entry;
                String mappedTo = filterFormats.ContainsKey(software.ToLower()) ? filterFormats[software.ToLower()] : "Files";
                IList<String> typeList = filters.ContainsKey(mappedTo) ? filters[mappedTo] : new List<String>();
                typeList.Add(software.ToLower());
                filters[mappedTo] = typeList;
            }

            //Now we should have something that we can use to create
            //the filter
            foreach (var filter in filters)
            {
                sb.Append(filter.Key + "|");
                foreach (var value in filter.Value)
                {
                    sb.Append("*." + value + ";");
                }
                sb.Append("|");
            }

            return sb.Append("All Files|*.*").ToString();
        }

    }

    internal class ForegroundWindow : IWin32Window
    {
        private static ForegroundWindow obj;
        //This dll is part of windows
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        public static ForegroundWindow CurrentWindow
        {
            get {
                if (obj == null)
                {
                    obj = new ForegroundWindow();
                }
                return obj;
            }
        }

        #region IWin32Window Members

        public IntPtr Handle
        {
            get
            {
                try
                {
                    return GetForegroundWindow();
                }
                catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
                {
                    // Mono on Linux has no user32's GetForegroundWindow: the dialog then has no owner
                    return IntPtr.Zero;
                }
            }
        }

        #endregion
    }
}
