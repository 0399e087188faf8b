/*
 * Exposes the drawing's picture collection so managed code can enumerate it or fetch one picture
 * by integer index.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("Item"), Guid("41652842-15D6-44AE-AEFF-B51B179CF019"), ComImport]
    public interface IChemDrawPictures : IEnumerable
    {
        /// <summary>
        /// The restricted DispId -4 member is the COM enumerator; the marshaler adapts it to
        /// IEnumerator, and new hides IEnumerable's version.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FRestricted), MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// DispId 0 makes Item the default value.
        /// </summary>
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Picture Item([In] int index);
    }
}
