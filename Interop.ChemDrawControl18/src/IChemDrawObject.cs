/*
 * Declares the base COM interface for drawing objects: deleting an object, and looking up or
 * creating a named tag on it, with each call going straight to the native object.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport, Guid("A341E650-F6F0-4068-B499-C231DDEBFBFD")]
    public interface IChemDrawObject
    {
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        /// <summary>
        /// The name travels as a BSTR and the flag as a VARIANT_BOOL, the default bool form for COM
        /// interfaces; the tag comes back as an interface pointer.
        /// </summary>
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
    }
}
