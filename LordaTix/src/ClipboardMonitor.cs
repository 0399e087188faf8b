using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;

namespace LordaTix
{
    /// <summary>
    /// This class monitors the clipboard in an STA thread.  It can send
    /// an update or listen for updates and send those too.
    /// </summary>
    public class ClipboardMonitor
    {
        #region Properties

        /// <summary>
        /// Called with an updated clipboardContents in the legacy format.
        /// </summary>
        public Action<Guid, int, int, int, string> LegacyClipboardUpdated
        {
            get;
            set;
        }

        /// <summary>
        /// Called with an updated JSON clipboardContents.
        /// </summary>
        public Action<Obtavik.DesktopConnector.Common.Message.ResponseMessage> ClipboardUpdated
        {
            get;
            set;
        }

        /// <summary>
        /// The bid of the client requesting the latest.
        /// </summary>
        public Guid bid
        {
            get;
            set;
        }

        /// <summary>
        /// The desktop id set in the response messages.
        /// </summary>
        public Guid DesktopId
        {
            get;
            set;
        }
        #endregion
        #region Execution

        /// <summary>
        /// This method provides the base64 encoding of a byte array.
        /// </summary>
        /// <param name="value">The value to encode</param>
        /// <returns>The base64 encoded string</returns>
        protected static String GetBase64(Byte[] value)
        {
            return System.Convert.ToBase64String(value, 0, value.Length);
        }

        /// <summary>
        /// This method provides the base64 encoding of a string.
        /// Note that we encode value.UTF8.GetBytes
        /// </summary>
        /// <param name="value">The value to encode</param>
        /// <returns>The base64 encoded string</returns>
        protected static String GetBase64(string value)
        {
            return GetBase64(Encoding.UTF8.GetBytes(value));
        }

        private void CheckUpdate(Guid _bid)
        {
            String lastClipboardFormats = "<haven't looked up yet>";

            // loop forever, checking for updates of the clipboard, every 3 seconds
            while (true)
            {//loop until aborted
                try
                {
                    String newClipboardFormats = GetClipboardFormats();
                    if (!newClipboardFormats.Equals(lastClipboardFormats))
                    {
                        SendUpdate(_bid, newClipboardFormats);
                        lastClipboardFormats = newClipboardFormats;
                    }
                }
                catch (Exception)
                {
                }
                Thread.Sleep(3000);
            }
        }

        private void SendUpdate(Guid _bid, String clipboardFormats)
        {
            try
            {
                if (ClipboardUpdated != null)
                {
                    Obtavik.DesktopConnector.Common.Message.ResponseMessage response = CreateResponseMessage(clipboardFormats);
                    this.ClipboardUpdated(response);
                }
                else if (LegacyClipboardUpdated != null)
                {
                    this.LegacyClipboardUpdated(_bid, 0, 0, (int)Common.InteropFormat.Type.PELRIZO_MOLKIT_FORMAT_TEXT, GetBase64(clipboardFormats));
                }
            }
            catch (Exception)
            {
            }
        }
        private System.Threading.Thread thread;
        private void SendUpdate(Guid _bid)
        {
            // OLE calls can only be made from STA threads, check ours...
            ApartmentState apartmentState = Thread.CurrentThread.GetApartmentState();
            if (apartmentState.Equals(ApartmentState.STA) )
            {
                // running on an STA thread, send from the current thread
                SendUpdate(_bid, GetClipboardFormats());
                return;
            }

            // create a new STA thread for the callback
            Thread thread = new Thread(() =>
            {
                // now on an STA thread, ok to send the update
                SendUpdate(_bid, GetClipboardFormats());
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        private Obtavik.DesktopConnector.Common.Message.ResponseMessage CreateResponseMessage(String newClipboardFormats)
        { 
            String clipboardString = GetBase64(newClipboardFormats);

            Obtavik.DesktopConnector.Common.Message.ResponseMessage response = new Obtavik.DesktopConnector.Common.Message.ResponseMessage
            {
                DesktopId = DesktopId,
                transactionid = 0,
                MessageId = Guid.NewGuid(),
                Status = Obtavik.DesktopConnector.Common.Message.MessageStatus.success,
                result = new Obtavik.DesktopConnector.Common.Message.Result
                    (Obtavik.DesktopConnector.Common.Message.Result.ResultStatus.Success,  
                        Obtavik.DesktopConnector.Common.Message.Result.ResultType.ClipboardUpdated, 
                        clipboardString)
            };

            return response;
        }

        private String GetClipboardFormats()
        {
            List<String> formatList;
            lock (Obtavik.DesktopConnector.DesktopClientLib.Desktop.ClipboardListener.SyncRoot)
            {
                formatList = GetAllFormats();
            }

            //return the list with schema
            return "[ \"" + string.Join("\", \"", formatList) + "\" ]";
        }

        private static List<String> GetAllFormats()
        {
            List<String> formatList = new List<string>();

            string[] formats;
            try
            {
                formats = GetClipboardFormatNames();
            }
            catch (System.IO.FileNotFoundException)
            {
                // Mono has no WPF (PresentationCore): read the clipboard through WinForms
                var dataObject = System.Windows.Forms.Clipboard.GetDataObject();
                formats = dataObject == null ? null : dataObject.GetFormats();
            }

            // We have to check if the data object is null here because
            //   it is possible for the clipboard to have not data (say
            //   the user did not actually make a copy.
            if (formats != null)
            {
                formatList.AddRange(formats);
                if (formatList.Contains("MDLCT"))
                {
                    formatList.Add("CTFile");
                }
            }

            return formatList;
        }

        private static string[] GetClipboardFormatNames()
        {
            IDataObject dataObjOrig = Clipboard.GetDataObject();
            return dataObjOrig == null ? null : dataObjOrig.GetFormats();
        }

        private static IDataObject GetClipboardObject()
        {
            //Do the following if we know we're in an STA thread.
            //Otherwise we need to move this call into a new thread.

            // OLE calls can only be made from STA threads, check ours...
            ApartmentState apartmentState = Thread.CurrentThread.GetApartmentState();
            IDataObject retval = null;

            if (apartmentState.Equals(ApartmentState.STA))
            {
                // running on an STA thread, send from the current thread
                retval = Clipboard.GetDataObject();
            }
            else
            {
                // create a new STA thread for the callback
                Thread thread = new Thread(() =>
                {
                    // now on an STA thread, ok to send the update
                    retval = Clipboard.GetDataObject();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join(1000);
            }
            
            return retval;
        }

        public void RunInStaThread()
        {
            if (thread != null && thread.IsAlive)
                // One of these a sec...
                SendUpdate(bid);
            else
            { 
                thread = new Thread(() =>
                    {
                        // looping, so checking in an STA thread
                        CheckUpdate(bid);
                    });
                
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
            }
        }

        public void StopThread()
        {
            if (thread != null)
            { 
                thread.Abort();
            }
        }

        #endregion
    }
}
