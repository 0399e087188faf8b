// Stands in for the ChemDraw control's type library (the vendor's outside code, not available here), so that
// the chemistry integration (005) compiles and runs. These are the types and members of the ChemDraw 12, 13, 15,
// 16 and 17 controls that 005 calls, under the names and spellings that its code for each version uses; the
// project of each version defines CHEMDRAW12, CHEMDRAW13, CHEMDRAW15, CHEMDRAW16 or CHEMDRAW17. The interop parts
// 013 (12), 016 (15) and 012 (16) hold none of them; 13 and 17 have no part.
// The members' DispIds and most GUIDs are not known here. The GUIDs given are those of the interfaces of the
// same name in part 015 (the interop parts keep an interface's GUID from version to version); ChemDrawCtl has
// IChemDrawCtl's, as a coclass interface does; Document's is made for the stand-in.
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
#if CHEMDRAW13
        bool Open([MarshalAs(UnmanagedType.BStr), In] string Path, [In] bool ReadOnly);
#elif CHEMDRAW15
        bool Open([MarshalAs(UnmanagedType.BStr), In] string Path, [In] bool ViewOnly = false);
#else
        bool Open([MarshalAs(UnmanagedType.BStr), In] string Path, [In] bool ViewOnly);
#endif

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
#if !CHEMDRAW12

        /// <summary>
        /// The top-level groups of the document
        /// </summary>
        Groups Groups { get; }
#endif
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

#if !CHEMDRAW12
    /// <summary>
    /// A group or fragment of a document, with the groups nested in it.
    /// Its GUID and first three members are those of IChemDrawGroup in part 015.
    /// </summary>
    [ComImport, Guid("40957F2E-AC2D-44B4-B237-A7E2A825E636"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawGroup : IChemDrawObject
    {
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        new void Delete();

        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x17), MethodImpl(MethodImplOptions.InternalCall)]
        new IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x18)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);

        CDGroupType GroupType { get; }

        int ID { get; }

        Atoms Atoms { get; }

        Groups Groups { get; }
    }

    public interface Group : IChemDrawGroup
    {
    }

    /// <summary>
    /// A set of groups; a copy of IChemDrawGroups in part 015
    /// </summary>
    [Guid("E5164832-7AFC-463A-9C19-A1AF6D191020"), DefaultMember("Item"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface IChemDrawGroups : IEnumerable
    {
        [DispId(-4), TypeLibFunc(TypeLibFuncFlags.FRestricted), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        Group Item([In] int index);
    }

    public interface Groups : IChemDrawGroups
    {
    }

    /// <summary>
    /// The kinds of group. The values are the stand-in's own.
    /// </summary>
    public enum CDGroupType
    {
#if CHEMDRAW13
        kCDGroupType_Group,
        kCDGroupType_Fragment
#elif CHEMDRAW15
        CDGroupTypeGroup,
        CDGroupTypeFragment
#else
        CDGroupType_Group,
        CDGroupType_Fragment
#endif
    }
#endif

    /// <summary>
    /// The file formats of SaveAs that 005 uses, spelt as its code for the version does.
    /// The values are the stand-in's own; the stand-in does not convert.
    /// </summary>
    public enum CDFormat
    {
#if CHEMDRAW12
        CDFormatCDX,
        CDFormatMDLMolfile,
        CDFormatReactiveRXN,
        CDFormatPNG
#elif CHEMDRAW13
        cdFiletype_ChemDrawInteractiveDocument,
        cdExternal_MDLMOLV3000,
        cdExternal_RXN,
        cdExternal_PNG
#elif CHEMDRAW15
        ChemDrawCDX,
        MDLMolecule,
        MDLRxnV2000,
        PNG
#else
        cdPNG
#endif
    }
#if CHEMDRAW13

    /// <summary>
    /// The roles in a reaction scheme (reactants 1, products 2, as 005's plug-ins for ChemDraw 12 and 15 write them)
    /// </summary>
    public enum ReactionSchemeRoleConstants
    {
        kReactantRole = 1,
        kProductRole = 2
    }
#endif
}
