/*
 * Wraps the ChemDraw 15 ActiveX control so that chemistry files can be converted and analysed.
 * Every public operation creates a fresh control through the nested factory, opens a file, reads
 * properties or saves to other formats, and releases the control in a finally block; no control
 * survives between calls. CreateOutputFiles writes sibling files beside the input: .cdx/.mol/.rxn
 * structure files, .molweight and .formula for a single structure, .elnreaction JSON for
 * reactions, and PNG images. Reaction components are pulled out by copying each one to the Windows
 * clipboard and reading a Compound back, after which the earlier clipboard content is restored.
 */
#define TRACE

using ChemDrawControl15;
using ChemIntegration.Common;
using ChemIntegration.Common.Model;
using Pelrizo.ElnAPI.Helper;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ChemIntegration.ChemDraw
{
    /// <summary>
    /// Implements IChemDrawPlugin for control version 15; the class holds no COM object itself, so
    /// each method pays the cost of creating and tearing down a control.
    /// </summary>
    public class ChemDrawPlugin15 : IChemDrawPlugin, IDisposable
    {
        /// <summary>
        /// Fixed at 15 to match the ChemDrawControl15 interop assembly this class is compiled
        /// against.
        /// </summary>
        public int Version { get { return 15; } }

        public ChemDrawPlugin15()
        {
        }

        #region class ChemDrawCtlFactory
        /// <summary>
        /// Central place for creating and destroying controls, so every method pairs Allocate with
        /// Release in the same way.
        /// </summary>
        private class ChemDrawCtlFactory
        {
            public static ChemDrawControl15.ChemDrawCtl Allocate()
            {
                // Each call creates a new COM instance; the caller owns it and must hand it to
                // Release, normally from a finally block.
                return new ChemDrawControl15.ChemDrawCtlClass();
            }

            public static void Release(ChemDrawControl15.ChemDrawCtl ctl)
            {
                Destroy(ctl);
            }

            /// <summary>
            /// Accepts null, so callers can release in finally even when allocation threw before
            /// the variable was assigned.
            /// </summary>
            private static void Destroy(ChemDrawControl15.ChemDrawCtl ctl)
            {
                if (ctl != null)
                {
                    // The document is closed and its wrapper released before the control's, and
                    // each step has its own try so a failure closing the document does not stop
                    // the control from being released. Errors are swallowed so a release inside
                    // finally never masks the original exception.
                    try //Versuche schließen
                    {
                        ctl.ActiveDocument.Close();
                        Marshal.ReleaseComObject(ctl.ActiveDocument);
                    }
                    catch (Exception) { }

                    try //freigeben
                    {
                        Marshal.ReleaseComObject(ctl);
                    }
                    catch (Exception) { }
                }
                ctl = null;
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Only a flag; Dispose releases nothing because no control is held at instance level.
        /// </summary>
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
        #endregion
        
        #region GetCtlVersion
        /// <summary>
        /// Returns the control's version string, or an empty string if creating the control or
        /// reading the property fails; the control is released in both cases.
        /// </summary>
        public string GetCtlVersion()
        {
            ChemDrawControl15.ChemDrawCtl ctl = null;
            string version = String.Empty;

            try
            {
                ctl = GetChemDrawCtl();
                version = ctl.Version;
            }
            catch (Exception )
            {
                version = String.Empty;
            }
            finally
            {
                ReleaseChemDrawCtl(ctl);
            }

            return version;
        }
        #endregion

        //Eigentliche private Methoden

        #region ChemDrawCtl Handle
        private ChemDrawControl15.ChemDrawCtl GetChemDrawCtl()
        {
            return ChemDrawCtlFactory.Allocate();
        }

        private void ReleaseChemDrawCtl(ChemDrawControl15.ChemDrawCtl ctl)
        {
            ChemDrawCtlFactory.Release(ctl);
        }
        #endregion

        /// <summary>
        /// Setzt die Eigenschaften der Übergebenen Verbindung auf basis ihrer nativen Darstellung
        /// </summary>
        /// <param name="compound"></param>
        public void SetDerivedProperties(ChemIntegration.Common.Model.Compound compound)
        {
            // Overwrites Formula and MolWeight from the native bytes every time, but fills
            // Structure and the image only when they are missing.
            ChemDrawControl15.ChemDrawCtl ctl = GetChemDrawCtl();
            TempFolder tempFolder = new TempFolder();

            try
            {
                // The native bytes are written as compound.cdx in a temporary folder so the
                // control can open them from disk.
                string nativeTempFilePath = Path.Combine(tempFolder.FullName, "compound.cdx");
                File.WriteAllBytes(nativeTempFilePath, compound.NativeFile);
                ctl.Open(nativeTempFilePath);
                compound.Formula = ctl.Objects.Formula;
                compound.MolWeight = ctl.Objects.MolecularWeight;

                if (string.IsNullOrEmpty(compound.Structure))
                {
                    // The MOL path is the native path with ".mol" appended, i.e. compound.cdx.mol;
                    // only the path is passed to SaveAs, and the text written there becomes the
                    // Structure.
                    string tempFilePathMol = nativeTempFilePath + ".mol";
                    object oPath = tempFilePathMol;
                    ctl.SaveAs(ref oPath);
                    compound.Structure = File.ReadAllText(tempFilePathMol);
                }

                // An image of zero or one byte counts as missing, just like null.
                if (compound.ImageByteArray == null || compound.ImageByteArray.Length <= 1)
                {
                    string tempFilePathPng = nativeTempFilePath + ".png";
                    // Saved at resolution 300 and read back only if the file exists, so the
                    // existing image is left unchanged when nothing was written.
                    ctl.SaveTo(tempFilePathPng, CDFormat.PNG, 300);
                    if (File.Exists(tempFilePathPng))
                    {
                        compound.ImageByteArray = File.ReadAllBytes(tempFilePathPng);
                    }
                }
            }
            finally
            {
                ReleaseChemDrawCtl(ctl);
            }
        }

        /// <summary>
        /// Erzeugt alle Ausgabe Dateien im selben Verzeichnis auf Basis der Übergebenen ChemDraw Datei.
        /// </summary>
        /// <param name="filePath"></param>
        public void CreateOutputFiles(string filePath, bool createElnReaction)
        {
            // Does nothing beyond creating and releasing the control when Open returns false.
            var inputFile = new InputFile(filePath);
            ChemDrawControl15.ChemDrawCtl ctl = GetChemDrawCtl();

            try
            {
                if (ctl.Open(inputFile.Path))
                {
                    //Erkennen was wir vorliegen haben, ist es ein Atom oder eine Reaktion
                    bool isReaction = ctl.ReactionSchemes.Count > 0;
                    // A document holding a reaction scheme is never treated as a single structure;
                    // a document with neither schemes nor atoms still gets structure files and
                    // images.
                    bool isAtom = !isReaction && ctl.Atoms.Count > 0;

                    // Nested groups are rewritten only when no ELN reaction is requested. The
                    // loaded objects are cleared, the helper rewrites the file on disk, and the
                    // file is reopened so the later steps see the rewritten content; isReaction
                    // and isAtom were computed before this.
                    if (!createElnReaction && ChemdrawNestedGroupsHelper15.HasNestedGroups(ctl))
                    {
                        ctl.Objects.Clear();
                        ChemdrawNestedGroupsHelper.TryRemoveNestedGroups(inputFile.Path);
                        ctl.Open(inputFile.Path);
                    }

                    //Zunächst die Struktur Informationen in den Temp Folder schreiben
                    WriteStructureFiles(inputFile, ctl, false);

                    if (isAtom)
                    {
                        double mw = ctl.Objects.MolecularWeight;
                        if (mw >= 0)
                        {
                            // en-GB formatting keeps '.' as the decimal separator regardless of
                            // the current culture, e.g. 180.16 rather than 180,16; negative
                            // weights produce no file.
                            File.WriteAllText(inputFile.Path + ".molweight", mw.ToString(CultureInfo.CreateSpecificCulture("en-GB")));
                        }

                        string formula = ctl.Objects.Formula;
                        if (!String.IsNullOrEmpty(formula))
                        {
                            File.WriteAllText(inputFile.Path + ".formula", formula);
                        }
                    }
                    else if (isReaction)
                    {
                        if (createElnReaction)
                        {
                            // Only the first reaction scheme is serialized; its NativeFile is set
                            // to the raw bytes of the input file.
                            ELNReaction reaction = GetElnReaction(ctl);

                            reaction.NativeFile = inputFile.GetBytes();
                            reaction.NativeFileType = EditorType.ChemDraw;

                            byte[] json = SerializationHelper.JsonSerialize(reaction, false);
                            File.WriteAllBytes(inputFile.Path + ".elnreaction", json);
                        }
                    }

                    //Png Bilder erzeugen
                    try
                    {
                        // The 300-resolution PNG is an intermediate, ".300.png"; the final ".png"
                        // is produced from it with a factor of 0.32. A failure here is only
                        // traced, so the files written earlier remain.
                        string tempFilePath = inputFile.Path + ".300.png";
                        ctl.SaveTo(tempFilePath, CDFormat.PNG, 300);

                        string pngFilePath = inputFile.Path + ".png";
                        ImageHelper.RescaleImageFile(tempFilePath, pngFilePath, 0.32f);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("ChemDrawPlugin15.CreateOutputFiles: " + ex.Message, "ERROR");
                    }
                }
            }
            finally
            {
                // Released even if one of the earlier output steps threw.
                ReleaseChemDrawCtl(ctl);
            }
        }

        /// <summary>
        /// Writes structure files next to the input; updateInputFile decides whether the opened
        /// document is also saved over the input, and the only call in this class passes false.
        /// </summary>
        private static void WriteStructureFiles(InputFile inputFile, ChemDrawControl15.ChemDrawCtl ctl, bool updateInputFile)
        {
            bool isReaction = ctl.ReactionSchemes.Count > 0;

            //In diesem Fall haben wir es mit einem neuen Feature zu tun bei dem wir auch 
            //das Input file entsprechend überschreiben wollen.
            if (!inputFile.IsCdxFile)
            {
                //das originale file soll immer als cdx gespeichert werden
                ctl.SaveTo(inputFile.Path + ".cdx", CDFormat.ChemDrawCDX);

                // Marks a mismatch between extension and content: a .mol file that holds a
                // reaction, or an .rxn file that holds no reaction.
                bool deleteAndSaveAsCdx = false;

                deleteAndSaveAsCdx = isReaction && inputFile.IsMolFile;

                deleteAndSaveAsCdx |= !isReaction && inputFile.IsRxnFile;

                if (deleteAndSaveAsCdx)
                {
                    // On a mismatch the input is deleted and a correctly typed file is written
                    // with the right extension appended; e.g. a reaction in "x.mol" ends up as
                    // "x.mol.cdx" and "x.mol.rxn".
                    File.Delete(inputFile.Path);

                    if (isReaction)
                    {
                        ctl.SaveTo(inputFile.Path + ".rxn", CDFormat.MDLRxnV2000);
                    }
                    else
                    {
                        ctl.SaveTo(inputFile.Path + ".mol", CDFormat.MDLMolecule);
                    }
                }
                else
                if (updateInputFile)
                {
                    // Without a mismatch a non-CDX input is rewritten in place only when
                    // updateInputFile is set.
                    ctl.Save();
                }
            }
            else
            {
                // For CDX input, the optional in-place save happens before the MOL/RXN export.
                if (updateInputFile)
                {
                    ctl.Save();
                }

                //Zunächst haben wir auf jeden Fall ein cdx
                if (ctl.Atoms.Count > 0)
                {
                    //Im falle einer Reaktion speichern wir eine rxn-Datei
                    if (isReaction)
                    {
                        ctl.SaveTo(inputFile.Path + ".rxn", CDFormat.MDLRxnV2000);
                    }
                    //Im Falle eines Einzelmoleküls eine mol-Datei
                    else
                    {
                        ctl.SaveTo(inputFile.Path + ".mol", CDFormat.MDLMolecule);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the file cannot be opened or contains no reaction scheme; only the
        /// first scheme is returned, and it is passed through the nested-group helper first.
        /// </summary>
        public ELNReaction GetElnReaction(string filePath)
        {
            var all = GetElnReactions(filePath);
            var res = all != null && all.Count > 0 ? all[0] : null;
            ChemdrawNestedGroupsHelper.TryRemoveNestedGroups(res);

            return res;
        }

        public ELNReaction GetElnReaction(ChemDrawControl15.ChemDrawCtl ctl)
        {
            var all = GetElnReactions(ctl);
            // The list from the control overload is never null, so only its count is checked here.
            var res = all.Count > 0 ? all[0] : null;
            ChemdrawNestedGroupsHelper.TryRemoveNestedGroups(res);

            return res;
        }

        /// <summary>
        /// Returns null rather than an empty list when the file cannot be opened.
        /// </summary>
        public List<ELNReaction> GetElnReactions(string filePath)
        {
            List<ELNReaction> results = null;
            ChemDrawControl15.ChemDrawCtl ctl = GetChemDrawCtl();

            try
            {
                if (ctl.Open(filePath))
                {
                    results = GetElnReactions(ctl);
                }
            }
            finally
            {
                ReleaseChemDrawCtl(ctl);
            }

            return results;
        }

        private List<ELNReaction> GetElnReactions(ChemDrawControl15.ChemDrawCtl ctl)
        {
            var results = new List<ELNReaction>();
            // The control's collections are 1-based, so the loops run from 1 to Count inclusive
            // and store into the 0-based arrays at j - 1.
            for (int i = 1; i <= ctl.ReactionSchemes.Count; i++)
            {
                var scheme = ctl.ReactionSchemes.Item(i);
                var reaction = new ELNReaction();

                //Reaktanten
                reaction.Reactants = new Compound[scheme.Reactants.Count];
                for (int j = 1; j <= scheme.Reactants.Count; j++)
                {
                    var chemDrawCompound = scheme.Reactants.Item(j);
                    // Role 1 is passed for reactants and 2 for products and stored on each
                    // compound as RxnRoleID.
                    var elnCompound = GetCompoundViaClipboard(chemDrawCompound, 1);

                    reaction.Reactants[j - 1] = elnCompound;
                }

                //Products
                reaction.Products = new Compound[scheme.Products.Count];
                for (int j = 1; j <= scheme.Products.Count; j++)
                {
                    var chemDrawCompound = scheme.Products.Item(j);
                    var elnCompound = GetCompoundViaClipboard(chemDrawCompound, 2);

                    reaction.Products[j - 1] = elnCompound;
                }

                //tag first reactant as base reactant
                if (reaction.Reactants.Length > 0) { reaction.Reactants[0].IsBaseReactant = true; }

                results.Add(reaction);
            }

            return results;
        }

        private Compound GetCompoundViaClipboard(ChemDrawControl15.IChemDrawObjects chemDrawCompound, int rxnRoleID = -1)
        {
            // The current clipboard content is saved first because Copy replaces it. The WinForms
            // Clipboard calls need an STA thread, so every path that reaches this method does too.
            var oldClipboard = System.Windows.Forms.Clipboard.GetDataObject();
            chemDrawCompound.Copy();

            var res = ChemistryClipboard.GetCompound(3);

            //Evtl. Chemdraw Error kann hier vernachlässig werden: wird vermeitlich dadurch ausgelöst, dass das Clipboard in Chemdraw als
            //"perserved" Clipboard organisiert ist. Das kann hier gefahrlos schiefgehen.
            try
            {
                // Passing true keeps the restored data on the clipboard after the application
                // exits; a failed restore is only traced and does not fail the extraction.
                System.Windows.Forms.Clipboard.SetDataObject(oldClipboard, true);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("ChemDrawPlugin15.GetCompoundViaClipboard: " + ex.Message, "ERROR");
            }

            // The role is set after the clipboard round trip, so it overrides whatever the
            // clipboard reader assigned.
            res.RxnRoleID = rxnRoleID;
            return res;
        }

        /// <summary>
        /// Gets a byte representation in the given format of a given ChemDraw object
        /// </summary>
        public byte[] ConvertContent(byte[] cdxData, CDFormat format, int resolution = 0)
        {
            // Returns null for null or empty input without creating a control.
            ChemDrawControl15.ChemDrawCtl ctl = null;
            byte[] res = null;
            if (cdxData != null && cdxData.Length > 0)
            {
                // Both temporary files live only inside the using blocks; the converted bytes are
                // read before they are disposed.
                using (var chemDrawFile = new TempFile("cdx", cdxData))
                using (var convertedFile = new TempFile("png"))
                {
                    try
                    {
                        ctl = GetChemDrawCtl();
                        ctl.Open(chemDrawFile.GetPath(), false);
                        ctl.SaveTo(convertedFile.GetPath(), format, resolution);

                        res = convertedFile.GetBinaryContent();
                    }
                    finally
                    {
                        ReleaseChemDrawCtl(ctl);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Saves the loaded content to the given path in the given format and closes the active document.
        /// </summary>
        public static void SaveFiles(ChemDrawControl15.ChemDrawCtl ctl, CDFormat format, string sDestPath, int resolution = 0)
        {
            // Works on a control owned by the caller and does not release it; nothing is saved
            // when the drawing has no atoms.
            try
            {
                if (ctl.Atoms.Count != 0)
                {
                    object missingObj = Type.Missing;
                    object objectPathObj = sDestPath;
                    object formatObj = format;
                    // A resolution of zero or less is passed as Type.Missing, so the control falls
                    // back to its own default instead of receiving 0.
                    object resObj = resolution > 0 ? (object)resolution : Type.Missing;

                    ctl.SaveAs(ref objectPathObj, ref formatObj, ref resObj, ref missingObj, ref missingObj);
                    // The active document is closed after saving, so the caller's control no
                    // longer holds that drawing.
                    ChemDrawControl15.Document doc = ctl.ActiveDocument;
                    doc.Close();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Opens the source and saves the target with its own control, released in finally; the
        /// result of Open is not checked before saving.
        /// </summary>
        private void ConvertFile(string sourcePath, string targetPath, CDFormat format, int resolution = 0)
        {
            ChemDrawControl15.ChemDrawCtl ctl = GetChemDrawCtl();

            try
            {
                ctl.Open(sourcePath);
                ctl.SaveTo(targetPath, format, resolution);
            }
            finally
            {
                ReleaseChemDrawCtl(ctl);
            }
        }

        public void ConvertToCdx(string sourcePath, string targetPath)
        {
            // Called with resolution 0, the default for this format.
            ConvertFile(sourcePath, targetPath, CDFormat.ChemDrawCDX);
        }
    }
}
