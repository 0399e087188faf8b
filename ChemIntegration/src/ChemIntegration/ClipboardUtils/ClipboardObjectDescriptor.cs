/*
 * Identifies which chemical editor placed an embedded object on the clipboard. GetClsID reads the
 * object's class ID from the OLE "Object Descriptor" format, GetProgID looks that ID up under
 * HKLM's Wow6432Node CLSID keys, and GetChemEditorType matches the ProgID text. A null at any step
 * ends as EditorType.Unknown.
 */
using ChemIntegration.Common.Model;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows.Forms;

namespace ChemIntegration.ClipboardUtils
{
    public static class ClipboardObjectDescriptor
    {
        public static Guid? GetClsID(IDataObject dataObject)
        {
            var oData = dataObject.GetData("Object Descriptor");
            if (null == oData) return null;

            var oDataStream = oData as MemoryStream;
            if (null == oDataStream) return null;

            // The descriptor starts with a 4-byte size field, which is read and discarded,
            // followed by the 16-byte CLSID.
            var reader = new BinaryReader(oDataStream);
            var iSize = reader.ReadInt32();
            var clsidBytes = reader.ReadBytes(16);

            return new Guid(clsidBytes);
        }

        public static String GetProgID(IDataObject dataObject)
        {
            String sProgId = null;

            var clsid = GetClsID(dataObject);

            if (clsid != null)
            {
                // Guid.ToString yields the hyphenated form without braces, so braces are added to
                // match the registry key name.
                var editorRegPath = "Software\\Classes\\Wow6432Node\\CLSID\\{" + clsid.ToString() + "}";
                using (var editorProgIDKey = Registry.LocalMachine.OpenSubKey(editorRegPath))
                if (null != editorProgIDKey)
                {
                    using (var progIDKey = editorProgIDKey.OpenSubKey("ProgID"))
                    if (null != progIDKey)
                    {
                        // An empty name reads the key's default value. A missing default becomes
                        // an empty string, which later maps to Unknown.
                        var val = progIDKey.GetValue(String.Empty);
                        sProgId = val == null ? String.Empty : val.ToString();
                    }
                }
            }

            return sProgId;
        }

        public static EditorType GetChemEditorType(IDataObject dataObject)
        {
            String progId = GetProgID(dataObject);

            // Null here means there was no descriptor, no CLSID key or no ProgID subkey.
            if (null == progId) return EditorType.Unknown;

            // This is a case-sensitive substring test, so any ProgID containing "ChemDraw" counts.
            // It is checked before "MDLDraw".
            if (progId.Contains("ChemDraw"))
            {
                return EditorType.ChemDraw;
            }
            else if (progId.Contains("MDLDraw"))
            {
                return EditorType.Symyx;
            }

            return EditorType.Unknown;
        }
    }
}
