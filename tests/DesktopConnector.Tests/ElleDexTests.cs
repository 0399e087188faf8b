using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using KnowledgebaseServerStandIn;
using Newtonsoft.Json.Linq;
using Obtavik.DesktopConnector.Common.Message;
using Xunit;

namespace DesktopConnector.Tests
{
    /// <summary>
    /// The cutting plug-in ElleDex (004, with the cutting tool 011), against the knowledge-base stand-in
    /// </summary>
    public partial class DesktopClientTests
    {
        private static ResponseMessage Cut(TestClient browser, string cmd, KnowledgebaseServer ekb, string sessionId = "Hub:ann-token")
        {
            return Ask(browser, "execute", Command(cmd, new { username = "ann", location = "http://ekb.example/page/1", maxWidth = 800, appUrl = ekb.BaseUri.ToString(), sessionId }), "ElleDex", "1.0.0.0");
        }

        private static Form WaitForForm(string typeName)
        {
            return WaitForForm(x => x.GetType().Name == typeName, typeName);
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Drags an area on the capture overlay, then fills in the save dialog as answer says
        /// </summary>
        private static Thread DragAndSave(Action<Form> answer)
        {
            var user = new Thread(() =>
            {
                var overlay = WaitForForm("ScreenCaptureForm");
                overlay.BeginInvoke((MethodInvoker)(() =>
                {
                    overlay.GetType().GetField("CurrentTopLeft").SetValue(overlay, new System.Drawing.Point(10, 10));
                    overlay.GetType().GetField("CurrentBottomRight").SetValue(overlay, new System.Drawing.Point(110, 60));
                    overlay.GetType().GetMethod("SaveSelection").Invoke(overlay, null);
                }));
                var dialog = WaitForForm("SnapshotForm");
                dialog.Invoke((MethodInvoker)(() => answer(dialog)));
            });
            user.Start();
            return user;
        }

        private static int AddPage(KnowledgebaseServer ekb, string title)
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("X-Pilot-Session", "setup");
                var page = new System.Xml.Linq.XElement(KnowledgebaseServer.PageNamespace + "ScrapbookPage", new System.Xml.Linq.XElement(KnowledgebaseServer.PageNamespace + "title", title));
                var answer = client.PostAsync(new Uri(ekb.BaseUri, "api/v1/scrapbookpages"), new StringContent(page.ToString(), Encoding.UTF8, "text/xml")).Result.Content.ReadAsStringAsync().Result;
                return (int)System.Xml.Linq.XElement.Parse(answer).Element(KnowledgebaseServer.PageNamespace + "id");
            }
        }

        private static void SaveTo(Form dialog, string page, string comment)
        {
            Find<RichTextBox>(dialog, "txtComment").Text = comment;
            Find<ComboBox>(dialog, "cbTargetType").SelectedIndex = 0;
            var pages = Find<ComboBox>(dialog, "cboExistingId");
            pages.SelectedIndex = pages.FindStringExact(page);
            Find<Button>(dialog, "btnSave").PerformClick();
        }

        [Fact]
        public void ElleDexAnswersItsVersion()
        {
            WithBrowser(browser =>
            {
                var init = Ask(browser, "execute", Command("init", new object()), "ElleDex", "1.0.0.0");
                Assert.Equal(Result.ResultStatus.Success, init.result.code);
                Assert.Equal("1.0.0.0", (string)JObject.Parse(Text(init))["data"]);
            });
        }

        [Fact]
        public void ElleDexPublishesADraggedCuttingToTheChosenPage()
        {
            using (var ekb = new KnowledgebaseServer("http://localhost:" + WebService.FreePort() + "/ekb/"))
            {
                var page = AddPage(ekb, "Results");
                WithBrowser(browser =>
                {
                    var user = DragAndSave(dialog => SaveTo(dialog, "Results", "the peak at 5 min"));
                    var answer = Cut(browser, "takecutting", ekb);
                    user.Join();
                    Assert.True(answer.result.code == Result.ResultStatus.Success, Text(answer));
                });

                var cutting = ekb.Cuttings.Single();
                Assert.Equal(page, cutting.PageId);
                Assert.Equal("the peak at 5 min", cutting.Comment);
                Assert.Equal("ann", cutting.User);
                Assert.Equal("http://ekb.example/page/1", cutting.Url);
                Assert.Equal("Authorization: Bearer ann-token", cutting.Session);
                using (var image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(cutting.Image)))
                {
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, image.RawFormat);
                    Assert.Equal(98, image.Width);
                }
            }
        }

        [Fact]
        public void ElleDexAnswersCancelAndTheKnowledgeBasesRefusal()
        {
            using (var ekb = new KnowledgebaseServer("http://localhost:" + WebService.FreePort() + "/ekb/"))
            {
                var page = AddPage(ekb, "Old page");
                WithBrowser(browser =>
                {
                    // cancel in the overlay, and in the save dialog: answered, nothing published
                    var user = new Thread(() =>
                    {
                        var overlay = WaitForForm("ScreenCaptureForm");
                        overlay.Invoke((MethodInvoker)(() => Find<Button>(overlay, "closeButton").PerformClick()));
                    });
                    user.Start();
                    var cancelled = Cut(browser, "takecutting", ekb);
                    user.Join();
                    Assert.Equal(Result.ResultStatus.Success, cancelled.result.code);
                    Assert.Equal(string.Empty, Text(cancelled));
                    user = DragAndSave(dialog => dialog.Close());
                    Assert.Equal(Result.ResultStatus.Success, Cut(browser, "takecutting", ekb).result.code);
                    user.Join();
                    Assert.Empty(ekb.Cuttings);

                    // the page is deleted while the user writes the comment
                    user = DragAndSave(dialog =>
                    {
                        using (var client = new HttpClient())
                        {
                            client.DefaultRequestHeaders.Add("X-Pilot-Session", "other");
                            client.DeleteAsync(new Uri(ekb.BaseUri, "api/v1/scrapbookpages/" + page)).Result.EnsureSuccessStatusCode();
                        }
                        SaveTo(dialog, "Old page", "too late");
                    });
                    var refused = Cut(browser, "takecutting", ekb, "PP:pp-token");
                    user.Join();
                    Assert.Equal(Result.ResultStatus.Error, refused.result.code);
                    Assert.Contains("No cuttings page " + page, Text(refused));

                    // a session key without a kind is the PP kind
                    user = DragAndSave(dialog => SaveTo(dialog, "Loose Cuttings", "loose"));
                    Assert.Equal(Result.ResultStatus.Success, Cut(browser, "takecutting", ekb, "pp-token").result.code);
                    user.Join();
                });

                var loose = ekb.Cuttings.Single();
                Assert.Equal(0, loose.PageId);
                Assert.Equal("X-Pilot-Session: pp-token", loose.Session);
            }
        }

        /// <summary>
        /// Mono gives no process a main window, so no application can be picked here: the dialog opens, empty, and is cancelled
        /// </summary>
        [Fact]
        public void ElleDexAsksForTheApplicationToCutAndAnswersCancel()
        {
            using (var ekb = new KnowledgebaseServer("http://localhost:" + WebService.FreePort() + "/ekb/"))
            {
                WithBrowser(browser =>
                {
                    var canPick = true;
                    var user = new Thread(() =>
                    {
                        var dialog = WaitForForm("ProcessSelectForm");
                        dialog.Invoke((MethodInvoker)(() =>
                        {
                            canPick = Find<Button>(dialog, "okButton").Enabled;
                            Find<Button>(dialog, "cancelButton").PerformClick();
                        }));
                    });
                    user.Start();
                    var cancelled = Cut(browser, "takecuttingexternal", ekb);
                    user.Join();
                    Assert.False(canPick);
                    Assert.Equal(Result.ResultStatus.Success, cancelled.result.code);
                    Assert.Equal(string.Empty, Text(cancelled));
                });
            }
        }

        [Fact]
        public void ElleDexPublishesToANewPageAndToANewTargetOfAnExternalType()
        {
            using (var ekb = new KnowledgebaseServer("http://localhost:" + WebService.FreePort() + "/ekb/", "PowerDoc"))
            {
                Action<Form, int, string> saveToNew = (dialog, type, name) =>
                {
                    Find<ComboBox>(dialog, "cbTargetType").SelectedIndex = type;
                    Find<CheckBox>(dialog, "chkCreateNew").Checked = true;
                    Find<TextBox>(dialog, "txtNewName").Text = name;
                    Find<Button>(dialog, "btnSave").PerformClick();
                };
                WithBrowser(browser =>
                {
                    var user = DragAndSave(dialog => saveToNew(dialog, 0, "New page"));
                    Assert.Equal(Result.ResultStatus.Success, Cut(browser, "takecutting", ekb).result.code);
                    user.Join();
                    user = DragAndSave(dialog => saveToNew(dialog, 1, "Doc A"));
                    Assert.Equal(Result.ResultStatus.Success, Cut(browser, "takecutting", ekb).result.code);
                    user.Join();
                });

                var cuttings = ekb.Cuttings;
                Assert.Equal(2, cuttings.Length);
                Assert.Equal("New page", ekb.Pages[cuttings[0].PageId.Value]);
                Assert.Equal("PowerDoc", cuttings[1].TargetType);
                Assert.NotNull(cuttings[1].TargetId);
                Assert.Null(cuttings[1].User);
            }
        }
    }
}
