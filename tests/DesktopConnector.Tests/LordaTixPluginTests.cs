using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.DesktopClientLib.Client;
using Obtavik.DesktopConnector.DesktopClientLib.Connections;
using Xunit;

namespace DesktopConnector.Tests
{
    /// <summary>
    /// The LordaTix plug-in (001), loaded from products/ by the desktop client library, sent commands by a browser through the service
    /// </summary>
    public partial class DesktopClientTests
    {
        internal static string Command(string cmd, object parameters)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new Dictionary<string, object> { { "cmd", cmd }, { "params", parameters } })));
        }

        private static Dictionary<string, object> ContentMap(ResponseMessage response)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(Text(response));
        }

        private static void WithBrowser(Action<TestClient> test)
        {
            using (var service = new WebService())
            {
                var serviceInfo = DesktopController.Instance.AddService(null, service.BaseUri, true).Result;
                WaitFor(() => ConnectionHandler.IsConnected(serviceInfo.ServiceId), "the connection");
                using (var browser = TestClient.Browser(service.GetConfig(), Obtavik.DesktopConnector.DesktopClientLib.Configuration.Settings.DesktopId))
                {
                    browser.Connect();
                    Authenticate(browser);
                    test(browser);
                }
                DesktopController.RemoveServiceAsync(serviceInfo.ServiceId).Wait();
            }
        }

        private static ResponseMessage NextClipboardUpdate(TestClient browser, Func<string, bool> formats)
        {
            while (true)
            {
                var notification = browser.NextNotification();
                var response = JsonConvert.DeserializeObject<ResponseMessage>(notification.Data);
                if (response.result != null && response.result.type == Result.ResultType.ClipboardUpdated && formats(Text(response)))
                {
                    return response;
                }
            }
        }

        [Fact]
        public void LordaTixInitsWritesAndReadsFilesAndRefusesUnknownCommands()
        {
            WithBrowser(browser =>
            {
                var init = Ask(browser, "execute", Command("init", new object[0]));
                Assert.Equal(Result.ResultStatus.Success, init.result.code);
                Assert.Equal("6.2.0.0", ContentMap(init)["version"]);
                Assert.True(Directory.Exists((string)ContentMap(init)["tempPath"]));
                NextClipboardUpdate(browser, formats => true);

                var folder = Path.Combine(Path.GetTempPath(), "lordatix-" + Guid.NewGuid().ToString("N"));
                var created = ContentMap(Ask(browser, "execute", Command("createfile", new[] { "hello.txt", folder, Convert.ToBase64String(Encoding.UTF8.GetBytes("hello")) })));
                Assert.Equal(Path.Combine(folder, "hello.txt"), created["filePath"]);
                Assert.Equal("hello.txt", created["fileName"]);
                Assert.Equal(5L, created["fileSize"]);
                var read = ContentMap(Ask(browser, "execute", Command("getfileasbase64", new[] { (string)created["filePath"] })));
                Assert.Equal("hello", Encoding.UTF8.GetString(Convert.FromBase64String((string)read["base64"])));

                var missing = Ask(browser, "execute", Command("getfileasbase64", new[] { Path.Combine(folder, "nothere.txt") }));
                Assert.Equal(Result.ResultStatus.Error, missing.result.code);
                Assert.StartsWith("Cannot open the selected file", (string)ContentMap(missing)["message"]);
                using (new FileStream((string)created["filePath"], FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    Assert.Equal(Result.ResultStatus.Error, Ask(browser, "execute", Command("getfileasbase64", new[] { (string)created["filePath"] })).result.code);
                }

                var unknown = Ask(browser, "execute", Command("formatdisk", new object[0]));
                Assert.Equal(Result.ResultStatus.Error, unknown.result.code);
                Assert.Contains("Unknown command", (string)ContentMap(unknown)["message"]);
            });
        }

        private static List<Control> ControlsOf(Control parent)
        {
            var controls = new List<Control>();
            var pending = new Stack<Control>(new[] { parent });
            while (pending.Count > 0)
            {
                var control = pending.Pop();
                controls.Add(control);
                foreach (Control child in control.Controls)
                {
                    pending.Push(child);
                }
            }
            return controls;
        }

        /// <summary>
        /// Waits for a visible form of this process that the condition picks
        /// </summary>
        private static Form WaitForForm(Func<Form, bool> condition, string what)
        {
            Form form = null;
            WaitFor(() =>
            {
                try
                {
                    form = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && condition(x));
                }
                catch (InvalidOperationException)
                {
                    // the list of forms changed meanwhile
                }
                return form != null;
            }, what);
            return form;
        }

        /// <summary>
        /// Waits for the dialog that the plug-in opens (the visible form with the button to press), then fills in the
        /// file name and presses the button, again every two seconds until the dialog closes
        /// </summary>
        private static void AnswerDialog(string fileName, string buttonText)
        {
            Func<Form, Button> button = form => ControlsOf(form).OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == buttonText);
            var dialog = WaitForForm(x => button(x) != null, "the file dialog");
            WaitFor(() =>
            {
                try
                {
                    dialog.BeginInvoke((MethodInvoker)(() =>
                    {
                        if (dialog.Visible)
                        {
                            if (fileName != null)
                            {
                                ControlsOf(dialog).OfType<ComboBox>().First(x => x.Visible && x.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                            }
                            button(dialog).PerformClick();
                        }
                    }));
                }
                catch (InvalidOperationException)
                {
                    // closed meanwhile
                }
                Thread.Sleep(2000);
                return !dialog.Visible;
            }, "the file dialog to close");
        }

        [Fact]
        public void LordaTixFileDialogsAnswerTheChosenPathOrNothingOnCancel()
        {
            // a folder of its own: the dialogs list /tmp anew each time another test writes there
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lordatix-dialogs-" + Guid.NewGuid().ToString("N"))).FullName;
            WithBrowser(browser =>
            {
                var file = Path.Combine(folder, "four.txt");
                File.WriteAllText(file, "four");

                var selection = new Thread(() => AnswerDialog(file, "Open"));
                selection.Start();
                var selected = ContentMap(Ask(browser, "execute", Command("selectfile", new[] { "txt" })));
                selection.Join();
                Assert.Equal(file, selected["filePath"]);
                Assert.Equal(4L, selected["fileSize"]);

                var cancel = new Thread(() => AnswerDialog(null, "Cancel"));
                cancel.Start();
                var cancelled = Ask(browser, "execute", Command("selectfile", new[] { "txt" }));
                cancel.Join();
                Assert.Equal(Result.ResultStatus.Success, cancelled.result.code);
                Assert.False(ContentMap(cancelled).ContainsKey("filePath"));

                var target = Path.Combine(folder, "saved.txt");
                var saving = new Thread(() => AnswerDialog(target, "Save"));
                saving.Start();
                var saved = ContentMap(Ask(browser, "execute", Command("selectsavepath", new[] { "suggested.txt" })));
                saving.Join();
                Assert.Equal(target, saved["filePath"]);
                Assert.Equal(Path.GetFileName(target), saved["fileName"]);
            });
            Directory.Delete(folder, true);
        }

        [Fact]
        public void LordaTixReportsEachChangeOfTheClipboardFormats()
        {
            WithBrowser(browser =>
            {
                Assert.Equal(Result.ResultStatus.Success, Ask(browser, "execute", Command("startclipboardmonitor", new object[0])).result.code);
                var copy = new Thread(() =>
                {
                    lock (Obtavik.DesktopConnector.DesktopClientLib.Desktop.ClipboardListener.SyncRoot)
                    {
                        Clipboard.SetText("copied " + Guid.NewGuid());
                    }
                });
                copy.SetApartmentState(ApartmentState.STA);
                copy.Start();
                copy.Join();
                NextClipboardUpdate(browser, formats => formats.Contains("Text"));
            });
        }
    }
}
