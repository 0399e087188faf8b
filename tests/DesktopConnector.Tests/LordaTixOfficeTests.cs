using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Obtavik.DesktopConnector.Common.Message;
using Xunit;

namespace DesktopConnector.Tests
{
    /// <summary>
    /// LordaTix's Office commands, through the service and the client, with the Excel and Word stand-ins
    /// </summary>
    public partial class DesktopClientTests
    {
        [Fact]
        public void LordaTixReportsTheVersionsOfOfficeAndTheChemistryEditors()
        {
            WithBrowser(browser =>
            {
                var result = (JObject)ContentMap(Ask(browser, "execute", Command("getapplicationversion", new[] { "msexcel", "msword" })))["result"];
                Assert.Equal("16.0", (string)result["msexcel"]["version"]);
                Assert.Equal("16.0", (string)result["msword"]["version"]);

                var editors = (JObject)ContentMap(Ask(browser, "execute", Command("getapplicationversion", new[] { "chemdraw", "seltezodraw", "marvin" })))["result"];
                Assert.Equal("-1", (string)editors["chemdraw"]["version"]);
                Assert.False((bool)editors["chemdraw"]["features"]["available"]);
                Assert.Equal("-1", (string)editors["marvin"]["version"]);
                // the MDL Draw stand-in is Foundation 1.0 without Cheshire
                Assert.Equal("1.0", (string)editors["seltezodraw"]["version"]);
                Assert.False((bool)editors["seltezodraw"]["features"]["molecularWeight"]);
            });
        }

        [Fact]
        public void LordaTixOpensExcelAndWordFilesAndReportsTheirChanges()
        {
            var folder = Path.Combine(Path.GetTempPath(), "lordatix-office-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var workbook = Path.Combine(folder, "Book.xlsx");
            var document = Path.Combine(folder, "Letter.docx");
            File.WriteAllText(workbook, "workbook");
            File.WriteAllText(document, "document");
            WithBrowser(browser =>
            {
                var viewed = ContentMap(Ask(browser, "execute", Command("openexistingexcelreadonly", new[] { workbook })));
                Assert.Equal("Book.xlsx", viewed["fileName"]);
                Assert.Equal(8L, viewed["fileSize"]);

                Microsoft.Office.Interop.Excel.ExcelStandIn.UserEdits = path => File.AppendAllText(path, " edited");
                try
                {
                    var edited = ContentMap(Ask(browser, "execute", Command("openexistingexcel", new[] { workbook })));
                    Assert.Equal(true, edited["DataChanged"]);
                    Assert.Equal(15L, edited["fileSize"]);
                    Assert.Contains(((JArray)edited["attachPaths"]).Values<string>(), x => x.EndsWith(".png", StringComparison.Ordinal));
                }
                finally
                {
                    Microsoft.Office.Interop.Excel.ExcelStandIn.UserEdits = null;
                }

                Assert.Equal("Letter.docx", ContentMap(Ask(browser, "execute", Command("openexistingwordreadonly", new[] { document })))["fileName"]);
                var unchanged = ContentMap(Ask(browser, "execute", Command("openexistingword", new[] { document })));
                Assert.Equal(false, unchanged["DataChanged"]);
                Assert.Equal("Letter.docx", unchanged["fileName"]);

                Assert.Equal(Result.ResultStatus.Error, Ask(browser, "execute", Command("openexistingexcel", new[] { Path.Combine(folder, "Missing.xlsx") })).result.code);
                var missingDocument = ContentMap(Ask(browser, "execute", Command("openexistingword", new[] { Path.Combine(folder, "Missing.docx") })));
                Assert.Equal(1L, missingDocument["code"]);
                Assert.Contains("does not exist", (string)missingDocument["message"]);
            });
        }
    }
}
