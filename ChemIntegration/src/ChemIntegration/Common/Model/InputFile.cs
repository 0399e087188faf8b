/*
 * Wraps a path to a chemistry structure file, classifying it by extension once at construction and
 * reading its contents from disk on each request. The extension flags gate the emptiness checks:
 * the molfile check parses the counts line, the reaction check scans the text for molecule blocks,
 * and the combined check picks whichever applies. Hashing reopens the file on every call and
 * returns an uppercase hex SHA-256 digest.
 */
using System;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.Security.Cryptography;

namespace ChemIntegration.Common.Model
{
    public class InputFile 
    {
        /// <summary>
        /// Rejects null and empty paths, then sets the flags by case-insensitive suffix match; the
        /// suffixes are distinct, so an accepted path has exactly one flag true and any other
        /// extension throws.
        /// </summary>
        public InputFile(string path)
        {
            if (path == null) {
                throw new ArgumentNullException ("path");
            }

            if (string.IsNullOrEmpty (path)) {
                throw new ArgumentException ("Invalid path: empty string");
            }

            IsSkcFile = path.EndsWith (".skc", StringComparison.OrdinalIgnoreCase);
            IsCdxFile = path.EndsWith (".cdx", StringComparison.OrdinalIgnoreCase);
            IsCdxmlFile = path.EndsWith (".cdxml", StringComparison.OrdinalIgnoreCase);
            IsMrvFile = path.EndsWith (".mrv", StringComparison.OrdinalIgnoreCase);
            IsMolFile = path.EndsWith (".mol", StringComparison.OrdinalIgnoreCase);
            IsRxnFile = path.EndsWith (".rxn", StringComparison.OrdinalIgnoreCase);

            if (!IsSkcFile && !IsCdxFile && !IsCdxmlFile && !IsMolFile && !IsRxnFile && !IsMrvFile) {
                throw new ArgumentException ("Invalid path: unrecognized file extension: \"" + path);
            }

            Path = path;

        }

        public string Path { get; private set; }
        public bool IsSkcFile { get; private set; }
        public bool IsCdxFile { get; private set; }
        public bool IsCdxmlFile { get; private set; }
        public bool IsMrvFile { get; private set; }
        public bool IsMolFile { get; private set; }
        public bool IsRxnFile { get; private set; }

        public string GetFolder() {
            return System.IO.Path.GetDirectoryName (Path);
        }

        public string GetText() {
            return File.ReadAllText (Path);
        }
            
        public string[] GetLines() {
            return File.ReadAllLines (Path);
        }

        public byte[] GetBytes() {
            return File.ReadAllBytes (Path);
        }

        public bool IsEmptyMolfile() {
            if (!IsMolFile)
                return false;

            try {
                var lines = GetLines ();
                var counts = lines [3];
                int numBonds;

                // V2000 counts lines use fixed three-character fields: for "  0  0  0 ... V2000"
                // the first field "  0" parses to 0, since int.Parse allows surrounding spaces, so
                // the file counts as empty.
                if (counts.Trim ().EndsWith ("V2000")) {
                    numBonds = int.Parse (counts.Substring (0, 3));
                } else {
                    // Otherwise V3000 is assumed: "M  V30 COUNTS 5 4 0 0 0" splits into M, V30,
                    // COUNTS, 5, ..., so index 3 is the first number after COUNTS, here 5.
                    var vstr = lines.First (x => x.StartsWith ("M  V30 COUNTS"));
                    numBonds  = int.Parse (Regex.Split (vstr, "\\s+") [3]);
                }

                return numBonds == 0;
            } catch (Exception) {

            }

            return false;
        }

        /// <summary>
        /// True only for a .rxn file with no $MOL, BEGIN REACTANT or BEGIN PRODUCT marker; read
        /// errors from GetText propagate.
        /// </summary>
        public  bool IsEmptyRxnfile() {
            var molRx = new Regex (@"\$MOL|BEGIN REACTANT|BEGIN PRODUCT");
            return IsRxnFile && !molRx.IsMatch (GetText ());
        }

        public bool IsEmptyMolOrRxnfile() {
            return IsMolFile && IsEmptyMolfile () || IsRxnFile && IsEmptyRxnfile ();
        }

        public string GetHash() {
            return GetHash (Path);
        }

        /// <summary>
        /// Any failure to open or read the file yields an empty string rather than an exception.
        /// </summary>
        public static string GetHash(string filePath) {
            try {
                return GetSha256 (filePath);
            } catch (Exception) {
                return string.Empty;
            }

        }

        static string GetSha256(string filePath) {
            using (var stream = File.OpenRead (filePath))
            return GetSha256 (stream);
        }

        static string GetSha256Buffered(string filePath, int bufferSize = 65536) {
            using (var stream = new BufferedStream(File.OpenRead(filePath), bufferSize))
                return GetSha256 (stream);
        }

        static string GetSha256(Stream stream) {
            var sha256 = new SHA256Managed();
            var hash = sha256.ComputeHash(stream);
            return BitConverter.ToString(hash).Replace("-", String.Empty); 
        }

    }
}
