/*
 * Declares COM interop interfaces for a chemical drawing control, so managed code can call it
 * through early-bound dual interfaces or through IDispatch by DispId. The control interface opens,
 * saves, prints, zooms and renders documents, and its Make methods create the objects those
 * documents hold. The collection interfaces expose a DispId -4 enumerator, and some give a DispId
 * 0 Item indexer. The runtime wraps each returned COM pointer in a runtime callable wrapper. For
 * early-bound calls, the order in which members are declared fixes their vtable slots, so
 * reordering or inserting members changes which native method gets called.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    [ComImport]
    [Guid("13923F6B-7095-4014-8A8C-513FF7F7A52E")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [System.Reflection.DefaultMember("name")]
    public interface IChemDrawCtlApplication
    {
        /// <summary>
        /// An object marked UnmanagedType.Struct crosses as a VARIANT, so the callee decides which
        /// VARIANT types it accepts for the run level.
        /// </summary>
        [DispId(7)]
        void UpdateRunLevel([MarshalAs(UnmanagedType.Struct)] object progLevel);
    }
    [ComImport]
    [Guid("26B98B2C-EE16-49FD-95E5-A8551149C0EF")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [System.Reflection.DefaultMember("Item")]
    public interface IChemDrawCells : IEnumerable
    {
        /// <summary>
        /// DispId -4 is DISPID_NEWENUM. The custom marshaler turns the native IEnumVARIANT into an
        /// IEnumerator, and new hides IEnumerable.GetEnumerator so that foreach goes through COM.
        /// FRestricted hides it from type-library browsers.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")][TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// DispId 0 is DISPID_VALUE, which makes Item the default property under IDispatch.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Cell Item([In] int index);
    }
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("9AA9B40D-DFD4-4B54-8FCA-64173157E2C3")]
    public interface IChemDrawConstraint : IChemDrawObject
    {
        [DispId(0x13)]
        void Delete();
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x17)]
        IChemDrawObjectTag GetObjectTag([MarshalAs(UnmanagedType.BStr), In] string name);
        [DispId(0x18)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag MakeObjectTag([MarshalAs(UnmanagedType.BStr), In] string name, [In] bool duplicatesAllowed);
    }
    [ComImport]
    [Guid("990C82BE-55F2-49F2-B822-2E448C7FEC80")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [System.Reflection.DefaultMember("Item")]
    public interface IChemDrawConstraints : IEnumerable
    {
        /// <summary>
        /// Same enumerator mapping as the cells collection, yielding constraints.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")][TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        new IEnumerator GetEnumerator();
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0)]
        Constraint Item([In] int index);
    }
    [ComImport]
    [Guid("550508CE-6986-480C-AD5D-DE11EBAA0C5F")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawCtl
    {
        [DispId(0x3e9)]
        bool Open([MarshalAs(UnmanagedType.BStr), In] string Path, [In] bool ViewOnly);
        [DispId(0x3ea)]
        void SelectTool([In] CDToolType toolType, [In] short subType);
        [DispId(0x3eb)]
        void UpdateMenus();
        /// <summary>
        /// Each Optional ref object crosses as a VARIANT. C# lets callers omit these COM arguments
        /// or pass them without ref, and an omitted one is sent as Type.Missing.
        /// </summary>
        [DispId(0x3ec)]
        void Print([MarshalAs(UnmanagedType.Struct), Optional, In] ref object from, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object to, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object copies);
        [DispId(0x3ed)]
        void Save();
        /// <summary>
        /// All five arguments are optional VARIANTs, so a caller can supply any subset, for example
        /// only Filename and Format.
        /// </summary>
        [DispId(0x3ee)]
        void SaveAs([MarshalAs(UnmanagedType.Struct), Optional, In] ref object Filename, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object Format, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object resolution, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object Width, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object Height);
        [DispId(0x3ef)]
        void ApplySettings([In, MarshalAs(UnmanagedType.Struct)] object dataType, [In, MarshalAs(UnmanagedType.Struct)] object newVal);
        [DispId(0x3f0)]
        void PrintOut([MarshalAs(UnmanagedType.Struct), Optional, In] ref object from, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object to, [Optional, MarshalAs(UnmanagedType.Struct), In] ref object copies);
        [DispId(0x3f1)]
        void ZoomIn([MarshalAs(UnmanagedType.Interface), In] Point Center = null);
        [DispId(0x3f2)]
        void ZoomOut([MarshalAs(UnmanagedType.Interface), In] Point Center = null);
        [DispId(0x3f3)]
        void Zoom([In] double factor, [MarshalAs(UnmanagedType.Interface), In] Point Center = null);
        [DispId(0x3f4)]
        void EditOutOfPlaceRun();
        [DispId(0x3f5)]
        void EditOutOfPlaceStop();
        [DispId(0x3f6)]
        void RenderStructure([MarshalAs(UnmanagedType.BStr), In] string vDataType, [MarshalAs(UnmanagedType.Struct), In] object vData, [In, ComAliasName("ChemDrawControl18.UINT_PTR")] uint pHDC, [In] uint Width, [In] uint Height, [In] uint marginX, [In] uint marginY, [In] uint colorDepth);
        [DispId(0x191)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Atom MakeAtom();
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x192)]
        Bond MakeBond([MarshalAs(UnmanagedType.Interface), In] Atom at1, [In, MarshalAs(UnmanagedType.Interface)] Atom at2);
        [DispId(0x194)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Spline MakeSpline();
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x195)]
        Caption MakeCaption();
        [DispId(0x197)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Group MakeGroup();
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x198)]
        Table MakeTable();
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x199)]
        AltGroup MakeAltGroup();
        /// <summary>
        /// DispId 410 is written in decimal: it equals 0x19A, between MakeAltGroup at 0x199 and
        /// MakeConstraint at 0x19b.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(410)]
        Geometry MakeGeometry([In] int geomType);
        [DispId(0x19b)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Constraint MakeConstraint([In] int ConstraintType);
        [DispId(0x19d)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TLCPlate MakeTLCPlate();
        [DispId(0x19e)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChemDrawArrow MakeArrow();
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x19f)]
        Bracket MakeBracket([In] CDBracketType type);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x1a0)]
        Symbol MakeSymbol([In] CDSymbolType type);
        [DispId(0x1a1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        StoichiometryGrid MakeStoichiometryGrid();
        [DispId(0x1a2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PlasmidMap MakePlasmidMap();
        // Properties that the chemistry integration (005) reads, added to this slice (their DispIds are not known here)
        Objects Objects { get; }
        /// <summary>
        /// Groups follows Objects, so it takes the last vtable slot of this interface.
        /// </summary>
        Groups Groups { get; }
    }
    [ComImport]
    [Guid("CA581DB6-5E2D-402B-8FBD-432430CE7BBF")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawDataTypes : IEnumerable
    {
        /// <summary>
        /// Declares only the enumerator, so data types can be iterated but not indexed through this
        /// interface.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")][TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        new IEnumerator GetEnumerator();
    }
}
