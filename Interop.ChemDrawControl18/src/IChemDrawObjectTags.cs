/*
 * Exposes a collection of object tags that can be enumerated with foreach or indexed by an integer
 * position.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("05BE5E8B-5983-46E5-81A8-F80F5C21957A"), DefaultMember("Item"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface IChemDrawObjectTags : IEnumerable
    {
        /// <summary>
        /// DispId -4 marks the new-enum member; the marshaler converts the returned IEnumVARIANT
        /// into an IEnumerator, and new replaces the inherited IEnumerable method.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// DispId 0 and DefaultMember make Item the default accessor.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        IChemDrawObjectTag Item([In] int index);
    }
}
