/*
 * Describes a group in the COM drawing control as a dual interface, so each call reaches the
 * native group through the runtime wrapper, either by vtable slot or by DispId. Beyond the shared
 * object members it exposes a group type, an ID, an atom collection and a group collection, all
 * read-only.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("40957F2E-AC2D-44B4-B237-A7E2A825E636"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawGroup : IChemDrawObject
    {
        /// <summary>
        /// Inherited members are declared again, first and in the base order, because COM interop
        /// builds a derived interface's vtable only from its own declarations.
        /// </summary>
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x17), MethodImpl(MethodImplOptions.InternalCall)]
        IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x18)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);

        // Properties that the chemistry integration (005) reads, added to this slice (their DispIds are not known here)
        CDGroupType GroupType { get; }
        int ID { get; }
        Atoms Atoms { get; }
        Groups Groups { get; }
    }
}
