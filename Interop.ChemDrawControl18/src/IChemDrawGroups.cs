/*
 * Exposes the control's group collection to .NET code, which can walk it with foreach or fetch one
 * group by integer index.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("E5164832-7AFC-463A-9C19-A1AF6D191020"), DefaultMember("Item"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface IChemDrawGroups : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard new-enum slot; the custom marshaler wraps the native
        /// IEnumVARIANT as an IEnumerator, and new hides the plain IEnumerable method behind this
        /// one.
        /// </summary>
        [DispId(-4), TypeLibFunc(TypeLibFuncFlags.FRestricted), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// DispId 0 makes Item the default value for late-bound callers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        Group Item([In] int index);
    }
}
