// Stands in for the ChemDraw control's type library (the vendor's outside code, not available here), so that
// the chemistry integration (005) compiles and runs: the real ChemDrawCtlClass is a COM class, which cannot be
// created here (on Mono, new on a [ComImport] class throws DllNotFoundException: ole32.dll).
// This managed ChemDrawCtlClass cannot read chemistry. A document is the bytes of the file it was opened from:
// SaveAs writes them to the given file whatever the format, Save to the opened one. The document shows no
// atoms, groups or reaction schemes, an empty formula and a molecular weight of 0. The members of the part's
// IChemDrawCtl and IChemDrawObjects that 005 does not call throw NotSupportedException.
namespace ChemDrawControl18
{
    using System.Collections;
    using ChemDrawStandIn;

    /// <summary>
    /// Managed stand-in of the ChemDraw 18 control
    /// </summary>
    public class ChemDrawCtlClass : ChemDrawCtl, IChemDrawCtl
    {
        private readonly StandInDocument document = new StandInDocument();
        private readonly ObjectsStandIn objects = new ObjectsStandIn();
        private readonly GroupsStandIn groups = new GroupsStandIn();
        private readonly AtomsStandIn atoms = new AtomsStandIn();
        private readonly ReactionSchemesStandIn reactionSchemes = new ReactionSchemesStandIn();

        /// <summary>
        /// The control's version (the part's IChemDrawCtl has no Version; 005's ChemDraw 18 code does not read it)
        /// </summary>
        public string Version
        {
            get { return "18.0.0.0"; }
        }

        /// <summary>
        /// All atoms of the document (not on the part's IChemDrawCtl)
        /// </summary>
        public Atoms Atoms
        {
            get { return atoms; }
        }

        /// <summary>
        /// The reaction schemes of the document (not on the part's IChemDrawCtl)
        /// </summary>
        public ReactionSchemes ReactionSchemes
        {
            get { return reactionSchemes; }
        }

        public Objects Objects
        {
            get { return objects; }
        }

        public Groups Groups
        {
            get { return groups; }
        }

        public bool Open(string Path, bool ViewOnly)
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

        public void SelectTool(CDToolType toolType, short subType)
        {
            throw StandIn.NotSupported("SelectTool");
        }

        public void UpdateMenus()
        {
            throw StandIn.NotSupported("UpdateMenus");
        }

        public void Print(ref object from, ref object to, ref object copies)
        {
            throw StandIn.NotSupported("Print");
        }

        public void ApplySettings(object dataType, object newVal)
        {
            throw StandIn.NotSupported("ApplySettings");
        }

        public void PrintOut(ref object from, ref object to, ref object copies)
        {
            throw StandIn.NotSupported("PrintOut");
        }

        public void ZoomIn(Point Center)
        {
            throw StandIn.NotSupported("ZoomIn");
        }

        public void ZoomOut(Point Center)
        {
            throw StandIn.NotSupported("ZoomOut");
        }

        public void Zoom(double factor, Point Center)
        {
            throw StandIn.NotSupported("Zoom");
        }

        public void EditOutOfPlaceRun()
        {
            throw StandIn.NotSupported("EditOutOfPlaceRun");
        }

        public void EditOutOfPlaceStop()
        {
            throw StandIn.NotSupported("EditOutOfPlaceStop");
        }

        public void RenderStructure(string vDataType, object vData, uint pHDC, uint Width, uint Height, uint marginX, uint marginY, uint colorDepth)
        {
            throw StandIn.NotSupported("RenderStructure");
        }

        public Atom MakeAtom()
        {
            throw StandIn.NotSupported("MakeAtom");
        }

        public Bond MakeBond(Atom at1, Atom at2)
        {
            throw StandIn.NotSupported("MakeBond");
        }

        public Spline MakeSpline()
        {
            throw StandIn.NotSupported("MakeSpline");
        }

        public Caption MakeCaption()
        {
            throw StandIn.NotSupported("MakeCaption");
        }

        public Group MakeGroup()
        {
            throw StandIn.NotSupported("MakeGroup");
        }

        public Table MakeTable()
        {
            throw StandIn.NotSupported("MakeTable");
        }

        public AltGroup MakeAltGroup()
        {
            throw StandIn.NotSupported("MakeAltGroup");
        }

        public Geometry MakeGeometry(int geomType)
        {
            throw StandIn.NotSupported("MakeGeometry");
        }

        public Constraint MakeConstraint(int ConstraintType)
        {
            throw StandIn.NotSupported("MakeConstraint");
        }

        public TLCPlate MakeTLCPlate()
        {
            throw StandIn.NotSupported("MakeTLCPlate");
        }

        public IChemDrawArrow MakeArrow()
        {
            throw StandIn.NotSupported("MakeArrow");
        }

        public Bracket MakeBracket(CDBracketType type)
        {
            throw StandIn.NotSupported("MakeBracket");
        }

        public Symbol MakeSymbol(CDSymbolType type)
        {
            throw StandIn.NotSupported("MakeSymbol");
        }

        public StoichiometryGrid MakeStoichiometryGrid()
        {
            throw StandIn.NotSupported("MakeStoichiometryGrid");
        }

        public PlasmidMap MakePlasmidMap()
        {
            throw StandIn.NotSupported("MakePlasmidMap");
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

            public IChemDrawObject Item(int index)
            {
                throw StandIn.EmptyCollection(index);
            }

            public void Select()
            {
                throw StandIn.NotSupported("Objects.Select");
            }

            public void Unselect()
            {
                throw StandIn.NotSupported("Objects.Unselect");
            }

            public void MapReactionAtoms()
            {
                throw StandIn.NotSupported("Objects.MapReactionAtoms");
            }

            public void ClearReactionMap()
            {
                throw StandIn.NotSupported("Objects.ClearReactionMap");
            }

            public void Scale(double factor, bool scaleLabels, bool scaleSettings)
            {
                throw StandIn.NotSupported("Objects.Scale");
            }

            public void Clean(bool deNovo)
            {
                throw StandIn.NotSupported("Objects.Clean");
            }

            public void Move(double dx, double dy)
            {
                throw StandIn.NotSupported("Objects.Move");
            }

            public void Join(Objects pVal)
            {
                throw StandIn.NotSupported("Objects.Join");
            }

            public void Rotate(double degrees, bool rotateLabels)
            {
                throw StandIn.NotSupported("Objects.Rotate");
            }

            public void Flip(bool vertical, bool preservingAbsoluteStereochemistry)
            {
                throw StandIn.NotSupported("Objects.Flip");
            }

            public void FilterByTag(string tagName, bool includeThese, out Objects pVal)
            {
                throw StandIn.NotSupported("Objects.FilterByTag");
            }

            public void FilterByTagDouble(string tagName, double tagValue, bool includeThese, out Objects pVal)
            {
                throw StandIn.NotSupported("Objects.FilterByTagDouble");
            }

            public void FilterByTagLong(string tagName, int tagValue, bool includeThese, out Objects pVal)
            {
                throw StandIn.NotSupported("Objects.FilterByTagLong");
            }

            public void FilterByTagString(string tagName, string tagValue, bool includeThese, out Objects pVal)
            {
                throw StandIn.NotSupported("Objects.FilterByTagString");
            }

            public void ScaleXYZ(double factorX, double factorY, double factorZ, bool scaleLabels, bool scaleSettings)
            {
                throw StandIn.NotSupported("Objects.ScaleXYZ");
            }

            public void Cut()
            {
                throw StandIn.NotSupported("Objects.Cut");
            }

            public void ContractObjectsToLabel(string bstrLabel)
            {
                throw StandIn.NotSupported("Objects.ContractObjectsToLabel");
            }

            public void ExpandLabelsToStructure()
            {
                throw StandIn.NotSupported("Objects.ExpandLabelsToStructure");
            }

            public void MakeAttachedData(string name, ref Caption newText)
            {
                throw StandIn.NotSupported("Objects.MakeAttachedData");
            }

            public void Add(object pVal)
            {
                throw StandIn.NotSupported("Objects.Add");
            }

            public void Remove(object pVal)
            {
                throw StandIn.NotSupported("Objects.Remove");
            }

            public bool Contains(object pVal)
            {
                throw StandIn.NotSupported("Objects.Contains");
            }

            public Objects Clone()
            {
                throw StandIn.NotSupported("Objects.Clone");
            }
        }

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

        private sealed class AtomsStandIn : Atoms
        {
            public int Count
            {
                get { return 0; }
            }

            public Atom Item(int index)
            {
                throw StandIn.EmptyCollection(index);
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
    }
}
