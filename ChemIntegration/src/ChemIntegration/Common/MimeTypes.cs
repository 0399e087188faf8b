namespace ChemIntegration.Common
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using PPChemAPIIntegration;

    /// <summary>
    /// The MIME types of the notebook's chemistry, image and Office contents, told from the contents themselves
    /// </summary>
    public static class MimeTypes
    {
        private const string CDX = "chemical/x-cdx";
        private const string CDXML = "chemical/x-cdxml";
        private const string MARVIN = "chemical/x-chemaxon-marvinfile";
        private const string CML = "chemical/x-cml";
        private const string SKC = "chemical/x-mdl-isis";
        private const string MOLFILE = "chemical/x-mdl-molfile";
        private const string RXNFILE = "chemical/x-mdl-rxnfile";
        private const string SDFILE = "chemical/x-mdl-sdfile";
        private const string RDFILE = "chemical/x-mdl-rdfile";

        private const string DOCX = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
        private const string DOC = "application/msword";
        private const string XLSX = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        private const string XLS = "application/vnd.ms-excel";

        public static readonly string[] MSWordMimetypes = { DOCX, DOC };
        public static readonly string[] MSExcelMimetypes = { XLSX, XLS };

        private static readonly Dictionary<string, string> Extensions = new Dictionary<string, string>
        {
            { CDX, ".cdx" }, { CDXML, ".cdxml" }, { MARVIN, ".mrv" }, { CML, ".cml" }, { SKC, ".skc" }, { MOLFILE, ".mol" },
            { RXNFILE, ".rxn" }, { SDFILE, ".sdf" }, { RDFILE, ".rdf" }, { DOCX, ".docx" }, { DOC, ".doc" }, { XLSX, ".xlsx" },
            { XLS, ".xls" }, { "image/png", ".png" }, { "image/jpeg", ".jpg" }, { "image/gif", ".gif" }, { "image/bmp", ".bmp" },
            { "image/tiff", ".tif" }, { "image/x-emf", ".emf" }, { "image/x-wmf", ".wmf" },
        };

        public static string GetImageMimeType(byte[] data, string defaultMimeType)
        {
            if (StartsWith(data, 0x89, 0x50, 0x4E, 0x47))
                return "image/png";
            if (StartsWith(data, 0xFF, 0xD8, 0xFF))
                return "image/jpeg";
            if (StartsWith(data, 0x47, 0x49, 0x46, 0x38))
                return "image/gif";
            if (StartsWith(data, 0x42, 0x4D))
                return "image/bmp";
            if (StartsWith(data, 0x49, 0x49, 0x2A, 0x00) || StartsWith(data, 0x4D, 0x4D, 0x00, 0x2A))
                return "image/tiff";
            if (StartsWith(data, 0x01, 0x00, 0x00, 0x00) && data.Length > 44 && Encoding.ASCII.GetString(data, 40, 4) == " EMF")
                return "image/x-emf";
            if (StartsWith(data, 0xD7, 0xCD, 0xC6, 0x9A))
                return "image/x-wmf";
            return defaultMimeType;
        }

        public static string GetChemistryMimeType(byte[] data, string defaultMimeType)
        {
            if (ChemDataFormats.IsCdx(data))
                return CDX;
            if (ChemDataFormats.IsSkc(data))
                return SKC;
            return data == null ? defaultMimeType : GetChemistryMimeType(Encoding.UTF8.GetString(data), defaultMimeType);
        }

        public static string GetChemistryMimeType(string content, string defaultMimeType)
        {
            if (string.IsNullOrEmpty(content))
                return defaultMimeType;
            if (ChemDataFormats.IsCDXML(content))
                return CDXML;
            if (ChemDataFormats.IsMrvCml(content))
                return MARVIN;
            if (content.TrimStart().StartsWith("<") && content.IndexOf("<cml", System.StringComparison.OrdinalIgnoreCase) >= 0)
                return CML;
            if (ChemDataFormats.IsRxn(content))
                return RXNFILE;
            if (ChemDataFormats.IsRDFile(content))
                return RDFILE;
            if (ChemDataFormats.IsSDFile(content))
                return SDFILE;
            if (ChemDataFormats.IsCTFile(content))
                return MOLFILE;
            return defaultMimeType;
        }

        /// <summary>
        /// Office Open XML (a zip) is .docx; the older compound file is .doc
        /// </summary>
        public static string GetWordMimeType(byte[] data)
        {
            return IsCompoundFile(data) ? DOC : DOCX;
        }

        public static string GetExcelMimeType(byte[] data)
        {
            return IsCompoundFile(data) ? XLS : XLSX;
        }

        public static string GetWordFileExtension(byte[] data)
        {
            return GetFileExtension(GetWordMimeType(data), null);
        }

        public static string GetExcelFileExtension(byte[] data)
        {
            return GetFileExtension(GetExcelMimeType(data), null);
        }

        public static string GetFileExtension(string mimeType, string defaultExtension)
        {
            string extension;
            return mimeType != null && Extensions.TryGetValue(mimeType, out extension) ? extension : defaultExtension;
        }

        private static bool IsCompoundFile(byte[] data)
        {
            return StartsWith(data, 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1);
        }

        private static bool StartsWith(byte[] data, params byte[] signature)
        {
            return data != null && data.Length >= signature.Length && signature.Select((x, i) => data[i] == x).All(x => x);
        }
    }
}
