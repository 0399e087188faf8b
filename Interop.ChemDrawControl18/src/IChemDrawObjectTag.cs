/*
 * Types a named tag attached to a drawing object; because it derives from the base object
 * interface, a tag can itself be deleted and carry tags of its own.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("6DA748D4-4F21-45EA-BF09-F493643180F0"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface IChemDrawObjectTag : IChemDrawObject
    {
        /// <summary>
        /// The base members are redeclared first so the vtable order matches what the native object
        /// implements.
        /// </summary>
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
    }
}
