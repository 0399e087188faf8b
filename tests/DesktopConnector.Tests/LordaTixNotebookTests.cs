using System;
using System.IO;
using System.Net.Http;
using System.Text;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NotebookServerStandIn;
using Obtavik.DesktopConnector.Common.Message;
using Xunit;

namespace DesktopConnector.Tests
{
    /// <summary>
    /// LordaTix's edit-notebook-object command against the notebook stand-in
    /// </summary>
    public partial class DesktopClientTests
    {
        private static readonly HttpClient NotebookClient = new HttpClient();

        private static void Put(Uri uri, object document)
        {
            NotebookClient.PutAsync(uri, new StringContent(JsonConvert.SerializeObject(document), Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
        }

        private static JToken Get(Uri uri)
        {
            return JToken.Parse(NotebookClient.GetStringAsync(uri).Result);
        }

        private static object Links(Uri self, string editMethod = null)
        {
            return new { self = new { href = self.ToString(), method = "GET", title = "self" }, edit = new { href = self.ToString(), method = editMethod ?? "PUT", title = "edit" } };
        }

        private static ResponseMessage Edit(TestClient browser, Uri source, object parameters, string destinationMethod = null)
        {
            return Ask(browser, new
            {
                action = "execute",
                application = "LordaTix",
                version = "6.2.0.0",
                data = Command("editnotebookobject", parameters),
                SourceUrl = source.ToString(),
                SourceMethod = "GET",
                SourceAccessToken = "Bearer notebook-token",
                DestinationUrl = destinationMethod == null ? null : source.ToString(),
                DestinationMethod = destinationMethod,
            });
        }

        /// <summary>
        /// Registers the editor stand-in as the program of the file type, as an installed editor is
        /// </summary>
        private static IDisposable InstallEditor(string extension)
        {
            var program = "ChemistryEditorStandIn" + extension;
            Registry.ClassesRoot.CreateSubKey(extension).SetValue("", program);
            Registry.ClassesRoot.CreateSubKey(program + @"\shell\open\command").SetValue("", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ChemDraw.exe") + "\" \"%1\"");
            return new Disposable(() =>
            {
                Registry.ClassesRoot.DeleteSubKeyTree(extension);
                Registry.ClassesRoot.DeleteSubKeyTree(program);
            });
        }

        private sealed class Disposable : IDisposable
        {
            private readonly Action _dispose;

            public Disposable(Action dispose)
            {
                _dispose = dispose;
            }

            public void Dispose()
            {
                _dispose();
            }
        }

        [Fact]
        public void LordaTixEditsAChemicalSketchInItsEditorAndSavesItBack()
        {
            var drawing = Path.Combine(Path.GetTempPath(), "drawing-" + Guid.NewGuid().ToString("N") + ".cdx");
            File.WriteAllBytes(drawing, Encoding.ASCII.GetBytes("VjCD0100 the user's drawing"));
            Environment.SetEnvironmentVariable("CHEMISTRY_EDITOR_STANDIN_DRAWING", drawing);
            try
            {
                using (InstallEditor(".cdxml"))
                using (var notebook = new NotebookServer("http://localhost:" + WebService.FreePort() + "/notebook/"))
                {
                    var sketch = new Uri(notebook.BaseUri, "data/7");
                    Put(sketch, new
                    {
                        id = 7,
                        sectionid = 3,
                        datatypeid = 10,
                        Properties = new { EditorType = 0, Width = 300 },
                        Formats = new[] { new { Mimetype = "chemical/x-cdx", Content = Convert.ToBase64String(Encoding.ASCII.GetBytes("VjCD0100 empty")) } },
                        _links = Links(sketch),
                    });
                    WithBrowser(browser =>
                    {
                        var edited = Edit(browser, sketch, new { });
                        Assert.Equal(Result.ResultStatus.Success, edited.result.code);
                    });

                    var saved = Get(sketch);
                    Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(drawing)), (string)saved["Formats"][0]["Content"]);
                    Assert.Equal("chemical/x-cdx", (string)saved["Formats"][0]["Mimetype"]);
                    Assert.Equal(0, (int)saved["Properties"]["EditorType"]);
                    Assert.Null(saved["Properties"]["Width"]);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("CHEMISTRY_EDITOR_STANDIN_DRAWING", null);
                File.Delete(drawing);
            }
        }

        private static Uri PutSection(NotebookServer notebook, int id, int sectionType, string fileName, string mimeType, byte[] file)
        {
            var section = new Uri(notebook.BaseUri, "sections/" + id);
            var data = new Uri(notebook.BaseUri, "sections/" + id + "/data");
            Put(section, new
            {
                id,
                documentid = 2,
                sectiontypeid = sectionType,
                title = "Section " + id,
                _links = new { self = new { href = section.ToString(), method = "GET", title = "self" }, edit = new { href = section.ToString(), method = "PUT", title = "edit" }, sectiondata = new { href = data.ToString(), method = "GET", title = "sectiondata" } },
            });
            Put(data, new[] { new { id = 40 + id, sectionid = id, datatypeid = 12, Properties = new { FileName = fileName }, Formats = new[] { new { Mimetype = mimeType, Content = Convert.ToBase64String(file) } } } });
            return section;
        }

        [Fact]
        public void LordaTixEditsAnExcelSectionLockedAndSavesTheWorkbookWithItsPageImage()
        {
            using (var notebook = new NotebookServer("http://localhost:" + WebService.FreePort() + "/notebook/"))
            {
                const string xlsx = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                var section = PutSection(notebook, 5, 10, "Book.xlsx", xlsx, Encoding.ASCII.GetBytes("PK workbook"));
                var readOnly = PutSection(notebook, 6, 10, "View.xlsx", xlsx, Encoding.ASCII.GetBytes("PK view"));
                var focus = new Uri(notebook.BaseUri, "focus/");
                JToken locked = null;
                Microsoft.Office.Interop.Excel.ExcelStandIn.UserEdits = path =>
                {
                    locked = locked ?? Get(focus);
                    File.AppendAllText(path, " edited");
                };
                try
                {
                    WithBrowser(browser =>
                    {
                        var edited = Edit(browser, section, new { FocusBaseUrl = focus.ToString() });
                        Assert.True(Result.ResultStatus.Success == edited.result.code, edited.result.code + Text(edited));
                        // the section as LordaTix saved it is edited again
                        edited = Edit(browser, section, new { FocusBaseUrl = focus.ToString() });
                        Assert.True(Result.ResultStatus.Success == edited.result.code, edited.result.code + Text(edited));
                        // read-only: the workbook is shown, nothing is saved and nothing locked
                        Assert.Equal(Result.ResultStatus.Success, Edit(browser, readOnly, new { ReadOnly = true, FocusBaseUrl = focus.ToString() }).result.code);
                        Assert.Equal(Result.ResultStatus.Error, Edit(browser, new Uri(notebook.BaseUri, "sections/404"), new { }).result.code);
                    });
                }
                finally
                {
                    Microsoft.Office.Interop.Excel.ExcelStandIn.UserEdits = null;
                }

                Assert.Equal(new[] { "5" }, locked.Values<string>());
                Assert.Null(Get(readOnly)["sectiondata"]);
                Assert.Empty(Get(focus));
                var items = Get(new Uri(notebook.BaseUri, "sections/5/data"));
                Assert.Equal("PK workbook edited edited", Encoding.ASCII.GetString(Convert.FromBase64String((string)items[0]["Formats"][0]["Content"])));
                Assert.Equal("image/png", (string)items[0]["Formats"][1]["Mimetype"]);
                Assert.Equal("Book.xlsx", (string)items[0]["Properties"]["FileName"]);
                Assert.Equal(Convert.ToBase64String(Encoding.ASCII.GetBytes("PK view")), (string)Get(new Uri(notebook.BaseUri, "sections/6/data"))[0]["Formats"][0]["Content"]);
            }
        }
    }
}
