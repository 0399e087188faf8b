/*
 * Exposes a collection of plasmid markers that can be enumerated with foreach or indexed by
 * integer position.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("ABCB3507-3060-4095-8406-B8BDD00A054E"), ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("Item")]
    public interface IChemDrawPlasmidMarkers : IEnumerable
    {
        /// <summary>
        /// The restricted new-enum member, DispId -4, is adapted by the custom marshaler into an
        /// IEnumerator, and new hides the inherited method.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// DispId 0 together with DefaultMember marks Item as the default member.
        /// </summary>
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PlasmidMarker Item([In] int index);
    }
}
