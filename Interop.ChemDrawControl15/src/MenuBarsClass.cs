/*
 * Wraps the COM coclass for the collection of menu bars, exposing enumeration and indexed lookup.
 * Items are returned as late-bound IDispatch objects that the caller must cast to a menu-bar
 * interface.
 */
namespace ChemDrawControl15;

using global::System.Collections;
using global::System.Reflection;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;

[ComImport]
[Guid("3B6998D4-8AE3-4029-9927-EE6D838F05BC")]
[DefaultMember("Item")]
[ClassInterface(ClassInterfaceType.None)]
public class MenuBarsClass : IChemOfficeMenuBars, MenuBars, IEnumerable
{
    [DispId(-4)]
    [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public virtual extern IEnumerator GetEnumerator();

    /// <summary>
    /// The index is a 16-bit short, so values outside -32768 to 32767 cannot be expressed; the
    /// result is late-bound and must be cast.
    /// </summary>
    [DispId(0)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    public virtual extern object Item([In] short index);
}
