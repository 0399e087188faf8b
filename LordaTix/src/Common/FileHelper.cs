/*
 * Lets a caller pick a file through a select-file action and get back its path or its base64
 * contents, and writes byte or base64 data out as files. Comma-separated filter strings are split
 * into arrays and passed as a JSON array under "params" to a SelectFileAction, which is run
 * through RunInNewThread. The chosen path is then read back from the action's ContentMap under
 * "filePath". Reading gives null for an empty path, while read and write errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using Obtavik.DesktopConnector.Common.Message;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LordaTix.Common
{
    public static class FileHelper
    {
        public static string SelectFilePath(string fileFilter)
        {
            // "jpg,png" becomes two filters, and a null filter string becomes an empty array.
            // Entries are not trimmed, so "a, b" keeps the space in " b".
            var filters = fileFilter == null ? new string[] { } : fileFilter.Split(',');
            return FileHelper.SelectFilePath(filters);
        }

        public static string SelectFilePath(string[] fileFilter)
        {
            var selectFileAction = FileHelper.GetSelectFileAction(fileFilter);
            // The path is read only after this call returns; when ContentMap has no "filePath"
            // entry, the empty-string default is returned.
            selectFileAction.RunInNewThread(true);
            return selectFileAction.ContentMap.GetValue("filePath", string.Empty);
        }

        public static string SelectAndGetFileBase64(string fileFilter)
        {
            var filters = fileFilter == null ? new string[] { } : fileFilter.Split(',');
            return SelectAndGetFileBase64(filters);
        }
        public static string SelectAndGetFileBase64(string fileFilter, out string filePath)
        {
            var filters = fileFilter == null ? new string[] { } : fileFilter.Split(',');
            return SelectAndGetFileBase64(filters, out filePath);
        }
        public static string SelectAndGetFileBase64(string[] fileFilter)
        {
            var filePath = String.Empty;
            return SelectAndGetFileBase64(fileFilter, out filePath);
        }
        public static string SelectAndGetFileBase64(string[] fileFilter, out string filePath)
        {
            // An empty path skips reading and yields an empty string, whereas GetFileBase64 called
            // directly with an empty path yields null.
            filePath = FileHelper.SelectFilePath(fileFilter);
            if (!string.IsNullOrEmpty(filePath))
            {
                return GetFileBase64(filePath);
            }

            return string.Empty;
        }

        public static string GetFileBase64(string filePath)
        {
            var fileData = GetFileData(filePath);
            if (fileData != null)
            {
                return Convert.ToBase64String(fileData);
            }

            return null;
        }

        public static byte[] GetFileData(string filePath)
        {
            byte[] fileData = null;
            if (!string.IsNullOrEmpty(filePath))
            {
                try
                {
                    // Errors are traced and then rethrown, so callers still see the original
                    // exception; only a null or empty path turns into a null result.
                    fileData = File.ReadAllBytes(filePath);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("FileHelper.GetFileData exception: " + ex.ToString(), "ERROR");
                    throw;
                }
            }

            return fileData;
        }

        /// <summary>
        /// Returns the full filePath of the newly created file.
        /// </summary>
        public static string CreateFile(string folderPath, string fileName, byte[] fileData)
        {
            var filePath = Path.Combine(folderPath, fileName);
            // A null array writes an empty file instead of throwing, and File.WriteAllBytes
            // overwrites any file already at the combined path.
            File.WriteAllBytes(filePath, (fileData ?? new byte[] { }));
            return filePath;
        }

        /// <summary>
        /// Returns the full filePath of the newly created file.
        /// </summary>
        public static string CreateFileFromBase64(string folderPath, string fileName, string base64data)
        {
            // Null data creates an empty file, while malformed base64 throws FormatException
            // before any file is written.
            var fileData = base64data == null ? new byte[] { } : Convert.FromBase64String(base64data);
            return FileHelper.CreateFile(folderPath, fileName, fileData);
        }

        private static ActionBase GetSelectFileAction(string[] fileFilter)
        {
            var dict = new Dictionary<string,object>();
            // The filters travel as a JArray under "params", the shape ActionParams.Parse reads
            // into ParamList.
            var jArray = JArray.FromObject(fileFilter);
            dict.Add("params", jArray);

            // The action gets an empty id and no request or callback; its outcome is read only
            // from its ContentMap after it runs.
            return new SelectFileAction(Guid.Empty, null, null, dict);
        }
    }
}
