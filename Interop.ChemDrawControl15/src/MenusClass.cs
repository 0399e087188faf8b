/*
 * Wraps the COM coclass for the menu collection, exposing enumeration, variant-indexed lookup, Add
 * and Remove with the same DispIds as IChemOfficeMenus. Returned menus are IDispatch references
 * that callers must cast.
 */
namespace ChemDrawControl15;

using global::System.Collections;
using global::System.Reflection;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;

[ComImport]
[Guid("FA855DB7-BB92-4F7B-9A09-97E389C15147")]
[DefaultMember("Item")]
[ClassInterface(ClassInterfaceType.None)]
public class MenusClass : IChemOfficeMenus, Menus, IEnumerable
{
    [DispId(-4)]
    [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public virtual extern IEnumerator GetEnumerator();

    [DispId(0)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    public virtual extern object Item([In][MarshalAs(UnmanagedType.Struct)] ref object index);

    /// <summary>
    /// Add needs both a caption, sent as a BSTR, and a VARIANT beforeIndex giving the insertion
    /// position; the new menu comes back late-bound.
    /// </summary>
    [DispId(4)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    public virtual extern object Add([In][MarshalAs(UnmanagedType.BStr)] string Caption, [In][MarshalAs(UnmanagedType.Struct)] ref object beforeIndex);

    /// <summary>
    /// Remove uses the same VARIANT index form as Item.
    /// </summary>
    [DispId(5)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Remove([In][MarshalAs(UnmanagedType.Struct)] ref object index);
}
