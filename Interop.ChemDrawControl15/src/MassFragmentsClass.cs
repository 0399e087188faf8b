/*
 * Wraps the COM coclass for a read-only collection of mass fragments. Callers can enumerate it or
 * fetch one fragment by integer index, and each fragment comes back as a typed MassFragment
 * interface rather than a late-bound object.
 */
namespace ChemDrawControl15;

using global::System.Collections;
using global::System.Reflection;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;

[ComImport]
[Guid("7D717A46-968E-47EB-B78E-C32DD437DCCC")]
[DefaultMember("Item")]
[ClassInterface(ClassInterfaceType.None)]
public class MassFragmentsClass : IChemDrawMassFragments, MassFragments, IEnumerable
{
    /// <summary>
    /// DispId -4 is the new-enum slot, adapted to IEnumerator by the custom marshaler.
    /// </summary>
    [DispId(-4)]
    [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public virtual extern IEnumerator GetEnumerator();

    /// <summary>
    /// The index is a plain 32-bit int, not a VARIANT, so only numeric lookup is possible here.
    /// </summary>
    [DispId(0)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern MassFragment Item([In] int index);
}
