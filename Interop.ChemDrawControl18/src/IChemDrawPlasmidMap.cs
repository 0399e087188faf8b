/*
 * Describes a plasmid map object as a COM dual interface: it has the shared object members, plus
 * two calls that add a marker or a region to the map.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("F06B3507-3060-4095-8406-CBBDD00A054E"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface IChemDrawPlasmidMap : IChemDrawObject
    {
        /// <summary>
        /// The inherited members are repeated first so their vtable slots line up with the native
        /// interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x13)]
        void Delete();
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
        /// <summary>
        /// The result comes back through an in/out reference: the caller passes a variable, and
        /// whatever the native side stores in it is copied back.
        /// </summary>
        [DispId(0x12d), MethodImpl(MethodImplOptions.InternalCall)]
        void AddMarker([MarshalAs(UnmanagedType.Interface), Out, In] ref PlasmidMarker retval);
        [DispId(0x12e), MethodImpl(MethodImplOptions.InternalCall)]
        void AddPlasmid([MarshalAs(UnmanagedType.Interface), Out, In] ref PlasmidRegion retval);
    }
}
