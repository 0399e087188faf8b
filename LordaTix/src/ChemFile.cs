using System;
using System.IO;
using System.Text;
using Pelrizo.ElnAPI.Models.Constants;
using PPChemAPIIntegration;
using MelvaRo;

namespace LordaTix
{
    public static class ChemFile
    {
        /// <summary>
        /// Convert byte array to string using optional encoding
        /// </summary>
        /// <param name="bytes">byte array to convert to string</param>
        /// <param name="encoding">Encoding to use to convert string to bytes (default is UTF8)</param>
        /// <returns>string from bytes</returns>
        private static string ToString(byte[] bytes, Encoding encoding = null)
        {
            if (bytes == null)
            {
                return null;
            }

            var effectiveEncoding = encoding ?? Encoding.UTF8;
            return effectiveEncoding.GetString(bytes);
        }

        /// <summary>
        /// Convert string to byte array for a string using UTF-8
        /// </summary>
        /// <param name="s">string to convert</param>
        /// <param name="encoding">Encoding to use to convert string to bytes (default is UTF8)</param>
        /// <returns></returns>
        private static byte[] ToBytes(string s, Encoding encoding = null)
        {
            if (s == null)
            {
                return null;
            }

            var effectiveEncoding = encoding ?? Encoding.UTF8;
            return effectiveEncoding.GetBytes(s);
        }

        /// <summary>
        /// Create a file of the specified type.
        /// </summary>
        /// <param name="basePath">The directory base path to write the file.</param>
        /// <param name="fileNameStub">The partial file name minus and extension to write the file.</param>
        /// <param name="inputData">The input data to write in the file.</param>
        /// <returns>The fully qualified file path of the created file</returns>
        public static string CreateChemistryFile(string basePath, string fileNameStub, string inputData)
        {
            DateTime creationDateTime;
            return CreateChemistryFile(basePath, fileNameStub, inputData, out creationDateTime);
        }

        /// <summary>
        /// Create a file of the specified type.
        /// </summary>
        /// <param name="basePath">The directory base path to write the file.</param>
        /// <param name="fileNameStub">The partial file name minus and extension to write the file.</param>
        /// <param name="inputData">The input data to write in the file.</param>
        /// <param name="creationDateTime">DateTime is file write time.</param>
        /// <returns>The fully qualified file path of the created file</returns>
        public static string CreateChemistryFile(string basePath, string fileNameStub, string inputData, out DateTime creationDateTime)
        {
            string path = null;
            int ppchemType = -1;
            var ctFileType = CTFileTypes.Unknown;

            // Is the input data base64 encoded?
            // if not we'll assume it's native rather then write the raw base64 data
            byte[] bytes;
            if (TryFromBase64String(inputData, out bytes))
            {
                ppchemType = ChemDataFormats.GetPPChemDataType(bytes);
                if (ppchemType != -1 && ppchemType != (int)PPChem.Both && ppchemType != (int)PPChem.Cdx && ppchemType != (int)PPChem.Skc && ppchemType != (int)PPChem.JupCdx)
                {
                    ctFileType = ChemDataFormats.GetCTFileType(ToString(bytes));
                }

                path = Path.Combine(basePath, fileNameStub + GetFileExtension(ppchemType, ctFileType));
                File.WriteAllBytes(path, bytes);
            }
            else
            {
                ppchemType = ChemDataFormats.GetPPChemDataType(ToBytes(inputData));
                if (ppchemType != -1 && ppchemType != (int)PPChem.Both && ppchemType != (int)PPChem.JupCdx)
                {
                    ctFileType = ChemDataFormats.GetCTFileType(inputData);
                }

                path = Path.Combine(basePath, fileNameStub + GetFileExtension(ppchemType, ctFileType));
                File.WriteAllText(path, inputData);
            }
            creationDateTime = File.GetLastWriteTime(path);
            return path;
        }

        /// <summary>
        /// Get the file extension of the associated file type.
        /// </summary>
        /// <param name="ppChemDataType">A ppchem data type</param>
        /// <param name="ctFileType">A ctfile type</param>
        /// <returns>A file extension for the specified file type</returns>
        private static string GetFileExtension(int ppChemDataType, CTFileTypes ctFileType)
        {
            switch (ppChemDataType)
            {
                case (int)PPChem.Cdx:
                    {
                        return ".cdx";
                    }
                case (int)PPChem.Both:
                    {
                        return ".cdxml";
                    }
                case (int)PPChem.Skc:
                    {
                        return ".skc";
                    }
                case (int)PPChem.Castorepam:
                    {
                        return ".mrv";
                    }
            }

            // If we didn't determine the file type from the chem data type look at the ctfiletype next.
            switch (ctFileType)
            {
                case CTFileTypes.RxnFile:
                    {
                        return ".rxn";
                    }
                case CTFileTypes.SDFile:
                    {
                        return ".sdf";
                    }
                case CTFileTypes.Molfile:
                    {
                        return ".mol";
                    }
                case CTFileTypes.RDFile:
                    {
                        throw new ArgumentException("RDFile not supported");
                    }
                case CTFileTypes.RGFile:
                {
                    throw new ArgumentException("RGFile not supported");
                }
            }
            // Ok we've tried everything and we failed... possibly because we didn't know how to read the format at all...
            throw new ArgumentException("File type not recognized");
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
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

}
