using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Pelrizo.ElnAPI.Models.Helpers;

namespace PPChemAPIIntegration
{
    /// <summary>
    /// Contains constants and static helper methods for different chemistry data formats
    /// used in PPChem API integration.
    /// </summary>
    public static class ChemDataFormats
    {
        public const int UNKNOWN_MOLFORMAT = -1;

        //MDL CTFile formats
        public const int SDFILE_STRING = 1;
        public const int RXNFILE_STRING = 6;
        public const int RDFILE_STRING = 7;

        //SKC clipboard format. See http://www.chemaxon.com/jchem/doc/dev/java/api/chemaxon/struc/io/SKCFormat.html
        public const int MDL_SKC = 16;

        //ChemDraw clipboard formats
        public const int CHEMDRAW_BINARY = 14;
        public const int CHEMDRAW_CDXML = 999;

        //Marvin clipboard formats
        public const int MARVIN_CML = 998;

        /// <summary>
        /// Returns the ChemData type identifier.
        /// </summary>
        /// <param name="fileData">byte[] data</param>
        /// <returns>int representing the data type in ChemData format</returns>
        public static int GetPPChemDataType(byte[] fileData)
        {
            if (fileData == null)
                return UNKNOWN_MOLFORMAT;
            if (IsCdx(fileData))
                return CHEMDRAW_BINARY;
            if (IsCDXML(fileData))
                return CHEMDRAW_CDXML;
            if (IsMrvCml(fileData))
                return MARVIN_CML;
            if (IsSkc(fileData))
                return MDL_SKC;
            if (IsRxn(fileData))
                return RXNFILE_STRING;
            if (IsRDFile(fileData))
                return RDFILE_STRING;
            if (IsCTFile(fileData))
                return SDFILE_STRING;
            return UNKNOWN_MOLFORMAT;
        }

        public static MelvaRo.CTFileTypes GetCTFileType(string fileData)
        {
            if (!IsCTFile(fileData))
                return MelvaRo.CTFileTypes.Unknown;
            if (HasRDFileSignature(fileData))
                return MelvaRo.CTFileTypes.RDFile;
            if (HasRGFileSignature(fileData))
                return MelvaRo.CTFileTypes.RGFile;
            if (HasRxnFileSignature(fileData))
                return MelvaRo.CTFileTypes.RxnFile;
            if (HasSDFileSignature(fileData))
                return MelvaRo.CTFileTypes.SDFile;
            return MelvaRo.CTFileTypes.Molfile;
        }

        /// <summary>
        /// Checks if the input is a ChemDraw binary structure.
        /// </summary>
        /// <param name="input">Input structure</param>
        /// <returns>Boolean value indicating if the structure is in Cdx format</returns>
        public static bool IsCdx(byte[] input)
        {
            //VjCD0100 //as char array

            var signature = System.Text.Encoding.Default.GetBytes("VjCD0100");
            return ByteMatch(signature, input);
        }

        /// <summary>
        /// Checks if the input is an ISIS SKC structure.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsSkc(byte[] input)
        {
            // 0x01 0x03 0x00 0x04 //This is not a what an SDFile might start with
            var signature = new byte[] { 1, 3, 0, 4 };
            return ByteMatch(signature, input);
        }

        /// <summary>
        /// Checks if the input is an MDL Rxn file format.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsRxn(byte[] input)
        {
            var signature = System.Text.Encoding.Default.GetBytes("$RXN");
            return ByteMatch(signature, input);
        }

        /// <summary>
        /// Checks if the input is an MDL RXN file format.
        /// </summary>
        /// <param name="input">Input string</param>
        /// <returns></returns>
        public static bool IsRxn(string input)
        {
            return IsCTFile(input) && HasRxnFileSignature(input);
        }

        /// <summary>
        /// Checks if the input is a molfile.
        /// </summary>
        /// <param name="input">Input could be a byte[] to be converted into a string using the default 
        /// UTF8 encoding. Alternatively, it could be a string value already.</param>
        /// <returns></returns>
        public static bool IsMolfile(byte[] input)
        {
            return IsMolfile(ToString(input));
        }

        /// <summary>
        /// Checks if the input is a molfile.
        /// </summary>
        /// <param name="input">Input should be a single molecule only</param>
        /// <returns>Input is a molfile or not</returns>
        public static bool IsMolfile(string input)
        {
            return IsCTFile(input)
                    &&
                    (!HasRxnFileSignature(input)
                     &&
                     !HasSDFileSignature(input)
                     &&
                     !HasRGFileSignature(input)
                     &&
                     !HasRDFileSignature(input));
        }

        /// <summary>
        /// Checks if the input is an SDFile.
        /// </summary>
        /// <param name="input">Input could be a byte[] to be converted into a string using the default 
        /// UTF8 encoding. Alternatively, it could be a string value already.</param>
        /// <returns>Input is an SDFile or not</returns>
        public static bool IsSDFile(byte[] input)
        {
            return IsSDFile(ToString(input));
        }

        /// <summary>
        /// Checks if the input is an SDFile.
        /// </summary>
        /// <returns>Is the input string an SDFile or not</returns>
        public static bool IsSDFile(string input)
        {
            return IsCTFile(input) && HasSDFileSignature(input);
        }

        /// <summary>
        /// Checks if the input is an RGFile.
        /// </summary>
        /// <param name="input">Input could be a byte[] to be converted into a string using the default 
        /// UTF8 encoding. Alternatively, it could be a string value already.</param>
        /// <returns>Input is a RGFile or not</returns>
        public static bool IsRGFile(byte[] input)
        {
            return IsRGFile(ToString(input));
        }

        /// <summary>
        /// Checks if the input is an RGFile.
        /// </summary>
        /// <returns>Input is a RGFile or not</returns>
        public static bool IsRGFile(string input)
        {
            return IsCTFile(input) && HasRGFileSignature(input);
        }

        /// <summary>
        /// Checks if the input is an RDFile.
        /// </summary>
        /// <param name="input">Input could be a byte[] to be converted into a string using the default 
        /// UTF8 encoding. Alternatively, it could be a string value already.</param>
        /// <returns>Input is a RDFile or not</returns>
        public static bool IsRDFile(byte[] input)
        {
            return IsRDFile(ToString(input));
        }

        /// <summary>
        /// Checks if the input is an RDFile.
        /// </summary>
        /// <returns>Input is a RDFile or not</returns>
        public static bool IsRDFile(string input)
        {
            return IsCTFile(input) && HasRDFileSignature(input);
        }

        /// <summary>
        /// Checks if the input is a ctab format.
        /// </summary>
        /// <param name="input">Input could be a byte[] to be converted into a string using the default 
        /// UTF8 encoding. Alternatively, it could be a string value already.</param>
        /// <returns>Input is a ctab format or not</returns>
        public static bool IsCTFile(byte[] input)
        {
            return IsCTFile(ToString(input));
        }

        /// <summary>
        /// Checks if the input is a ctab format.
        /// </summary>
        /// <param name="input">Input could be a byte[] to be converted into a string using the default 
        /// UTF8 encoding. Alternatively, it could be a string value already.</param>
        /// <returns></returns>
        public static bool IsCTFile(string input)
        {
            var molFormat = @"^M  END\s*$";
            var regex = new Regex(molFormat, RegexOptions.Multiline);
            return regex.IsMatch(input ?? string.Empty);
        }


        public static bool IsCDXML(byte[] input)
        {
            return IsCDXML(ToString(input));
        }

        public static bool IsCDXML(string input)
        {
            var cdxml = "(?i)\\<CDXML";
            var regex = new Regex(cdxml, RegexOptions.Singleline);
            return regex.IsMatch(input ?? string.Empty);
        }

        public static bool IsMrvCml(byte[] input)
        {
            return IsMrvCml(ToString(input));
        }

        public static bool IsMrvCml(string input)
        {
            var mrvCml = "(?i)\\<cml.*\\<MDocument";
            var regex = new Regex(mrvCml, RegexOptions.Singleline);
            return regex.IsMatch(input ?? string.Empty);
        }

        private static bool HasRxnFileSignature(string input)
        {
            return input != null && input.StartsWith("$RXN");
        }

        private static bool HasSDFileSignature(string input)
        {
            return input != null && input.Contains("$$$$");
        }

        private static bool HasRGFileSignature(string input)
        {
            return input != null && input.Contains("BEGIN RGROUP");
        }

        private static bool HasRDFileSignature(string input)
        {
            return input != null && input.StartsWith("$RDFILE");
        }

        #region Helper Methods

        private static string ToString(byte[] bytes, Encoding encoding = null)
        {
            if (bytes == null)
                return null;
            Encoding e = encoding ?? Encoding.UTF8;
            return e.GetString(bytes);
        }

        private static bool ByteMatch(byte[] pattern, byte[] input)
        {
            if (input == null)
                return false;
            if (input.Length < pattern.Length)
                return false;

            for (int i = 0; i < pattern.Length; i++)
            {
                if (input[i] != pattern[i])
                    return false;
            }
            return true;
        }

        #endregion
    }
}
