// Stands in for the ChemDraw control's type library (the vendor's outside code, not available here), so that
// the chemistry integration (005) compiles and runs. These are the types and members of the ChemDraw 12 control
// that 005 calls, under the names and spellings that its ChemDraw 12 code uses
// (the interop part 013_ChemDrawControl12 holds none of them).
// The members' DispIds and most GUIDs are not known here. The GUIDs given are those of the interfaces of the
// same name in part 015 (the interop parts keep an interface's GUID from version to version); ChemDrawCtl has
// IChemDrawCtl's, as a coclass interface does; Document's is made for the stand-in.
namespace ChemDrawControl12
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The ChemDraw control. It is a COM interface so that callers may leave out the optional
    /// ref arguments of SaveAs, or pass them by value, as COM calls allow.
    /// </summary>
    [ComImport]
    [Guid("550508CE-6986-480C-AD5D-DE11EBAA0C5F")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawCtl
    {
        /// <summary>
        /// Opens a ChemDraw, CDXML, MOL or RXN file; true when it was opened
        /// </summary>
        bool Open([MarshalAs(UnmanagedType.BStr), In] string Path, [In] bool ViewOnly);

        /// <summary>
        /// Saves the document to the file it was opened from
        /// </summary>
        void Save();

        /// <summary>
        /// Saves the document to a file, in a CDFormat (by default the one of the file's extension),
        /// for pictures at a resolution and size
        /// </summary>
        void SaveAs(
            [MarshalAs(UnmanagedType.Struct), Optional, In] ref object Filename,
            [MarshalAs(UnmanagedType.Struct), Optional, In] ref object Format,
            [MarshalAs(UnmanagedType.Struct), Optional, In] ref object resolution,
            [MarshalAs(UnmanagedType.Struct), Optional, In] ref object Width,
            [MarshalAs(UnmanagedType.Struct), Optional, In] ref object Height);

        /// <summary>
        /// The control's version, e.g. "12.0.0.0"
        /// </summary>
        string Version { get; }

        /// <summary>
        /// The application, for its preferences
        /// </summary>
        Application Application { get; }

        /// <summary>
        /// The open document
        /// </summary>
        Document ActiveDocument { get; }

        /// <summary>
        /// All objects of the document
        /// </summary>
        Objects Objects { get; }

        /// <summary>
        /// All atoms of the document
        /// </summary>
        Atoms Atoms { get; }

        /// <summary>
        /// The reaction schemes of the document
        /// </summary>
        ReactionSchemes ReactionSchemes { get; }
    }

    /// <summary>
    /// The ChemDraw control's coclass interface. Like IChemDrawCtl it is a COM interface, so that COM call
    /// forms work on it too; new ChemDrawCtl() creates the stand-in ChemDrawCtlClass.
    /// </summary>
    [ComImport]
    [Guid("550508CE-6986-480C-AD5D-DE11EBAA0C5F")]
    [CoClass(typeof(ChemDrawCtlClass))]
    public interface ChemDrawCtl : IChemDrawCtl
    {
    }

    /// <summary>
    /// A ChemDraw document
    /// </summary>
    [ComImport]
    [Guid("D69A3EEB-991E-461B-AD38-765148F05346")]
    public interface Document
    {
        /// <summary>
        /// Closes the document
        /// </summary>
        void Close(
            [MarshalAs(UnmanagedType.Struct), Optional, In] object SaveChanges,
            [MarshalAs(UnmanagedType.Struct), Optional, In] object FileName);
    }

    /// <summary>
    /// The ChemDraw application behind the control
    /// </summary>
    public interface Application
    {
        Preferences Preferences { get; }
    }

    /// <summary>
    /// The application's preferences
    /// </summary>
    public interface Preferences
    {
        /// <summary>
        /// The resolution, in dots per inch, of the PNG files that SaveAs writes
        /// </summary>
        int PNGResolution { get; set; }
    }

    /// <summary>
    /// A set of ChemDraw objects
    /// </summary>
    public interface IChemDrawObjects : IEnumerable
    {
        new IEnumerator GetEnumerator();

        /// <summary>
        /// The molecular formula of the objects
        /// </summary>
        string Formula { get; }

        /// <summary>
        /// The molecular weight of the objects
        /// </summary>
        double MolecularWeight { get; }

        /// <summary>
        /// Puts the objects on the clipboard
        /// </summary>
        void Copy();

        /// <summary>
        /// Empties the set
        /// </summary>
        void Clear();
    }

    public interface Objects : IChemDrawObjects
    {
    }

    /// <summary>
    /// A set of atoms
    /// </summary>
    public interface IChemDrawAtoms : IEnumerable
    {
        new IEnumerator GetEnumerator();

        int Count { get; }
    }

    public interface Atoms : IChemDrawAtoms
    {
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

    /// <summary>
    /// The file formats of SaveAs that 005 uses, spelt as its ChemDraw 12 code does.
    /// The values are the stand-in's own; the stand-in does not convert.
    /// </summary>
    public enum CDFormat
    {
        CDFormatCDX,
        CDFormatMDLMolfile,
        CDFormatReactiveRXN,
        CDFormatPNG
    }
}
