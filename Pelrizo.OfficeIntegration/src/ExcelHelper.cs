using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Office.Interop.Excel;

namespace Pelrizo.OfficeIntegration
{
    public class ExcelHelper
    {
        /// <summary>
        /// Returns the version number of Excel, such as 15.0.4569.1515, or null if Excel is not installed.
        /// </summary>
        /// <returns></returns>
        public static string GetVersion()
        {
            try
            {
                Application excelApp = new Application();
                excelApp.Visible = false;
                string excelVersion = excelApp.Version;
                Trace.WriteLine("ExcelHelper: Found Excel version " + excelVersion, "DEBUG");
                // Quitting and releasing here comes before the return, so the version string is
                // already copied out of the COM object.
                UnloadExcel(excelApp);
                excelApp = null;
                return excelVersion;
            }
            catch (Exception e)
            {
                Trace.WriteLine("ExcelHelper: Excel not found\r\n" + e.ToString(), "DEBUG");
                return null;
            }
        }

        private static void UnloadExcel(Application app)
        {
            app.Quit();
            NAR(app, true);
            app = null;
            System.Threading.Thread.Sleep(100);
            GC.Collect();
        }

        /// <summary>
        /// ReleaseComObject returns the remaining reference count. With final set, a count of 3
        /// takes three calls (2, 1, 0). If it throws, for example for a non-COM object, the last
        /// count is returned, or 0 if the first call failed.
        /// </summary>
        public static int NAR(object o, bool final = false)
        {
            int rtn = 0;
            try
            {
                do
                {
                    rtn = System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
                } while (final && rtn > 0);
            }
            catch { }
            finally
            {
                o = null;
            }
            return rtn;
        }

        /// <summary>
        /// Opens and edits an existing Excel file and returns the result as a map.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="generateImages"></param>
        /// <param name="readOnly"></param>
        public static IDictionary<string, object> OpenExistingExcelFile(string filePath, bool generateImages, bool readOnly, 
            bool setDirty, bool createNewTempCopy = true)
        {
            FileInfo fi = new FileInfo(filePath);
            string wrkDir = fi.Directory.FullName;

            string fileName = fi.Name;
            string tempPath = filePath;
            if (createNewTempCopy)
            {
                Random rng = new Random();
                // Next(100000) gives 0 to 99999, so a .xlsx input becomes something like
                // exceltemp4217.xlsx. File.Copy throws if that name exists, and because this runs
                // before the try, the exception reaches the caller.
                tempPath = Path.Combine(wrkDir, "exceltemp" + rng.Next(100000).ToString() + Path.GetExtension(filePath));
                File.Copy(filePath, tempPath);
            }
            Trace.WriteLine(string.Format("ExcelHelper: Opening Excel file (readonly={0}): {1}", readOnly, tempPath), "DEBUG");
            IDictionary<string, object> map = new Dictionary<string, object>();
            try
            {
                // fileName keeps the original name, while filePath points at the working copy.
                map["fileName"] = fileName;
                map["filePath"] = tempPath;
                map["code"] = 0;
                ExcelStarterForm esf = new ExcelStarterForm(10, readOnly, setDirty, wrkDir, tempPath, generateImages);
                // Show is modeless and returns at once, so read-only calls record only the current
                // size and never set DataChanged or attachPaths.
                if (readOnly)
                {
                    FileInfo info = new FileInfo(tempPath);
                    long fileSize = info.Length;
                    map["fileSize"] = fileSize;
                    esf.Show();
                }
                else
                {
                    // ShowDialog blocks until the form closes, so the size and image files read
                    // below reflect the finished session.
                    esf.ShowDialog();
                    esf.Dispose();

                    map["fileSize"] = new FileInfo(tempPath).Length;                    
                    string images_path = Path.Combine(wrkDir, "images");
                    List<string> final_list = new List<string>();

                    // Find out if some text of the document has changed and needs to be displayed in the cell value
                    string[] infos = Directory.Exists(images_path) ? Directory.GetFiles(images_path, "image.info") : new string[0];
                    // Only the first image.info is taken, and it is placed ahead of every png in
                    // attachPaths.
                    if (infos.Length > 0) {
                        final_list.Add(infos[0]);
                        map["DataChanged"] = true;
                    }
                    else {
                        map["DataChanged"] = false;
                    }

                    // Find out if any image has been modified and needs to be uploaded again
                    string[] paths = Directory.Exists(images_path) ? Directory.GetFiles(images_path, "*.png") : new string[0];
                    // String.CompareTo is culture-sensitive, so image10.png sorts before
                    // image2.png.
                    Array.Sort(paths, delegate (string a, string b) {
                        return a.CompareTo(b);
                    });
                    foreach (string path in paths)
                    {
                        final_list.Add(path);
                    }

                    // Callers get null rather than an empty array when nothing was found.
                    map["attachPaths"] = final_list.Count > 0 ? final_list.ToArray() : null;
                }

                // Retrieve messasge (e.g. warning message) from ExcelStarter process
                string message_path = Path.Combine(wrkDir, "message.txt");
                // message.txt is checked in both modes. A first line of NO_CHANGES overrides
                // DataChanged, and other first lines are ignored.
                if (File.Exists(message_path)) {
                    List<string> list = new List<string>(File.ReadAllLines(message_path)) ?? new List<string>();
                    string first_line = list.Count > 0 ? list[0] : string.Empty;
                    // For lines ["ERROR_GENERAL", "Sheet locked"], the message becomes "Error in
                    // ExcelHelper.OpenExistingExcelFile<br/>\r\nSheet locked" and code is set to
                    // 1.
                    if (first_line == "ERROR_GENERAL") {
                        list[0] = "Error in ExcelHelper.OpenExistingExcelFile";
                        string message = string.Join("<br/>\r\n", list);
                        map["code"] = 1;
                        map["message"] = message;
                        map["DataChanged"] = false;
                    }
                    else if (first_line == "NO_CHANGES") {
                        map["DataChanged"] = false;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("ExcelHelper: Exception in OpenExistingExcelFile:\r\n" + e.ToString(), "ERROR");
                // Clearing the map drops keys set before the failure, so only code and message
                // remain.
                map.Clear();
                map["code"] = 1;
                map["message"] = "Exception in ExcelHelper.OpenExistingExcelFile: " + e.Message;
            }
            return map;
        }
    }
}
