using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Office.Interop.Word;

namespace Pelrizo.OfficeIntegration
{
    /// <summary>
    /// The Word counterpart of ExcelHelper.
    /// </summary>
    public class WordHelper
    {
        private const int MAXPAGES = 10;
        private const string IMAGES_FOLDER = "images";
        private const string THUMBNAILS_FOLDER = "thumbnails";
        private const string IMAGE_INFO_FILE = "image.info";

        /// <summary>
        /// Returns the version number of Word, such as 16.0, or null if Word is not installed.
        /// </summary>
        public static string GetVersion()
        {
            Application wordApp = null;
            try
            {
                wordApp = new Application();
                string wordVersion = wordApp.Version;
                Trace.WriteLine("WordHelper: Found Word version " + wordVersion, "DEBUG");
                return wordVersion;
            }
            catch (Exception e)
            {
                Trace.WriteLine("WordHelper: Word not found\r\n" + e.ToString(), "DEBUG");
                return null;
            }
            finally
            {
                if (wordApp != null)
                {
                    UnloadWord(wordApp);
                }
            }
        }

        private static void UnloadWord(Application app)
        {
            try
            {
                ((_Application)app).Quit(false, Type.Missing, Type.Missing);
            }
            catch (Exception e)
            {
                Trace.WriteLine("WordHelper: Cannot quit Word: " + e.Message, "DEBUG");
            }
            ExcelHelper.NAR(app, true);
            Thread.Sleep(100);
            GC.Collect();
        }

        /// <summary>
        /// Deletes a file if it exists; a file that cannot be deleted is left.
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("WordHelper: Cannot delete " + path + ": " + e.Message, "WARNING");
            }
        }

        /// <summary>
        /// Opens an existing Word file (a copy of it, wordtempNNNNN.ext beside it) for editing or viewing and returns
        /// the result as a map: fileName (of filePath), filePath (the copy), code (0, or 1 with message on an error),
        /// fileSize (long). Read-only, it returns once the copy is open in Word. Editable, it returns when the user
        /// has closed the copy, with DataChanged, and when the user saved changes (or setDirty) and
        /// generateImagesAndAscii, attachPaths (images/image.info with the pages' names separated by ':', then the
        /// pages as images/imageNNN.png) and thumbnailPaths (thumbnails/imageNNN.png).
        /// </summary>
        public static IDictionary<string, object> OpenExistingWordFile(string filePath, bool generateImagesAndAscii, bool readOnly,
            bool setDirty)
        {
            IDictionary<string, object> map = new Dictionary<string, object>();
            WordInterop wordInterop = null;
            try
            {
                FileInfo fi = new FileInfo(filePath);
                if (!fi.Exists)
                {
                    throw new FileNotFoundException("The Word file does not exist", filePath);
                }

                string wrkDir = fi.Directory.FullName;
                string tempPath = CreateTempPath(wrkDir, fi.Extension);
                File.Copy(filePath, tempPath);
                Trace.WriteLine(string.Format("WordHelper: Opening Word file (readonly={0}): {1}", readOnly, tempPath), "DEBUG");

                map["fileName"] = fi.Name;
                map["filePath"] = tempPath;
                map["code"] = 0;

                bool opened = false;
                WordEditCompleteEventArgs result = null;
                ManualResetEvent openedOrEnded = new ManualResetEvent(false);
                ManualResetEvent ended = new ManualResetEvent(false);

                wordInterop = new WordInterop(IntPtr.Zero, generateImagesAndAscii);
                wordInterop.WordStatusUpdate += delegate (object sender, WordEditStatusUpdateEventArgs e)
                {
                    Trace.WriteLine("WordHelper: " + e.StatusMessage, "DEBUG");
                    if (e.Ready)
                    {
                        opened = true;
                        openedOrEnded.Set();
                    }
                };
                wordInterop.WordEditComplete += delegate (object sender, WordEditCompleteEventArgs e)
                {
                    result = e;
                    ended.Set();
                    openedOrEnded.Set();
                };
                wordInterop.BeginEditDoc(tempPath, MAXPAGES, readOnly, setDirty);

                if (readOnly)
                {
                    // The document stays with the user in Word
                    openedOrEnded.WaitOne();
                    map["fileSize"] = new FileInfo(tempPath).Length;
                    if (!opened)
                    {
                        SetError(map, wordInterop, result);
                    }
                    return map;
                }

                ended.WaitOne();
                map["fileSize"] = new FileInfo(tempPath).Length;
                if (result == null || result.Error != WordEditCompleteEventArgs.WordInteropError.None)
                {
                    SetError(map, wordInterop, result);
                }
                else if (!wordInterop.DocumentChanged)
                {
                    map["DataChanged"] = false;
                }
                else
                {
                    map["DataChanged"] = true;
                    string[] imagePaths = result.RenderedPages
                        .Select(page => Path.Combine(wrkDir, IMAGES_FOLDER, string.Format("image{0:000}.png", page)))
                        .ToArray();
                    string[] thumbnailPaths = result.RenderedThumbnails
                        .Select(page => Path.Combine(wrkDir, THUMBNAILS_FOLDER, string.Format("image{0:000}.png", page)))
                        .ToArray();

                    List<string> attachPaths = new List<string>();
                    if (imagePaths.Length > 0)
                    {
                        string infoPath = Path.Combine(wrkDir, IMAGES_FOLDER, IMAGE_INFO_FILE);
                        File.WriteAllText(infoPath, string.Join(":", result.RenderedPages.Select(page => "Page " + page)));
                        attachPaths.Add(infoPath);
                        attachPaths.AddRange(imagePaths);
                    }

                    map["attachPaths"] = attachPaths.Count > 0 ? attachPaths.ToArray() : null;
                    map["thumbnailPaths"] = thumbnailPaths.Length > 0 ? thumbnailPaths : null;
                }
                wordInterop.Dispose();
            }
            catch (Exception e)
            {
                Trace.WriteLine("WordHelper: Exception in OpenExistingWordFile:\r\n" + e.ToString(), "ERROR");
                map.Clear();
                map["code"] = 1;
                map["message"] = "Exception in WordHelper.OpenExistingWordFile: " + e.Message;
            }
            return map;
        }

        private static string CreateTempPath(string wrkDir, string extension)
        {
            Random rng = new Random();
            string tempPath;
            do
            {
                tempPath = Path.Combine(wrkDir, "wordtemp" + rng.Next(100000).ToString() + extension);
            }
            while (File.Exists(tempPath));
            return tempPath;
        }

        private static void SetError(IDictionary<string, object> map, WordInterop wordInterop, WordEditCompleteEventArgs result)
        {
            List<string> lines = new List<string>() { "Error in WordHelper.OpenExistingWordFile" };
            if (result != null && result.Error == WordEditCompleteEventArgs.WordInteropError.MissingRequirement)
            {
                lines.Add("Word is not available, or cannot export documents to XPS");
            }
            if (wordInterop.LastException != null)
            {
                lines.Add(wordInterop.LastException.Message);
            }
            map["code"] = 1;
            map["message"] = string.Join("<br/>\r\n", lines);
            map["DataChanged"] = false;
        }
    }
}
