// Stands in for the ChemDraw control's type library (the vendor's outside code, not available here), so that
// the chemistry integration (005) compiles and runs: the real ChemDrawCtlClass is a COM class, which cannot be
// created here (on Mono, new on a [ComImport] class throws DllNotFoundException: ole32.dll).
// This managed ChemDrawCtlClass cannot read chemistry. A document is the bytes of the file it was opened from:
// SaveAs writes them to the given file whatever the format, Save to the opened one. The document shows no
// atoms, groups or reaction schemes, an empty formula and a molecular weight of 0.
#if CHEMDRAW12
namespace ChemDrawControl12
#elif CHEMDRAW13
namespace ChemDrawControl13
#elif CHEMDRAW15
namespace ChemDrawControl15
#elif CHEMDRAW16
namespace ChemDrawControl16
#else
namespace ChemDrawControl17
#endif
{
    using System;
    using System.Collections;
    using ChemDrawStandIn;

    /// <summary>
    /// Managed stand-in of the ChemDraw 12, 13, 15, 16 or 17 control
    /// </summary>
    public class ChemDrawCtlClass : ChemDrawCtl, IChemDrawCtl
    {
        private readonly StandInDocument document = new StandInDocument();
        private readonly ApplicationStandIn application = new ApplicationStandIn();
        private readonly DocumentStandIn activeDocument;
        private readonly ObjectsStandIn objects = new ObjectsStandIn();
        private readonly AtomsStandIn atoms = new AtomsStandIn();
        private readonly ReactionSchemesStandIn reactionSchemes = new ReactionSchemesStandIn();
#if !CHEMDRAW12
        private readonly GroupsStandIn groups = new GroupsStandIn();
#endif

        public ChemDrawCtlClass()
        {
            activeDocument = new DocumentStandIn(document);
        }

        public string Version
        {
#if CHEMDRAW12
            get { return "12.0.0.0"; }
#elif CHEMDRAW13
            get { return "13.0.0.0"; }
#elif CHEMDRAW15
            get { return "15.0.0.0"; }
#elif CHEMDRAW16
            get { return "16.0.0.0"; }
#else
            get { return "17.0.0.0"; }
#endif
        }

        public Application Application
        {
            get { return application; }
        }

        public Document ActiveDocument
        {
            get { return activeDocument; }
        }

        public Objects Objects
        {
            get { return objects; }
        }

        public Atoms Atoms
        {
            get { return atoms; }
        }

        public ReactionSchemes ReactionSchemes
        {
            get { return reactionSchemes; }
        }

#if !CHEMDRAW12
        public Groups Groups
        {
            get { return groups; }
        }
#endif

#if CHEMDRAW13
        public bool Open(string Path, bool ReadOnly)
#else
        public bool Open(string Path, bool ViewOnly)
#endif
        {
            return document.Open(Path);
        }

        public void Save()
        {
            document.Save();
        }

        public void SaveAs(ref object Filename, ref object Format, ref object resolution, ref object Width, ref object Height)
        {
            document.SaveAs(Filename);
        }

        private sealed class DocumentStandIn : Document
        {
            private readonly StandInDocument document;

            public DocumentStandIn(StandInDocument document)
            {
                this.document = document;
            }

            public void Close(object SaveChanges, object FileName)
            {
                document.Close();
            }
        }

        private sealed class ApplicationStandIn : Application
        {
            private readonly PreferencesStandIn preferences = new PreferencesStandIn();

            public Preferences Preferences
            {
                get { return preferences; }
            }
        }

        private sealed class PreferencesStandIn : Preferences
        {
            private int pngResolution = 72;

            public int PNGResolution
            {
                get { return pngResolution; }
                set { pngResolution = value; }
            }
        }

        private sealed class ObjectsStandIn : Objects
        {
            public string Formula
            {
                get { return string.Empty; }
            }

            public double MolecularWeight
            {
                get { return 0; }
            }

            public void Copy()
            {
            }

            public void Clear()
            {
            }

            public IEnumerator GetEnumerator()
            {
                return StandIn.EmptyEnumerator();
            }
        }

        private sealed class AtomsStandIn : Atoms
        {
            public int Count
            {
                get { return 0; }
            }

            public IEnumerator GetEnumerator()
            {
                return StandIn.EmptyEnumerator();
            }
        }

        private sealed class ReactionSchemesStandIn : ReactionSchemes
        {
            public int Count
            {
                get { return 0; }
            }

            public ReactionScheme Item(int index)
            {
                throw StandIn.EmptyCollection(index);
            }

            public IEnumerator GetEnumerator()
            {
                return StandIn.EmptyEnumerator();
            }
        }
#if !CHEMDRAW12

        private sealed class GroupsStandIn : Groups
        {
            public Group Item(int index)
            {
                throw StandIn.EmptyCollection(index);
            }

            public IEnumerator GetEnumerator()
            {
                return StandIn.EmptyEnumerator();
            }
        }
#endif
    }
}
