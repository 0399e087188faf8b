using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Obtavik.DesktopConnector.Common.Message;
using Xunit;

namespace DesktopConnector.Tests
{
    public partial class DesktopClientTests
    {
        private static void Copy(IDictionary<string, object> formats)
        {
            var copy = new Thread(() =>
            {
                var data = new DataObject();
                foreach (var format in formats)
                {
                    data.SetData(format.Key, format.Value);
                }
                lock (Obtavik.DesktopConnector.DesktopClientLib.Desktop.ClipboardListener.SyncRoot)
                {
                    Clipboard.SetDataObject(data, true);
                }
            });
            copy.SetApartmentState(ApartmentState.STA);
            copy.Start();
            copy.Join();
        }

        private static ResponseMessage Paste(TestClient browser, string type)
        {
            return Ask(browser, "execute", Command("pastefromclipboard", new Dictionary<string, object> { { "type", type } }));
        }

        private static byte[] Pasted(TestClient browser, string type)
        {
            var response = Paste(browser, type);
            Assert.Equal(Result.ResultStatus.Success, response.result.code);
            return Convert.FromBase64String((string)ContentMap(response)["base64"]);
        }

        /// <summary>
        /// The clipboard's MDLCT format: each line behind its length in one byte
        /// </summary>
        private static byte[] CStyle(params string[] lines)
        {
            return lines.SelectMany(x => new[] { (byte)x.Length }.Concat(Encoding.ASCII.GetBytes(x))).ToArray();
        }

        [Fact]
        public void LordaTixPastesTheClipboardInTheRequestedFormat()
        {
            var molfile = new[] { "benzene", "  test", "", "  0  0  0  0  0  0  0  0  0  0999 V2000", "M  END" };
            var cdx = Encoding.ASCII.GetBytes("VjCD0100 stand-in drawing");
            WithBrowser(browser =>
            {
                Copy(new Dictionary<string, object>
                {
                    { DataFormats.Text, "pasted text" },
                    { DataFormats.Html, "Version:0.9\r\n<html><body><!--StartFragment--><b>bold</b><!--EndFragment--></body></html>" },
                });
                Assert.Equal("pasted text", Encoding.UTF8.GetString(Pasted(browser, "Text")));
                Assert.Equal("<b>bold</b>", Encoding.UTF8.GetString(Pasted(browser, "HTML Format")));
                var missing = Paste(browser, "SMILES");
                Assert.Equal(Result.ResultStatus.Error, missing.result.code);
                Assert.Equal("Clipboard format SMILES not found", ContentMap(missing)["message"]);
                Assert.Equal("Unknown clipboard format: Nonsense", ContentMap(Paste(browser, "Nonsense"))["message"]);

                Copy(new Dictionary<string, object>
                {
                    { "MDLCT", new MemoryStream(CStyle(molfile.Concat(new[] { "$$$$" }).ToArray())) },
                    { "MRV", "<cml><MDocument/></cml>\0left over" },
                    { "ChemDraw Interchange Format", cdx },
                });
                // Marvin's MDLCT is cut at "M  END"
                Assert.Equal(string.Join("\n", molfile), Encoding.UTF8.GetString(Pasted(browser, "CTFile")));
                Assert.Equal(CStyle(molfile), Pasted(browser, "MDLCT"));
                Assert.Equal("<cml><MDocument/></cml>", Encoding.UTF8.GetString(Pasted(browser, "MRV")));
                // no ChemDraw here to remove nested groups: the drawing comes as it was
                Assert.Equal(cdx, Pasted(browser, "ChemDraw Interchange Format"));

                // a drawing with no closing cml tag comes whole
                Copy(new Dictionary<string, object> { { "MRV", "<cml xmlns=\"http://www.chemaxon.com\"/>" } });
                Assert.Equal("<cml xmlns=\"http://www.chemaxon.com\"/>", Encoding.UTF8.GetString(Pasted(browser, "MRV")));
            });
        }

        /// <summary>
        /// Mono's clipboard carries no images, so the action's image step is called as the bitmap formats call it
        /// </summary>
        [Fact]
        public void PastedImagesArePngOrOver2MBJpegAndShrunkToTheRequestedSize()
        {
            var plugin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "products", "LordaTix", "6.2.0.0", "LordaTix.dll"));
            var type = plugin.GetType("LordaTix.PasteFromClipboardAction");
            var action = Activator.CreateInstance(type, Guid.NewGuid(), 1, (Action<Guid, int, int, int, string>)((a, b, c, d, e) => { }), "pastefromclipboard", new Dictionary<string, object>());
            var getClipboardImage = type.GetMethod("GetClipboardImage", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<Bitmap, int, bool, string> paste = (image, max, asTag) =>
            {
                getClipboardImage.Invoke(action, new object[] { image, max, max, asTag });
                return (string)((IDictionary<string, object>)type.GetProperty("ContentMap").GetValue(action))["base64"];
            };
            Func<string, Image> image64 = base64 => Image.FromStream(new MemoryStream(Convert.FromBase64String(base64)));

            using (var drawing = new Bitmap(40, 30))
            {
                var png = image64(paste(drawing, 0, false));
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, png.RawFormat);
                Assert.Equal(new Size(40, 30), png.Size);
                Assert.Equal(new Size(20, 15), image64(paste(drawing, 20, false)).Size);
                var html = Encoding.UTF8.GetString(Convert.FromBase64String(paste(drawing, 0, true)));
                Assert.StartsWith("<span id='SeltezoNotebookBodyText'><img src=\"data:image/png;base64,", html);
            }

            var random = new Random(7);
            using (var photo = new Bitmap(1000, 1000))
            {
                for (var x = 0; x < photo.Width; x++)
                {
                    for (var y = 0; y < photo.Height; y++)
                    {
                        photo.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
                    }
                }
                var jpeg = image64(paste(photo, 900, false));
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, jpeg.RawFormat);
                Assert.Equal(new Size(900, 900), jpeg.Size);
            }
        }
    }
}
