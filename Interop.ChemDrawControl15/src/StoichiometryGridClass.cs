/*
 * Wraps one native stoichiometry grid object, which exposes only delete and named-tag operations.
 * Each operation is declared twice: publicly with DispIds 19, 23 and 24, and as an explicit
 * IChemDrawObject implementation. Calls made through an IChemDrawObject reference reach the
 * explicit versions. Neither version has a managed body, so both are forwarded to the COM object
 * created from the class Guid.
 */
namespace ChemDrawControl15
{
    using System;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [Guid("E095719B-AD83-4124-9E61-D68712414ADA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class StoichiometryGridClass : IChemDrawStoichiometryGrid, StoichiometryGrid, IChemDrawObject
    {
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Delete();
        /// <summary>
        /// The name is marshaled as a BSTR, and the returned tag is wrapped from a COM interface
        /// pointer.
        /// </summary>
        [DispId(23)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern IChemDrawObjectTag GetObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        /// <summary>
        /// duplicatesAllowed is passed through unchanged, and the native side decides what happens
        /// when a tag of that name already exists.
        /// </summary>
        [DispId(24)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern IChemDrawObjectTag MakeObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name, [In()] bool duplicatesAllowed);
        /// <summary>
        /// Explicit IChemDrawObject slots with no DispId attributes. They are the members chosen
        /// when the grid is held as an IChemDrawObject.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IChemDrawObject.Delete();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IChemDrawObjectTag IChemDrawObject.GetObjectTag([In] [MarshalAs(UnmanagedType.BStr)] string name);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IChemDrawObjectTag IChemDrawObject.MakeObjectTag([In] [MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
    }
}
