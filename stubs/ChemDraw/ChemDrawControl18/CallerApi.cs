// Stands in for the ChemDraw control's type library (the vendor's outside code, not available here), so that
// the chemistry integration (005) compiles and runs. These are the types of the ChemDraw 18 control that 005
// calls and the interop part Interop.ChemDrawControl18 lacks; the members 005 reads on the part's own interfaces
// (IChemDrawCtl.Objects/Groups, IChemDrawObjects.Formula/MolecularWeight, IChemDrawGroup.GroupType/ID/Atoms/Groups)
// are added in the part. Names and spellings are those of 005's ChemDraw 18 code.
namespace ChemDrawControl18
{
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The ChemDraw control's coclass interface. Like IChemDrawCtl it is a COM interface (with the part's GUID
    /// of IChemDrawCtl), so that COM call forms work on it too; new ChemDrawCtl() creates the stand-in ChemDrawCtlClass.
    /// </summary>
    [ComImport]
    [Guid("550508CE-6986-480C-AD5D-DE11EBAA0C5F")]
    [CoClass(typeof(ChemDrawCtlClass))]
    public interface ChemDrawCtl : IChemDrawCtl
    {
    }

    public interface Objects : IChemDrawObjects
    {
    }

    /// <summary>
    /// A set of atoms, as AtomsClass of the part implements it
    /// </summary>
    public interface IChemDrawAtoms : IEnumerable
    {
        new IEnumerator GetEnumerator();

        Atom Item([In] int index);

        int Count { get; }
    }

    public interface Atoms : IChemDrawAtoms
    {
    }

    public interface Group : IChemDrawGroup
    {
    }

    public interface Groups : IChemDrawGroups
    {
    }

    /// <summary>
    /// The kinds of group. The values are the stand-in's own.
    /// </summary>
    public enum CDGroupType
    {
        CDGroupType_Group,
        CDGroupType_Fragment
    }

    /// <summary>
    /// A reaction scheme: its reactants and products, each an Objects
    /// </summary>
    public interface IChemDrawReactionScheme : IChemDrawObject
    {
        ReactionStepComponents Reactants { get; }

        ReactionStepComponents Products { get; }
    }

    public interface ReactionScheme : IChemDrawReactionScheme
    {
    }

    /// <summary>
    /// The reaction schemes of a document; COM collections count from 1
    /// </summary>
    public interface ReactionSchemes : IChemDrawReactionSchemes
    {
        int Count { get; }
    }

    /// <summary>
    /// The reactants or the products of a reaction; COM collections count from 1
    /// </summary>
    public interface ReactionStepComponents : IChemDrawReactionStepComponents
    {
        int Count { get; }
    }
}
