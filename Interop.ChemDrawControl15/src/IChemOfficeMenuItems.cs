/*
 * Declares the COM dual interface for a collection of menu items, giving managed code enumeration,
 * lookup, insertion and removal. Each member is an extern stub that the runtime forwards to the
 * underlying COM object by the DispId on that member.
 */
namespace ChemDrawControl15;

using global::System.Collections;
using global::System.Reflection;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;

[DefaultMember("Item")]
[Guid("86BE5C08-1B92-11D0-87CF-1020AFD1F1AF")]
[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
[ComImport]
public interface IChemOfficeMenuItems : IEnumerable
{
    /// <summary>
    /// DispId -4 is the standard new-enum slot; the custom marshaler wraps the returned
    /// IEnumVARIANT as an IEnumerator so the collection works with foreach.
    /// </summary>
    [DispId(-4)]
    [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    new IEnumerator GetEnumerator();

    /// <summary>
    /// The index is marshalled as a VARIANT, so the COM side decides which index types it accepts;
    /// the result is late-bound and must be cast by the caller.
    /// </summary>
    [DispId(0)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    object Item([In][MarshalAs(UnmanagedType.Struct)] ref object index);

    /// <summary>
    /// Caption goes over as a BSTR and beforeIndex is required. The objectName and itemType
    /// arguments are marked optional and may be left out.
    /// </summary>
    [DispId(4)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    object Add([In][MarshalAs(UnmanagedType.BStr)] string Caption, [In][MarshalAs(UnmanagedType.Struct)] ref object beforeIndex, [Optional][In][MarshalAs(UnmanagedType.Struct)] ref object objectName, [Optional][In][MarshalAs(UnmanagedType.Struct)] ref object itemType);

    [DispId(5)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Remove([In][MarshalAs(UnmanagedType.Struct)] ref object index);
}
