/*
 * Wraps the COM coclass for a collection of object tags, exposing enumeration and integer-indexed
 * lookup. Unlike the menu collections, items come back as typed IChemDrawObjectTag interfaces.
 */
namespace ChemDrawControl15;

using global::System.Collections;
using global::System.Reflection;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;

[ComImport]
[Guid("662C4819-25C0-42E1-8A24-BBB4B433AA1B")]
[DefaultMember("Item")]
[ClassInterface(ClassInterfaceType.None)]
public class ObjectTagsClass : IChemDrawObjectTags, ObjectTags, IEnumerable
{
    [DispId(-4)]
    [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public virtual extern IEnumerator GetEnumerator();

    /// <summary>
    /// The 32-bit int index allows numeric lookup only, and the result needs no cast.
    /// </summary>
    [DispId(0)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern IChemDrawObjectTag Item([In] int index);
}
