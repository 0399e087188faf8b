/*
 * Describes a marker on a plasmid map as a COM dual interface that carries only the shared object
 * members for deletion and tagging.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("F06B3507-3060-4095-8406-B8BDD00A054E"), ComImport]
    public interface IChemDrawPlasmidMarker : IChemDrawObject
    {
        /// <summary>
        /// Redeclaring the base members first keeps the vtable order that the native object
        /// implements.
        /// </summary>
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x18)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
    }
}
