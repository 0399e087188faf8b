/*
 * Declares COM interop interfaces through which managed code drives the drawing control's
 * collections, rectangles, settings and drawing objects. None of them has a managed body:
 * ComImport together with InternalCall makes the runtime forward each call to the native object
 * behind a runtime-callable wrapper. Each collection interface pairs a restricted enumerator at
 * DISPID -4 with an Item method at DISPID 0, so foreach and indexed lookup both reach the native
 * collection. In these dual interfaces, declaration order fixes the vtable slots, so reordering or
 * inserting members changes which native entry point each early-bound call hits.
 */
namespace ChemDrawControl16 {
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Typed view of a native collection of PlasmidRegion objects. The Guid is the interface ID the
    /// runtime queries for when a COM object is cast to this interface, so it must match the
    /// registered value exactly or the cast throws InvalidCastException.
    /// </summary>
    [ComImport()]
    [Guid("DEFB3507-3060-4095-8406-EEFDD00A054E")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawPlasmidRegions : IEnumerable {
        
        /// <summary>
        /// DISPID -4 is the standard new-enum ID. The custom marshaler wraps the IEnumVARIANT the
        /// control returns in a managed IEnumerator, which is what lets foreach walk this
        /// collection. The new modifier hides IEnumerable.GetEnumerator so that call lands in this
        /// COM slot, and FRestricted flags it as not meant for direct scripting use.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        
        /// <summary>
        /// DISPID 0 makes Item the default value member for late-bound callers. The index is passed
        /// through unchanged, so its base and how an out-of-range value is handled are decided
        /// natively; a failing HRESULT surfaces as a COMException.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        PlasmidRegion Item([In] int index);
    }
    
    /// <summary>
    /// Same collection shape as the plasmid-region interface, yielding ReactionScheme items.
    /// </summary>
    [ComImport()]
    [Guid("F745F388-8D27-4BE8-9A3E-A082E20EEBBC")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawReactionSchemes : IEnumerable {
        
        /// <summary>
        /// Enumerator slot, bridged to foreach by the same custom marshaler as the other
        /// collections.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        
        /// <summary>
        /// The result comes back as an interface pointer wrapped in a runtime-callable wrapper, not
        /// as a managed value type.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        ReactionScheme Item([In] int index);
    }
    
    /// <summary>
    /// Collection whose Item returns the Objects type rather than a more specific drawing type.
    /// </summary>
    [ComImport()]
    [Guid("17E5A261-238D-44B1-BE44-704C63DF60DC")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawReactionStepComponents : IEnumerable {
        
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        
        /// <summary>
        /// Callers needing a particular kind of object must cast the returned Objects wrapper,
        /// which triggers another interface query on the native side.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        Objects Item([In] int index);
    }
    
    /// <summary>
    /// Collection of ReactionStep items with the usual enumerator and default Item slots.
    /// </summary>
    [ComImport()]
    [Guid("1AF22C1E-B493-4B09-93BF-CBF17E8E0C9E")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawReactionSteps : IEnumerable {
        
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        ReactionStep Item([In] int index);
    }
    
    /// <summary>
    /// Geometry operations on a rectangle. Unlike the collections, it neither derives from
    /// IEnumerable nor has a default member, and its operands are doubles or Rect and Point
    /// interface pointers rather than structs.
    /// </summary>
    [ComImport()]
    [Guid("F1D58CFF-BF62-4A96-9889-CF509CEE2134")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawRect {
        
        /// <summary>
        /// Offset, Inflate and Deflate each take separate horizontal and vertical amounts and
        /// return nothing, so any change can only be observed by reading the rectangle back
        /// afterwards.
        /// </summary>
        [DispId(101)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Offset([In] double dx, [In] double dy);
        
        [DispId(102)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Inflate([In] double dx, [In] double dy);
        
        [DispId(103)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Deflate([In] double dx, [In] double dy);
        
        /// <summary>
        /// Intersection and Union take the other rectangle as an [In] interface pointer and return
        /// void, so the caller's reference is never replaced by the call.
        /// </summary>
        [DispId(104)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Intersection([In, MarshalAs(UnmanagedType.Interface)] Rect newVal);
        
        /// <summary>
        /// Overlaps, IsWithin and PtInRect return a yes/no answer. With no MarshalAs on the return,
        /// the bool crosses COM under the interop default Boolean marshaling.
        /// </summary>
        [DispId(105)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Overlaps([In, MarshalAs(UnmanagedType.Interface)] Rect newVal);
        
        [DispId(106)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Union([In, MarshalAs(UnmanagedType.Interface)] Rect newVal);
        
        [DispId(107)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsWithin([In, MarshalAs(UnmanagedType.Interface)] Rect newVal);
        
        /// <summary>
        /// The only member here that takes a Point instead of a Rect.
        /// </summary>
        [DispId(108)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool PtInRect([In, MarshalAs(UnmanagedType.Interface)] Point newVal);
    }
    
    /// <summary>
    /// Single-method interface whose DispId 201 also appears on AddSpot and AddLane. DispIds only
    /// need to be unique within one interface, so the overlap does not conflict.
    /// </summary>
    [ComImport()]
    [Guid("9E1AA3CF-C409-4B36-86B6-38FE7BACD504")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawSGComponent {
        
        /// <summary>
        /// The [In, Out] ref pairing marshals the interface pointer in both directions: the
        /// caller's value is sent in, and on return the variable holds whatever the control left
        /// there, which may be a different object.
        /// </summary>
        [DispId(201)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddProperty([In, Out, MarshalAs(UnmanagedType.Interface)] ref SGProperty retval);
    }
    
    /// <summary>
    /// Collection of SGComponent items.
    /// </summary>
    [ComImport()]
    [Guid("BE1EA86E-C241-43B1-892B-05771CA47928")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawSGComponents : IEnumerable {
        
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        SGComponent Item([In] int index);
    }
    
    /// <summary>
    /// Collection of SGProperty items, the same element type that AddProperty exchanges.
    /// </summary>
    [ComImport()]
    [Guid("2214F33B-47B7-4CD8-AC4D-1906F3719D70")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawSGProperties : IEnumerable {
        
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        SGProperty Item([In] int index);
    }
    
    /// <summary>
    /// Exposes a single member, ApplySettings, at DispId 27.
    /// </summary>
    [ComImport()]
    [Guid("6AFCFA13-5595-49A9-8661-9013BF5FC1B7")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawSettings {
        
        /// <summary>
        /// UnmanagedType.Struct on an object parameter marshals it as a VARIANT. The signature
        /// therefore accepts any value the runtime can convert, such as a string, number, bool or
        /// COM object, and which combinations take effect is decided natively.
        /// </summary>
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ApplySettings([In, MarshalAs(UnmanagedType.Struct)] object dataType, [In, MarshalAs(UnmanagedType.Struct)] object newVal);
    }
    
    /// <summary>
    /// Derives from IChemDrawObject but redeclares Delete, GetObjectTag and MakeObjectTag, because
    /// a ComImport interface's vtable is built only from its own declared members. Those three must
    /// keep this order and their DispIds (19, 23, 24) ahead of the spline-specific members.
    /// </summary>
    [ComImport()]
    [Guid("380714EE-CEC4-43C7-9D98-1CA296E19AD3")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawSpline : IChemDrawObject {
        
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
        
        /// <summary>
        /// Looks up a tag by name, with the string sent as a BSTR.
        /// </summary>
        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// duplicatesAllowed is forwarded as given; how a repeated name is treated when it is false
        /// is decided by the control.
        /// </summary>
        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
        
        /// <summary>
        /// Point access by index. SetPoint takes the same interface form that GetPoint returns, so
        /// a point read from one spline can be passed straight to SetPoint on another.
        /// </summary>
        [DispId(102)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        Point GetPoint([In] int index);
        
        [DispId(103)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPoint([In] int index, [In, MarshalAs(UnmanagedType.Interface)] Point newVal);
    }
    
    /// <summary>
    /// Collection of Spline items.
    /// </summary>
    [ComImport()]
    [Guid("272423F1-2909-4340-8870-8062530ADD05")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawSplines : IEnumerable {
        
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        Spline Item([In] int index);
    }
    
    /// <summary>
    /// Carries only the three members shared by the IChemDrawObject-derived interfaces in this
    /// namespace, in the same slot order.
    /// </summary>
    [ComImport()]
    [Guid("AE1B4CE5-BCBE-4F51-850E-0564C67DE840")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawStoichiometryGrid : IChemDrawObject {
        
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
        
        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        
        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
    }
    
    /// <summary>
    /// Collection of StoichiometryGrid items.
    /// </summary>
    [ComImport()]
    [Guid("27109627-9196-4F73-8D89-25FC8B9C9592")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawStoichiometryGrids : IEnumerable {
        
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        StoichiometryGrid Item([In] int index);
    }
    
    /// <summary>
    /// Another IChemDrawObject-derived interface limited to the three shared members; their order
    /// must match the spline and grid declarations.
    /// </summary>
    [ComImport()]
    [Guid("0C9366BF-36BB-4303-86FA-966657FF891D")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawSymbol : IChemDrawObject {
        
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
        
        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        
        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
    }
    
    /// <summary>
    /// Collection of Symbol items.
    /// </summary>
    [ComImport()]
    [Guid("D44C587D-2434-46B8-8B76-D309A2632456")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawSymbols : IEnumerable {
        
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        Symbol Item([In] int index);
    }
    
    /// <summary>
    /// Like the SG component interface, a single add method at DispId 201 with an in/out reference
    /// argument, here a TLCSpot. It does not derive from IChemDrawObject, so it lacks Delete and
    /// the tag methods.
    /// </summary>
    [ComImport()]
    [Guid("9EEAA3CF-C409-4B36-86B6-38FE7BACD504")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawTLCLane {
        
        /// <summary>
        /// As with AddProperty, initialise the TLCSpot variable before the call and read it again
        /// afterwards, since the marshaler copies the pointer both ways.
        /// </summary>
        [DispId(201)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddSpot([In, Out, MarshalAs(UnmanagedType.Interface)] ref TLCSpot retval);
    }
    
    /// <summary>
    /// Collection of TLCLane items, the element type that AddLane exchanges.
    /// </summary>
    [ComImport()]
    [Guid("BEDEA86E-C241-43B1-892B-05771CA47928")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawTLCLanes : IEnumerable {
        
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        TLCLane Item([In] int index);
    }
    
    /// <summary>
    /// The only IChemDrawObject-derived interface here that adds an add method. AddLane follows the
    /// three shared members, so it occupies the slot right after MakeObjectTag.
    /// </summary>
    [ComImport()]
    [Guid("AEBB4CE5-BCBE-4F51-850E-0564C67DE840")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawTLCPlate : IChemDrawObject {
        
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
        
        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        
        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
        
        /// <summary>
        /// Passes a TLCLane reference in and out, on the same pattern as AddSpot and AddProperty.
        /// </summary>
        [DispId(201)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddLane([In, Out, MarshalAs(UnmanagedType.Interface)] ref TLCLane retval);
    }
    
    /// <summary>
    /// Collection of TLCPlate items.
    /// </summary>
    [ComImport()]
    [Guid("27609627-9196-4F73-8D89-25FC8B9C9592")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawTLCPlates : IEnumerable {
        
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        TLCPlate Item([In] int index);
    }
    
    /// <summary>
    /// Collection of TLCSpot items, the element type that AddSpot exchanges.
    /// </summary>
    [ComImport()]
    [Guid("2224F33B-47B7-4CD8-AC4D-1906F3719D70")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawTLCSpots : IEnumerable {
        
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        
        /// <summary>
        /// A failing call surfaces as a COMException rather than a null return, because these
        /// signatures do not use PreserveSig.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        TLCSpot Item([In] int index);
    }
}
