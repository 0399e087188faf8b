/*
 * Wraps the COM coclass that implements the menu-item collection interface, so the collection can
 * be used through the class type directly. Every member repeats the interface's DispId and
 * marshalling, so a call through the class or through IChemOfficeMenuItems reaches the same COM
 * slot.
 */
namespace ChemDrawControl15;

using global::System.Collections;
using global::System.Reflection;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;

[ComImport]
[Guid("297B02B8-B87A-462D-BA8C-05739BE73365")]
[DefaultMember("Item")]
[ClassInterface(ClassInterfaceType.None)]
public class MenuItemsClass : IChemOfficeMenuItems, MenuItems, IEnumerable
{
    /// <summary>
    /// Enumeration goes through DispId -4, and the custom marshaler adapts the COM enumerator to
    /// IEnumerator.
    /// </summary>
    [DispId(-4)]
    [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public virtual extern IEnumerator GetEnumerator();

    /// <summary>
    /// The index is sent as a VARIANT marked In, so any change the COM side makes to it is not
    /// copied back.
    /// </summary>
    [DispId(0)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    public virtual extern object Item([In][MarshalAs(UnmanagedType.Struct)] ref object index);

    /// <summary>
    /// Returns the new item as a late-bound object. objectName and itemType are optional and may be
    /// omitted.
    /// </summary>
    [DispId(4)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    public virtual extern object Add([In][MarshalAs(UnmanagedType.BStr)] string Caption, [In][MarshalAs(UnmanagedType.Struct)] ref object beforeIndex, [Optional][In][MarshalAs(UnmanagedType.Struct)] ref object objectName, [Optional][In][MarshalAs(UnmanagedType.Struct)] ref object itemType);

    /// <summary>
    /// Remove takes the same VARIANT index form as Item.
    /// </summary>
    [DispId(5)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Remove([In][MarshalAs(UnmanagedType.Struct)] ref object index);
}
