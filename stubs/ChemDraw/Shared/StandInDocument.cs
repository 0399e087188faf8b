// Stands in for the ChemDraw control's type library (the vendor's outside code, not available here), so that
// the chemistry integration (005) compiles and runs. This file is compiled into each of the six ChemDraw
// interop assemblies (Interop.ChemDrawControl12 … 18); their ChemDrawCtlClass keeps its document here.
// The stand-in cannot read chemistry: a document is the bytes of the file it was opened from, and saving it,
// in whatever format, writes those bytes.
namespace ChemDrawStandIn
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// The one document of a stand-in ChemDraw control: the bytes of the file it opened
    /// </summary>
    internal sealed class StandInDocument
    {
        private string path;
        private byte[] content;

        /// <summary>
        /// Whether a document is open
        /// </summary>
        public bool IsOpen
        {
            get { return content != null; }
        }

        /// <summary>
        /// Reads the file's bytes; true when the file exists. Whatever was open before is forgotten.
        /// </summary>
        public bool Open(string filePath)
        {
            Close();
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return false;
            }
            content = File.ReadAllBytes(filePath);
            path = Path.GetFullPath(filePath);
            return true;
        }

        /// <summary>
        /// Writes the opened bytes back to the file they came from
        /// </summary>
        public void Save()
        {
            CheckOpen();
            File.WriteAllBytes(path, content);
        }

        /// <summary>
        /// Writes the opened bytes to the given file; a missing file name saves to the opened file
        /// </summary>
        public void SaveAs(object fileName)
        {
            if (StandIn.IsMissing(fileName))
            {
                Save();
                return;
            }
            var target = fileName as string;
            if (target == null)
            {
                throw new ArgumentException("ChemDraw stand-in: the file name must be a string", "fileName");
            }
            CheckOpen();
            File.WriteAllBytes(target, content);
        }

        /// <summary>
        /// Forgets the document
        /// </summary>
        public void Close()
        {
            path = null;
            content = null;
        }

        private void CheckOpen()
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("ChemDraw stand-in: no document is open");
            }
        }
    }

    /// <summary>
    /// What the stand-in's classes share
    /// </summary>
    internal static class StandIn
    {
        /// <summary>
        /// Whether an optional COM argument was left out
        /// </summary>
        public static bool IsMissing(object value)
        {
            return value == null || value is Missing;
        }

        /// <summary>
        /// The exception of the members that the stand-in does not offer
        /// </summary>
        public static NotSupportedException NotSupported(string member)
        {
            return new NotSupportedException("ChemDraw stand-in: " + member + " is not available here");
        }

        /// <summary>
        /// The exception of Item on the stand-in's collections, which are all empty
        /// </summary>
        public static ArgumentOutOfRangeException EmptyCollection(int index)
        {
            return new ArgumentOutOfRangeException("index", index, "ChemDraw stand-in: the collection is empty");
        }

        /// <summary>
        /// An enumerator over nothing
        /// </summary>
        public static IEnumerator EmptyEnumerator()
        {
            return new object[0].GetEnumerator();
        }
    }
}
