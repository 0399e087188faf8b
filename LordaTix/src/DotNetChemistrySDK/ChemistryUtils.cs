using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using MelvaRo;

namespace DotNetChemistrySDK
{
    public static class ChemDataFormats
    {
        public static int GetPPChemDataType(byte[] fileData)
        {
            if (fileData == null)
            {
                return UNKNOWN_MOLFORMAT;
            }

            if (IsCdx(fileData))
            {
                return CHEMDRAW_BINARY;
            }
            if (IsSkc(fileData))
            {
                return MDL_SKC;
            }
            if (IsRxn(fileData))
            {
                return RXNFILE_STRING;
            }
            if (IsRDFile(fileData))
            {
                return RDFILE_STRING;
            }
            if (IsCTFile(fileData))
            {
                return SDFILE_STRING;
            }

            return UNKNOWN_MOLFORMAT;
        }

        public static CTFileTypes GetCTFileType(string fileData)
        {
            if (!IsCTFile(fileData)) return CTFileTypes.Unknown;

            if (HasRDFileSignature(fileData)) return CTFileTypes.RDFile;
            if (HasRGFileSignature(fileData)) return CTFileTypes.RGFile;
            if (HasRxnFileSignature(fileData)) return CTFileTypes.RxnFile;
            if (HasSDFileSignature(fileData)) return CTFileTypes.SDFile;

            return CTFileTypes.Molfile;
        }

        public static bool IsCdx(byte[] input)
        {
            // Signature of the ChemDraw Exchange file (.cdx)
            byte[] cdxSig = Encoding.Default.GetBytes("VjCD0100");

            return ByteMatch(cdxSig, input);
        }

        public static bool IsSkc(byte[] input)
        {
            // Signature of the SiteLink file (.skc)
            // Restrict search to the first 4 bytes of the array
            byte[] skcSig = new byte[] { 0x01, 0x03, 0x00, 0x04 };

            return ByteMatch(skcSig, input);
        }

        public static bool IsRxn(byte[] input)
        {
            // Signature of the MDL Rxn-File
            byte[] rxnSig = Encoding.Default.GetBytes("$RXN");

            return ByteMatch(rxnSig, input);
        }

        public static bool IsRxn(string input)
        {
            return IsCTFile(input) && HasRxnFileSignature(input);
        }

        public static bool IsMolfile(byte[] input)
        {
            return IsMolfile(ToString(input));
        }
        public static bool IsMolfile(string input)
        {
            return IsCTFile(input) &&
                   !HasRxnFileSignature(input) &&
                   !HasSDFileSignature(input) &&
                   !HasRGFileSignature(input) &&
                   !HasRDFileSignature(input);
        }

        public static bool IsSDFile(byte[] input)
        {
            return IsSDFile(ToString(input));
        }
        public static bool IsSDFile(string input)
        {
            return IsCTFile(input) && HasSDFileSignature(input);
        }

        public static bool IsRGFile(byte[] input)
        {
            return IsRGFile(ToString(input));
        }
        public static bool IsRGFile(string input)
        {
            return IsCTFile(input) && HasRGFileSignature(input);
        }

        public static bool IsRDFile(byte[] input)
        {
            return IsRDFile(ToString(input));
        }
        public static bool IsRDFile(string input)
        {
            return IsCTFile(input) && HasRDFileSignature(input);
        }

        public static bool IsCTFile(byte[] input)
        {
            return IsCTFile(ToString(input));
        }
        public static bool IsCTFile(string input)
        {
            string pattern = @"^M  END\s*$";
            Regex myRegex = new Regex(pattern, RegexOptions.Multiline);
            return myRegex.IsMatch(input ?? string.Empty);
        }

        public static bool IsCDXML(byte[] input)
        {
            return IsCDXML(ToString(input));
        }
        public static bool IsCDXML(string input)
        {
            string pattern = @"(?i)\<CDXML";
            Regex myRegex = new Regex(pattern, RegexOptions.Singleline);
            return myRegex.IsMatch(input ?? string.Empty);
        }

        // Check for an MDL Molfile that contains an Rxn header
        private static bool HasRxnFileSignature(string input)
        {
            return input != null && input.StartsWith("$RXN");
        }

        // Check for an MDL Molfile that contains an SD file header
        private static bool HasSDFileSignature(string input)
        {
            // Each molfile or rxn file in an SD file is separated by the '$$$$' signature
            return input != null && input.Contains("$$$$");
        }

        // Check for an MDL Molfile that contains an RG file header
        private static bool HasRGFileSignature(string input)
        {
            return input != null && input.Contains("BEGIN RGROUP");
        }

        // Check for an MDL Rdfile
        private static bool HasRDFileSignature(string input)
        {
            return input != null && input.StartsWith("$RDFILE");
        }

        // Helper method to set defaults usefully
        private static string ToString(byte[] bytes, Encoding encoding = null)
        {
            if (bytes == null) return null;
            encoding = encoding ?? Encoding.UTF8;
            return encoding.GetString(bytes);
        }

        // Helper method to set defaults usefully
        private static byte[] ToBytes(string s, Encoding encoding = null)
        {
            if (s == null) return null;
            encoding = encoding ?? Encoding.UTF8;
            return encoding.GetBytes(s);
        }

        private static bool ByteMatch(byte[] pattern, byte[] input)
        {
            if (input == null || input.Length < pattern.Length) return false;
            for (int i = 0; i < pattern.Length; i++)
            {
                if (input[i] != pattern[i]) return false;
            }
            return true;
        }

        public static string CreateChemistryFile(string basePath, string fileNameStub, string inputData)
        {
            string resultData = null;
            int ppChemDataType = UNKNOWN_MOLFORMAT;
            CTFileTypes ctFileType = CTFileTypes.Unknown;

            byte[] inputBytes = null;
            if (TryFromBase64String(inputData, out inputBytes))
            {
                // File is base-64 encoded
                ppChemDataType = GetPPChemDataType(inputBytes);
                if (ppChemDataType != UNKNOWN_MOLFORMAT && ppChemDataType != CHEMDRAW_BINARY && ppChemDataType != MDL_SKC)
                {
                    // Text data
                    ctFileType = GetCTFileType(ToString(inputBytes));
                }

                resultData = Path.Combine(basePath, fileNameStub + GetFileExtension(ppChemDataType, ctFileType));
                File.WriteAllBytes(resultData, inputBytes);
            }
            else
            {
                // Plain text data
                ppChemDataType = GetPPChemDataType(ToBytes(inputData));
                if (ppChemDataType != UNKNOWN_MOLFORMAT)
                {
                    ctFileType = GetCTFileType(inputData);
                }

                resultData = Path.Combine(basePath, fileNameStub + GetFileExtension(ppChemDataType, ctFileType));
                File.WriteAllText(resultData, inputData);
            }

            return resultData;
        }

        private static string GetFileExtension(int ppChemDataType, CTFileTypes ctFileType)
        {
            switch (ppChemDataType)
            {
                case UNKNOWN_MOLFORMAT: throw new ArgumentException("File type not recognized");
                case CHEMDRAW_BINARY: return ".cdx";
                case MDL_SKC:         return ".skc";
                default:
                {
                    switch (ctFileType)
                    {
                        case CTFileTypes.RxnFile:  return ".rxn";
                        case CTFileTypes.SDFile:   return ".sdf";
                        case CTFileTypes.Molfile:  return ".mol";
                        case CTFileTypes.RDFile:   throw new ArgumentException("RDFile not supported");
                        case CTFileTypes.RGFile:   throw new ArgumentException("RGFile not supported");
                        default:                   throw new ArgumentException("File type not recognized");
                    }
                }
            }
        }

        private static bool TryFromBase64String(string input, out byte[] bytes)
        {
            bytes = null;
            try
            {
                bytes = Convert.FromBase64String(input);
                return true;
            }
            catch (ArgumentNullException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public const int UNKNOWN_MOLFORMAT  = -1;
        public const int SDFILE_STRING      =  1;
        public const int RXNFILE_STRING     =  6;
        public const int RDFILE_STRING      =  7;
        public const int CHEMDRAW_BINARY    = 14;
        public const int MDL_SKC            = 16;
    }
}
