/*
 * Declares managed views of COM dual interfaces from the drawing control's type library, so .NET
 * code can call the native control directly. Every method is an InternalCall with no managed body,
 * so the runtime routes each call to the COM object using the interface GUID, the declaration
 * order and the DispIds. Two shapes recur. Object interfaces carry Delete, GetObjectTag and
 * MakeObjectTag. Collection interfaces carry a restricted enumerator and an Item(int) default
 * member. No method sets PreserveSig, so a failing HRESULT from the native side is raised as an
 * exception rather than returned.
 */
namespace ChemDrawControl12
{
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System;
	using System.Collections;

	/// <summary>
	/// The GUID must match the native interface ID exactly, because QueryInterface uses it to find
	/// this interface on the object. FDual allows both vtable and IDispatch calls, and FHidden only
	/// hides the interface from type browsers.
	/// </summary>
	[ComImport, Guid("108A38A7-A0A1-4534-B59B-FFAEBC96D489"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IChemDrawPicture : IChemDrawObject
	{
		/// <summary>
		/// Delete, GetObjectTag and MakeObjectTag appear with the same DispIds 19, 23 and 24 in
		/// every interface here that extends IChemDrawObject. .NET COM interop does not place
		/// inherited methods into a derived interface's vtable, so each of these interfaces lists
		/// the members it calls itself, and their order must stay the same.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(19)]
		void Delete();

		/// <summary>
		/// The name is marshaled as a BSTR, so the runtime allocates a COM string for the call and
		/// frees it afterwards. The returned interface pointer comes back wrapped in a runtime
		/// callable wrapper.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(23)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
		/// <summary>
		/// duplicatesAllowed has no MarshalAs, so as a COM argument it crosses as a VARIANT_BOOL,
		/// where true becomes -1 and false becomes 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(24)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
	}

	/// <summary>
	/// Collection interfaces extend IEnumerable so C# foreach works over them.
	/// DefaultMember("Item") marks Item as the default member for late-bound callers, but C# code
	/// still has to call Item(index) by name.
	/// </summary>
	[ComImport, Guid("41652842-15D6-44AE-AEFF-B51B179CF019"), DefaultMember("Item"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IChemDrawPictures : IEnumerable
	{
		/// <summary>
		/// DispId -4 is the standard DISPID_NEWENUM slot. The custom marshaler turns the
		/// IEnumVARIANT returned by the control into a managed IEnumerator. The new modifier hides
		/// IEnumerable.GetEnumerator, so member lookup on this interface finds this declaration.
		/// FRestricted keeps it out of scripting views.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		/// <summary>
		/// DispId 0 is DISPID_VALUE, which pairs with the DefaultMember attribute. The index
		/// crosses as a plain 32-bit integer and is not range-checked on the managed side.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Picture Item([In] int index);
	}

	[ComImport, Guid("F06B3507-3060-4095-8406-CBBDD00A054E"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IChemDrawPlasmidMap : IChemDrawObject
	{
		/// <summary>
		/// These three members repeat the shared object layout, so their order and DispIds must
		/// match the other object interfaces.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(19)]
		void Delete();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(23)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(24)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);

		/// <summary>
		/// The parameter is both In and Out. The runtime passes the current interface pointer in,
		/// then rewraps whatever pointer the control writes back. Callers should therefore pass a
		/// variable and read it after the call, because the method itself returns nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(301)]
		void AddMarker([In, MarshalAs(UnmanagedType.Interface), Out] ref PlasmidMarker retval);
		/// <summary>
		/// AddPlasmid hands back a PlasmidRegion through its ref argument in the same way. DispIds
		/// must stay unique within the interface, because late-bound IDispatch calls are routed by
		/// them.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(302)]
		void AddPlasmid([In, MarshalAs(UnmanagedType.Interface), Out] ref PlasmidRegion retval);
	}

	/// <summary>
	/// Attribute order differs from the other collections but has no effect. Only the GUID, the
	/// flags and the default member matter.
	/// </summary>
	[ComImport, DefaultMember("Item"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), 
	 Guid("E06B3507-3060-4095-8406-BAADD00A054E")]
	public interface IChemDrawPlasmidMaps : IEnumerable
	{
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		/// <summary>
		/// Item returns the PlasmidMap wrapper type rather than IChemDrawPlasmidMap, so callers
		/// work with whatever members that type exposes.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		PlasmidMap Item([In] int index);
	}

	[ComImport, Guid("F06B3507-3060-4095-8406-B8BDD00A054E"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IChemDrawPlasmidMarker : IChemDrawObject
	{
		/// <summary>
		/// Same shared object layout as the picture and plasmid map interfaces. Reordering these
		/// three would shift the vtable slots that early-bound calls use.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(19)]
		void Delete();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(23)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(24)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
	}

	[ComImport, DefaultMember("Item"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), 
	 Guid("ABCB3507-3060-4095-8406-B8BDD00A054E")]
	public interface IChemDrawPlasmidMarkers : IEnumerable
	{
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		/// <summary>
		/// Each Item call crosses into the control and returns a fresh wrapper reference for the
		/// element at that index.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		PlasmidMarker Item([In] int index);
	}

	[ComImport, Guid("DEFB3507-3060-4095-8406-BBCDD00A054E"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IChemDrawPlasmidRegion : IChemDrawObject
	{
		/// <summary>
		/// A region carries only the shared object members and has no add methods of its own.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(19)]
		void Delete();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(23)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(24)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
	}

	[ComImport, 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), 
	 DefaultMember("Item"), Guid("DEFB3507-3060-4095-8406-EEFDD00A054E")]
	public interface IChemDrawPlasmidRegions : IEnumerable
	{
		/// <summary>
		/// Identical enumerator declaration to the other collections. Each collection needs its own
		/// copy because the attribute set cannot be inherited through IEnumerable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		PlasmidRegion Item([In] int index);
	}

	[ComImport, 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), 
	 DefaultMember("Item"), Guid("F745F388-8D27-4BE8-9A3E-A082E20EEBBC")]
	public interface IChemDrawReactionSchemes : IEnumerable
	{
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		/// <summary>
		/// Item returns a ReactionScheme wrapper, and the native side defines what each index
		/// refers to.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ReactionScheme Item([In] int index);
	}

	[ComImport, 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), 
	 Guid("17E5A261-238D-44B1-BE44-704C63DF60DC"), DefaultMember("Item")]
	public interface IChemDrawReactionStepComponents : IEnumerable
	{
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		/// <summary>
		/// Unlike the other collections, each element here is itself an Objects value rather than a
		/// single drawing object, so one index yields a group.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Objects Item([In] int index);
	}

	[ComImport, DefaultMember("Item"), 
	 Guid("1AF22C1E-B493-4B09-93BF-CBF17E8E0C9E"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IChemDrawReactionSteps : IEnumerable
	{
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ReactionStep Item([In] int index);
	}

	/// <summary>
	/// IChemDrawRect does not extend IChemDrawObject, so it has no Delete or tag members. Its
	/// geometry methods take Rect and Point interfaces, not managed structs, so each argument
	/// passes by interface pointer.
	/// </summary>
	[ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), 
	 Guid("F1D58CFF-BF62-4A96-9889-CF509CEE2134")]
	public interface IChemDrawRect
	{
		/// <summary>
		/// dx and dy are passed by value as 8-byte doubles. Offset returns nothing, so its effect
		/// is only visible by reading a rectangle afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(101)]
		void Offset([In] double dx, [In] double dy);

		[MethodImpl(MethodImplOptions.InternalCall), DispId(102)]
		void Inflate([In] double dx, [In] double dy);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(103)]
		void Deflate([In] double dx, [In] double dy);
		/// <summary>
		/// Intersection and Union also return void, so no combined rectangle comes back from the
		/// call. The argument is marked In only.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(104)]
		void Intersection([In, MarshalAs(UnmanagedType.Interface)] Rect newVal);

		/// <summary>
		/// Overlaps, IsWithin and PtInRect return bools marshaled as VARIANT_BOOL, and each reads
		/// its single argument without passing anything back through it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(105)]
		bool Overlaps([In, MarshalAs(UnmanagedType.Interface)] Rect newVal);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(106)]
		void Union([In, MarshalAs(UnmanagedType.Interface)] Rect newVal);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(107)]
		bool IsWithin([In, MarshalAs(UnmanagedType.Interface)] Rect newVal);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(108)]
		bool PtInRect([In, MarshalAs(UnmanagedType.Interface)] Point newVal);
	}

	[ComImport, Guid("9E1AA3CF-C409-4B36-86B6-38FE7BACD504"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IChemDrawSGComponent
	{
		/// <summary>
		/// Like AddMarker, the SGProperty result comes back through the In and Out ref argument
		/// instead of a return value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
		void AddProperty([In, MarshalAs(UnmanagedType.Interface), Out] ref SGProperty retval);
	}

	[ComImport, DefaultMember("Item"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), 
	 Guid("BE1EA86E-C241-43B1-892B-05771CA47928")]
	public interface IChemDrawSGComponents : IEnumerable
	{
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		/// <summary>
		/// Item returns an SGComponent wrapper, whose AddProperty call feeds the properties listed
		/// by IChemDrawSGProperties.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SGComponent Item([In] int index);
	}

	[ComImport, DefaultMember("Item"), 
	 Guid("2214F33B-47B7-4CD8-AC4D-1906F3719D70"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IChemDrawSGProperties : IEnumerable
	{
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SGProperty Item([In] int index);
	}

	[ComImport, Guid("6AFCFA13-5595-49A9-8661-9013BF5FC1B7"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IChemDrawSettings
	{
		/// <summary>
		/// Both arguments are marshaled as VARIANTs (UnmanagedType.Struct on object). Any boxed
		/// value the runtime can convert to a VARIANT is accepted: a string becomes a BSTR, an int
		/// becomes VT_I4, and null becomes VT_EMPTY.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(27)]
		void ApplySettings([In, MarshalAs(UnmanagedType.Struct)] object dataType, [In, MarshalAs(UnmanagedType.Struct)] object newVal);
	}

	[ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), 
	 Guid("380714EE-CEC4-43C7-9D98-1CA296E19AD3")]
	public interface IChemDrawSpline : IChemDrawObject
	{
		[MethodImpl(MethodImplOptions.InternalCall), DispId(19)]
		void Delete();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(23)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(24)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);

		/// <summary>
		/// GetPoint returns a Point interface wrapper for the given index. The index is a plain int
		/// with no managed range check.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(102)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Point GetPoint([In] int index);
		/// <summary>
		/// SetPoint passes the Point as an interface pointer, so the control receives the COM
		/// object itself rather than a copy of its coordinates.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(103)]
		void SetPoint([In] int index, [In, MarshalAs(UnmanagedType.Interface)] Point newVal);
	}

	[ComImport, Guid("272423F1-2909-4340-8870-8062530ADD05"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), 
	 DefaultMember("Item")]
	public interface IChemDrawSplines : IEnumerable
	{
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Spline Item([In] int index);
	}

	[ComImport, Guid("AE1B4CE5-BCBE-4F51-850E-0564C67DE840"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IChemDrawStoichiometryGrid : IChemDrawObject
	{
		/// <summary>
		/// The stoichiometry grid uses only the shared object layout with DispIds 19, 23 and 24.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(19)]
		void Delete();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(23)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(24)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
	}

	[ComImport, Guid("27109627-9196-4F73-8D89-25FC8B9C9592"), 
	 TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), 
	 DefaultMember("Item")]
	public interface IChemDrawStoichiometryGrids : IEnumerable
	{
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		/// <summary>
		/// Item returns a StoichiometryGrid wrapper. As with every collection here, a failing
		/// HRESULT, such as one for an index the control rejects, surfaces as an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		StoichiometryGrid Item([In] int index);
	}
}
