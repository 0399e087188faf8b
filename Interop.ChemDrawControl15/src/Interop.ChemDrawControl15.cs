/*
 * Declares COM interfaces through which .NET code reaches a COM object model. The collections can
 * be walked with foreach or indexed with Item. The drawing-object interfaces can be deleted and
 * tagged, and the remaining interfaces cover settings, TLC plates, lanes and spots, tables and
 * menu items. None has a body: the runtime builds a proxy that forwards each call by the slot
 * order declared here and by its DispId. A typical path takes a collection, fetches an element,
 * then calls the element's own methods.
 */
namespace ChemDrawControl15
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeLibType 4176 combines the hidden, dual and dispatchable flags, so the interface can be
    /// called through its vtable or through IDispatch. DefaultMember names Item, the member that
    /// DispId 0 also marks as the default for late-bound callers.
    /// </summary>
    [ComImport, Guid("BE1EA86E-C241-43B1-892B-05771CA47928"), DefaultMember("Item"), TypeLibType((short) 4176)]
    public interface IChemDrawSGComponents : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard new-enumerator member, and TypeLibFunc 1 marks it restricted.
        /// The custom marshaler wraps the returned IEnumVARIANT in an IEnumerator so foreach works.
        /// The new modifier is required because IEnumerable already declares this signature.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// Nothing on the .NET side checks the index. An index the COM object rejects comes back as
        /// a failing HRESULT, which the runtime raises as a COMException.
        /// </summary>
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        SGComponent Item([In] int index);
    }

    /// <summary>
    /// Same collection shape as the component list, with elements typed as SGProperty.
    /// </summary>
    [DefaultMember("Item"), ComImport, Guid("2214F33B-47B7-4CD8-AC4D-1906F3719D70"), TypeLibType((short) 4176)]
    public interface IChemDrawSGProperties : IEnumerable
    {
        /// <summary>
        /// The enumerator yields elements as object, so a foreach loop must cast each one to
        /// SGProperty.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// The element is returned as an interface pointer and typed as the SGProperty coclass
        /// rather than an interface, so its members depend on that type's declaration.
        /// </summary>
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        SGProperty Item([In] int index);
    }

    /// <summary>
    /// Carries only one member and no base interface, so ApplySettings is the sole custom slot
    /// after the standard COM methods.
    /// </summary>
    [ComImport, Guid("6AFCFA13-5595-49A9-8661-9013BF5FC1B7"), TypeLibType((short) 4176)]
    public interface IChemDrawSettings
    {
        /// <summary>
        /// UnmanagedType.Struct marshals both object arguments as VARIANTs, so boxed numbers,
        /// strings or bools can be passed. Which data type and value pairs are accepted is decided
        /// by the COM object, and a refused pair surfaces as a COMException.
        /// </summary>
        [DispId(0x1b), MethodImpl(MethodImplOptions.InternalCall)]
        void ApplySettings([In, MarshalAs(UnmanagedType.Struct)] object dataType, [MarshalAs(UnmanagedType.Struct), In] object newVal);
    }

    /// <summary>
    /// Because a COM-imported interface does not inherit its base's vtable slots, the
    /// IChemDrawObject members are declared again with new, ahead of this interface's own members,
    /// so slot order matches the type library.
    /// </summary>
    [ComImport, Guid("380714EE-CEC4-43C7-9D98-1CA296E19AD3"), TypeLibType((short) 4176)]
    public interface IChemDrawSpline : IChemDrawObject
    {
        /// <summary>
        /// DispId 0x13 is kept identical to the base declaration, so early-bound and late-bound
        /// calls reach the same member.
        /// </summary>
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        new void Delete();
        /// <summary>
        /// The name crosses as a BSTR. The tag that comes back is an interface pointer owned by the
        /// COM side and released when the runtime wrapper is collected or released.
        /// </summary>
        [DispId(0x17), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        /// <summary>
        /// duplicatesAllowed uses the default COM marshaling for bool, which is a VARIANT_BOOL.
        /// </summary>
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
        /// <summary>
        /// Returns the point at the given position as a Point interface. Which positions exist is
        /// decided by the spline object.
        /// </summary>
        [DispId(0x66), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Point GetPoint([In] int index);
        /// <summary>
        /// Pairs with GetPoint through DispIds 0x66 and 0x67. A point read at some index is written
        /// back with SetPoint using that same index.
        /// </summary>
        [DispId(0x67), MethodImpl(MethodImplOptions.InternalCall)]
        void SetPoint([In] int index, [In, MarshalAs(UnmanagedType.Interface)] Point newVal);
    }

    /// <summary>
    /// Collection of splines with the same enumerate-or-index shape as the other collections here.
    /// </summary>
    [DefaultMember("Item"), ComImport, Guid("272423F1-2909-4340-8870-8062530ADD05"), TypeLibType((short) 4176)]
    public interface IChemDrawSplines : IEnumerable
    {
        /// <summary>
        /// Enumerated elements arrive untyped and must be cast to Spline.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// Returns the Spline coclass type, so callers reach the IChemDrawSpline members through
        /// that type.
        /// </summary>
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Spline Item([In] int index);
    }

    /// <summary>
    /// Declares nothing beyond the IChemDrawObject members, which are repeated only to fix the
    /// vtable layout.
    /// </summary>
    [ComImport, Guid("AE1B4CE5-BCBE-4F51-850E-0564C67DE840"), TypeLibType((short) 4176)]
    public interface IChemDrawStoichiometryGrid : IChemDrawObject
    {
        /// <summary>
        /// Repeated from the base with the same DispId, so slot order and dispatch stay aligned.
        /// </summary>
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        new void Delete();
        [DispId(0x17), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        /// <summary>
        /// The name and duplicate flag pass through unchanged to the COM object.
        /// </summary>
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
    }

    /// <summary>
    /// Collection of stoichiometry grids.
    /// </summary>
    [DefaultMember("Item"), ComImport, Guid("27109627-9196-4F73-8D89-25FC8B9C9592"), TypeLibType((short) 4176)]
    public interface IChemDrawStoichiometryGrids : IEnumerable
    {
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// Returns the StoichiometryGrid coclass for the given index.
        /// </summary>
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        StoichiometryGrid Item([In] int index);
    }

    /// <summary>
    /// Like the grid interface, this adds no members of its own.
    /// </summary>
    [ComImport, Guid("0C9366BF-36BB-4303-86FA-966657FF891D"), TypeLibType((short) 4176)]
    public interface IChemDrawSymbol : IChemDrawObject
    {
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        new void Delete();
        [DispId(0x17), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
    }

    /// <summary>
    /// Collection of symbols following the shared enumerator and Item pattern.
    /// </summary>
    [ComImport, Guid("D44C587D-2434-46B8-8B76-D309A2632456"), DefaultMember("Item"), TypeLibType((short) 4176)]
    public interface IChemDrawSymbols : IEnumerable
    {
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// Returns the Symbol coclass for the given index.
        /// </summary>
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Symbol Item([In] int index);
    }

    /// <summary>
    /// Does not derive from IChemDrawObject, so a lane offers no Delete or tag methods through this
    /// interface.
    /// </summary>
    [Guid("9EEAA3CF-C409-4B36-86B6-38FE7BACD504"), ComImport, TypeLibType((short) 4176)]
    public interface IChemDrawTLCLane
    {
        /// <summary>
        /// Returns void and passes its result through the ref argument, marshaled both in and out.
        /// The caller must therefore supply an assignable variable and read the TLCSpot from it
        /// after the call.
        /// </summary>
        [DispId(0xc9), MethodImpl(MethodImplOptions.InternalCall)]
        void AddSpot([In, MarshalAs(UnmanagedType.Interface), Out] ref TLCSpot retval);
    }

    /// <summary>
    /// Collection of lanes. Each element is reached as a TLCLane and grown further through AddSpot.
    /// </summary>
    [Guid("BEDEA86E-C241-43B1-892B-05771CA47928"), DefaultMember("Item"), ComImport, TypeLibType((short) 4176)]
    public interface IChemDrawTLCLanes : IEnumerable
    {
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TLCLane Item([In] int index);
    }

    /// <summary>
    /// A plate is a full drawing object: the base members are repeated first, then its own AddLane.
    /// </summary>
    [ComImport, Guid("AEBB4CE5-BCBE-4F51-850E-0564C67DE840"), TypeLibType((short) 4176)]
    public interface IChemDrawTLCPlate : IChemDrawObject
    {
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        new void Delete();
        [DispId(0x17), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
        /// <summary>
        /// Uses the same in/out ref pattern as AddSpot. DispId 0xc9 appears on both interfaces
        /// without conflict because DispIds are resolved per interface.
        /// </summary>
        [DispId(0xc9), MethodImpl(MethodImplOptions.InternalCall)]
        void AddLane([In, MarshalAs(UnmanagedType.Interface), Out] ref TLCLane retval);
    }

    /// <summary>
    /// Collection of plates.
    /// </summary>
    [Guid("27609627-9196-4F73-8D89-25FC8B9C9592"), ComImport, TypeLibType((short) 4176), DefaultMember("Item")]
    public interface IChemDrawTLCPlates : IEnumerable
    {
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TLCPlate Item([In] int index);
    }

    /// <summary>
    /// Collection of spots. Elements are the same TLCSpot type that AddSpot writes back.
    /// </summary>
    [Guid("2224F33B-47B7-4CD8-AC4D-1906F3719D70"), ComImport, DefaultMember("Item"), TypeLibType((short) 4176)]
    public interface IChemDrawTLCSpots : IEnumerable
    {
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TLCSpot Item([In] int index);
    }

    /// <summary>
    /// Table object with the base members followed by row and column editing.
    /// </summary>
    [Guid("C6812BB8-208C-4B0E-8393-FFE017B66A8E"), TypeLibType((short) 4176), ComImport]
    public interface IChemDrawTable : IChemDrawObject
    {
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        new void Delete();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
        /// <summary>
        /// Row and column numbers are passed straight through. How they are counted and what
        /// happens outside the table's range is decided by the COM object.
        /// </summary>
        [DispId(0x66), MethodImpl(MethodImplOptions.InternalCall)]
        void AddRow([In] int newRowNum);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x67)]
        void AddColumn([In] int newColumnNum);
        /// <summary>
        /// Delete calls take the same kind of number as the add calls, so a row added at one
        /// position can be removed by passing that position.
        /// </summary>
        [DispId(0x68), MethodImpl(MethodImplOptions.InternalCall)]
        void DeleteRow([In] int rowNum);
        [DispId(0x69), MethodImpl(MethodImplOptions.InternalCall)]
        void DeleteColumn([In] int columnNum);
    }

    /// <summary>
    /// Collection of tables.
    /// </summary>
    [DefaultMember("Item"), Guid("80C78566-D4BF-460E-B055-5728877FB30E"), ComImport, TypeLibType((short) 4176)]
    public interface IChemDrawTables : IEnumerable
    {
        [TypeLibFunc((short) 1), DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// Returns the Table coclass for the given index.
        /// </summary>
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Table Item([In] int index);
    }

    /// <summary>
    /// Text object that declares only the repeated base members.
    /// </summary>
    [Guid("FD6C48D5-3BF1-453B-A0F5-00F1D236F850"), ComImport, TypeLibType((short) 4176)]
    public interface IChemDrawText : IChemDrawObject
    {
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        new void Delete();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
    }

    /// <summary>
    /// Collection whose elements are text styles rather than drawing objects.
    /// </summary>
    [Guid("B27DB485-6C90-45D2-82C1-7D2F55D73654"), DefaultMember("Item"), TypeLibType((short) 4176), ComImport]
    public interface IChemDrawTextStyles : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 1), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// Returns the Style coclass for the given index.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Style Item([In] int index);
    }

    /// <summary>
    /// Text collection whose elements are typed as Caption, not as a type named after the
    /// interface.
    /// </summary>
    [ComImport, Guid("D156092E-1412-458C-BD6A-3CC171B56E63"), DefaultMember("Item"), TypeLibType((short) 4176)]
    public interface IChemDrawTexts : IEnumerable
    {
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// Returns the Caption coclass. Cast enumerated elements to Caption as well.
        /// </summary>
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Caption Item([In] int index);
    }

    /// <summary>
    /// Menu-bar collection with its own GUID family, separate from the drawing objects.
    /// </summary>
    [Guid("86BE5C00-1B92-11D0-87CF-1020AFD1F1AF"), ComImport, DefaultMember("Item"), TypeLibType((short) 4176)]
    public interface IChemOfficeMenuBars : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4), TypeLibFunc((short) 1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// Unlike the other collections, the index is a short and the element comes back as a plain
        /// IDispatch object. Callers must cast it or use late binding to reach its members.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Item([In] short index);
    }

    /// <summary>
    /// Menu item reduced to a single action.
    /// </summary>
    [ComImport, Guid("86BE5C0A-1B92-11D0-87CF-1020AFD1F1AF"), TypeLibType((short) 4176)]
    public interface IChemOfficeMenuItem
    {
        /// <summary>
        /// Called by DispId 8. Any failure inside the COM object is raised as a COMException.
        /// </summary>
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        void Execute();
    }
}
