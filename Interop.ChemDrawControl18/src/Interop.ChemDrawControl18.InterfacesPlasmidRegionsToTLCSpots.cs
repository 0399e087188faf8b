/*
 * Declares managed views of COM dual interfaces, so .NET code can call collections, a rectangle,
 * settings and drawing objects held by a COM server. The runtime supplies every method body and
 * forwards each call to the COM object, so nothing here keeps state. Each collection pairs a
 * restricted enumerator at dispatch id -4 with a default Item(int) at dispatch id 0. That lets
 * foreach walk the elements through the enumerator marshaler, while Item fetches one by index. The
 * object interfaces extend IChemDrawObject and repeat Delete and the tag methods, and the Add
 * methods hand their results back through a ref parameter.
 */
namespace ChemDrawControl18 {
    /// <summary>
    /// ComImport marks the interface as implemented by a COM object. The Guid is the interface id
    /// the runtime passes to QueryInterface when a COM object is cast to this type, so changing it
    /// makes such casts fail. The dual and dispatchable flags allow calls through the vtable, in
    /// declaration order, or through IDispatch by dispatch id, so neither the member order nor the
    /// ids may change. The hidden flag marks the type as hidden in type-library terms.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.Guid("DEFB3507-3060-4095-8406-EEFDD00A054E")]
    public interface IChemDrawPlasmidRegions : System.Collections.IEnumerable {
        /// <summary>
        /// Dispatch id -4 is the standard id for a COM collection's new-enumerator member, and the
        /// restricted flag keeps it out of scripting views. The custom marshaler wraps the returned
        /// IEnumVARIANT in a managed IEnumerator, which is what lets foreach walk
        /// IChemDrawPlasmidRegions. Each element arrives typed as object, so callers cast it
        /// themselves.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted)]
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Dispatch id 0 makes Item the default value member, matching the DefaultMember attribute,
        /// so late-bound callers can index the collection without naming Item. No managed check is
        /// made on index, so what counts as a valid index is up to the COM object. The result is
        /// marshaled as an interface pointer and exposed as a PlasmidRegion.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        PlasmidRegion Item([System.Runtime.InteropServices.In] int index);
    }
    /// <summary>
    /// This collection has the same shape as IChemDrawPlasmidRegions but holds ReactionScheme
    /// elements and has its own interface id. Casts resolve by that id, so it must stay distinct
    /// from the ids of the other collections.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.Guid("F745F388-8D27-4BE8-9A3E-A082E20EEBBC")]
    public interface IChemDrawReactionSchemes : System.Collections.IEnumerable {
        /// <summary>
        /// A foreach over IChemDrawReactionSchemes binds to this member through the IEnumerable
        /// pattern and gets elements from the COM enumerator, each typed as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted)]
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Returns one ReactionScheme for the given index. A null interface pointer returned by the
        /// COM side arrives here as null rather than as an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        ReactionScheme Item([System.Runtime.InteropServices.In] int index);
    }
    /// <summary>
    /// Unlike its sibling collections, this one's Item yields Objects rather than a type named
    /// after the collection, so each element exposes whatever Objects declares.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.Guid("17E5A261-238D-44B1-BE44-704C63DF60DC")]
    public interface IChemDrawReactionStepComponents : System.Collections.IEnumerable {
        /// <summary>
        /// The returned managed enumerator walks a COM IEnumVARIANT, so the iteration order is
        /// whatever the COM object yields.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted)]
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Returns an Objects interface for the given index. Because of the In attribute, index is
        /// only sent to the COM object and is never written back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Objects Item([System.Runtime.InteropServices.In] int index);
    }
    /// <summary>
    /// This collection holds ReactionStep elements. As in every collection here, the enumerator is
    /// declared first and Item second, which is the vtable order the COM side expects.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.Guid("1AF22C1E-B493-4B09-93BF-CBF17E8E0C9E")]
    public interface IChemDrawReactionSteps : System.Collections.IEnumerable {
        /// <summary>
        /// The restricted flag hides this member from scripting tools, but it is still reachable
        /// from C#, where foreach binds to it through IEnumerable.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted)]
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Fetches one ReactionStep by index through dispatch id 0. For a late-bound caller,
        /// indexing the collection object directly reaches this same member.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        ReactionStep Item([System.Runtime.InteropServices.In] int index);
    }
    /// <summary>
    /// This interface has no DefaultMember and no enumerator. Each member either changes the
    /// rectangle and returns void, or tests it against a Rect or Point and returns bool. A bool
    /// result from these COM methods is marshaled as VARIANT_BOOL by default.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.Guid("F1D58CFF-BF62-4A96-9889-CF509CEE2134")]
    public interface IChemDrawRect {
        /// <summary>
        /// Offset returns nothing, so any movement by dx and dy shows only in this rectangle's own
        /// state. Every reference to the same COM object sees that change.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(101)]
        void Offset([System.Runtime.InteropServices.In] double dx, [System.Runtime.InteropServices.In] double dy);
        /// <summary>
        /// Inflate shares the dx, dy signature with Offset. Because it returns void, a caller that
        /// needs the old bounds must read them before the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(102)]
        void Inflate([System.Runtime.InteropServices.In] double dx, [System.Runtime.InteropServices.In] double dy);
        /// <summary>
        /// Dispatch ids 101 to 108 run in declaration order. Inserting a member between them would
        /// shift the vtable slot of every later method, so early-bound calls would reach the wrong
        /// method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(103)]
        void Deflate([System.Runtime.InteropServices.In] double dx, [System.Runtime.InteropServices.In] double dy);
        /// <summary>
        /// Intersection takes the other rectangle as an interface pointer and returns void. The
        /// combined result therefore lands in this rectangle's state rather than coming back as a
        /// new Rect.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(104)]
        void Intersection([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Rect newVal);
        /// <summary>
        /// Overlaps answers with a bool for the given Rect. The In attribute means newVal is only
        /// passed inward, and a null argument is sent as a null interface pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(105)]
        bool Overlaps([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Rect newVal);
        /// <summary>
        /// Union, like Intersection, keeps its result in this rectangle. When the two are chained,
        /// each one works on the state the previous call left, so their order matters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(106)]
        void Union([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Rect newVal);
        /// <summary>
        /// IsWithin has the same Rect-in, bool-out shape as Overlaps and sits at dispatch id 107,
        /// between Union and PtInRect.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(107)]
        bool IsWithin([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Rect newVal);
        /// <summary>
        /// PtInRect is the only member here that takes a Point instead of a Rect. Its bool result
        /// comes back from a VARIANT_BOOL.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(108)]
        bool PtInRect([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Point newVal);
    }
    /// <summary>
    /// This interface has no managed base interface, so the only call it offers through this type
    /// is AddProperty.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.Guid("9E1AA3CF-C409-4B36-86B6-38FE7BACD504")]
    public interface IChemDrawSGComponent {
        /// <summary>
        /// The result comes back through retval, a ref parameter marked both In and Out. The
        /// caller's current value is sent to the COM object, and after the call the variable holds
        /// whatever the object wrote. Callers therefore read the SGProperty from their own variable
        /// rather than from a return value, and the signature lets that variable start as null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(201)]
        void AddProperty([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref SGProperty retval);
    }
    /// <summary>
    /// A collection of SGComponent elements, laid out like the other collections, with its own
    /// interface id.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.Guid("BE1EA86E-C241-43B1-892B-05771CA47928")]
    public interface IChemDrawSGComponents : System.Collections.IEnumerable {
        /// <summary>
        /// Enumerates the SGComponent elements through the enumerator marshaler, each typed as
        /// object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted)]
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Returns the SGComponent at index, passed as a 32-bit int by value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        SGComponent Item([System.Runtime.InteropServices.In] int index);
    }
    /// <summary>
    /// A collection of SGProperty, the same type that IChemDrawSGComponent.AddProperty hands back
    /// through its ref parameter.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.Guid("2214F33B-47B7-4CD8-AC4D-1906F3719D70")]
    public interface IChemDrawSGProperties : System.Collections.IEnumerable {
        /// <summary>
        /// Restricted new-enumerator member for the SGProperty collection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted)]
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Returns one SGProperty by index through dispatch id 0, which is the default member for
        /// late-bound access.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        SGProperty Item([System.Runtime.InteropServices.In] int index);
    }
    /// <summary>
    /// A settings interface whose only call is ApplySettings, at dispatch id 27.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.Guid("6AFCFA13-5595-49A9-8661-9013BF5FC1B7")]
    public interface IChemDrawSettings {
        /// <summary>
        /// Both arguments are typed object and marshaled as VARIANT, so any value the interop layer
        /// can convert may be passed. For example, a string becomes a BSTR variant, an int becomes
        /// a VT_I4 variant, and null becomes VT_EMPTY. The COM object decides which combinations of
        /// dataType and newVal it accepts, and a failed call reaches the caller as a managed
        /// exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(27)]
        void ApplySettings([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object dataType, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object newVal);
    }
    /// <summary>
    /// COM interop does not lay out a managed base interface's members in the derived vtable. The
    /// members callable through this type's vtable are therefore the ones declared here, in this
    /// order.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.Guid("380714EE-CEC4-43C7-9D98-1CA296E19AD3")]
    public interface IChemDrawSpline : IChemDrawObject {
        /// <summary>
        /// Delete goes to the COM object at dispatch id 19. It does not release the runtime
        /// callable wrapper, which stays a live .NET reference until it is collected or released
        /// through Marshal.ReleaseComObject.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(19)]
        void Delete();
        /// <summary>
        /// GetObjectTag passes name as a BSTR and returns an IChemDrawObjectTag interface. A null
        /// name is sent as a null BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(23)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IChemDrawObjectTag GetObjectTag([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        /// <summary>
        /// MakeObjectTag adds duplicatesAllowed, marshaled as VARIANT_BOOL. The two tag methods
        /// keep dispatch ids 23 and 24 on every object interface here, so late-bound code can call
        /// them the same way on any of these objects.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(24)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IChemDrawObjectTag MakeObjectTag([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string name, [System.Runtime.InteropServices.In] bool duplicatesAllowed);
        /// <summary>
        /// GetPoint returns one Point by int index. Nothing in this interface reports a point
        /// count, so callers must know the valid indexes from elsewhere.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(102)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Point GetPoint([System.Runtime.InteropServices.In] int index);
        /// <summary>
        /// SetPoint uses the same index as GetPoint, and both index and newVal are passed inward
        /// only. The Point travels as an interface pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(103)]
        void SetPoint([System.Runtime.InteropServices.In] int index, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Point newVal);
    }
    /// <summary>
    /// A collection of Spline elements, each of which has the GetPoint and SetPoint members
    /// declared above.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.Guid("272423F1-2909-4340-8870-8062530ADD05")]
    public interface IChemDrawSplines : System.Collections.IEnumerable {
        /// <summary>
        /// Restricted enumerator over the Spline elements, exposed to managed code as IEnumerator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted)]
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Returns one Spline by index. The result is an interface pointer, so the element stays on
        /// the COM side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Spline Item([System.Runtime.InteropServices.In] int index);
    }
    /// <summary>
    /// Declares only the three members shared by the object interfaces and adds nothing of its own.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.Guid("AE1B4CE5-BCBE-4F51-850E-0564C67DE840")]
    public interface IChemDrawStoichiometryGrid : IChemDrawObject {
        /// <summary>
        /// Deletes the grid on the COM side through dispatch id 19.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(19)]
        void Delete();
        /// <summary>
        /// Looks up a tag by name, with the string passed as a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(23)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IChemDrawObjectTag GetObjectTag([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        /// <summary>
        /// Creates or obtains a tag. The duplicatesAllowed flag goes to the COM object unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(24)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IChemDrawObjectTag MakeObjectTag([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string name, [System.Runtime.InteropServices.In] bool duplicatesAllowed);
    }
    /// <summary>
    /// A collection of StoichiometryGrid elements, with the usual enumerator-then-Item layout.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.Guid("27109627-9196-4F73-8D89-25FC8B9C9592")]
    public interface IChemDrawStoichiometryGrids : System.Collections.IEnumerable {
        /// <summary>
        /// Enumerator over the grids, hidden from scripting by the restricted flag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted)]
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Returns one StoichiometryGrid by index through the default member.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        StoichiometryGrid Item([System.Runtime.InteropServices.In] int index);
    }
    /// <summary>
    /// Has the same three-member shape as IChemDrawStoichiometryGrid, with its own interface id.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.Guid("0C9366BF-36BB-4303-86FA-966657FF891D")]
    public interface IChemDrawSymbol : IChemDrawObject {
        /// <summary>
        /// Deletes the symbol through dispatch id 19.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(19)]
        void Delete();
        /// <summary>
        /// Tag lookup by name, with the same signature and dispatch id as on the other object
        /// interfaces.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(23)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IChemDrawObjectTag GetObjectTag([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        /// <summary>
        /// Tag creation taking a name and a duplicatesAllowed flag, at dispatch id 24.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(24)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IChemDrawObjectTag MakeObjectTag([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string name, [System.Runtime.InteropServices.In] bool duplicatesAllowed);
    }
    /// <summary>
    /// A collection of Symbol elements.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.Guid("D44C587D-2434-46B8-8B76-D309A2632456")]
    public interface IChemDrawSymbols : System.Collections.IEnumerable {
        /// <summary>
        /// Enumerator over the Symbol elements, with each one returned as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted)]
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Returns one Symbol by index.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Symbol Item([System.Runtime.InteropServices.In] int index);
    }
    /// <summary>
    /// Like IChemDrawSGComponent, this interface has a single Add method at dispatch id 201 that
    /// returns its result through a ref parameter, here a TLCSpot.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.Guid("9EEAA3CF-C409-4B36-86B6-38FE7BACD504")]
    public interface IChemDrawTLCLane {
        /// <summary>
        /// The caller's variable is sent in and receives the COM object's output. The new TLCSpot
        /// must therefore be read from that variable after the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(201)]
        void AddSpot([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref TLCSpot retval);
    }
    /// <summary>
    /// A collection of TLCLane, the type that IChemDrawTLCPlate.AddLane hands back.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.Guid("BEDEA86E-C241-43B1-892B-05771CA47928")]
    public interface IChemDrawTLCLanes : System.Collections.IEnumerable {
        /// <summary>
        /// Restricted enumerator over the lanes, exposed through the enumerator marshaler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted)]
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Returns one TLCLane by index.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        TLCLane Item([System.Runtime.InteropServices.In] int index);
    }
    /// <summary>
    /// This is the one object interface here that adds an Add method to the three shared members.
    /// AddLane uses dispatch id 201, as AddSpot and AddProperty do on other interfaces, since
    /// dispatch ids need only be unique within one interface.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.Guid("AEBB4CE5-BCBE-4F51-850E-0564C67DE840")]
    public interface IChemDrawTLCPlate : IChemDrawObject {
        /// <summary>
        /// Deletes the plate through dispatch id 19.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(19)]
        void Delete();
        /// <summary>
        /// Tag lookup by BSTR name, returning an IChemDrawObjectTag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(23)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IChemDrawObjectTag GetObjectTag([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        /// <summary>
        /// Tag creation with the duplicatesAllowed flag, marshaled as VARIANT_BOOL.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(24)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IChemDrawObjectTag MakeObjectTag([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string name, [System.Runtime.InteropServices.In] bool duplicatesAllowed);
        /// <summary>
        /// AddLane is declared after the tag methods, so it takes the vtable slot after them. The
        /// TLCLane result comes back through the In/Out ref parameter rather than as a return
        /// value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(201)]
        void AddLane([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref TLCLane retval);
    }
    /// <summary>
    /// A collection of TLCPlate elements.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.Guid("27609627-9196-4F73-8D89-25FC8B9C9592")]
    public interface IChemDrawTLCPlates : System.Collections.IEnumerable {
        /// <summary>
        /// Enumerator over the plates, with each one returned as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted)]
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Returns one TLCPlate by index through dispatch id 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        TLCPlate Item([System.Runtime.InteropServices.In] int index);
    }
    /// <summary>
    /// A collection of TLCSpot, the type that IChemDrawTLCLane.AddSpot hands back.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.Guid("2224F33B-47B7-4CD8-AC4D-1906F3719D70")]
    public interface IChemDrawTLCSpots : System.Collections.IEnumerable {
        /// <summary>
        /// Restricted enumerator over the spots, wrapped as a managed IEnumerator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted)]
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Returns one TLCSpot by index. As with every Item here, the index is not checked on the
        /// managed side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        TLCSpot Item([System.Runtime.InteropServices.In] int index);
    }
}
