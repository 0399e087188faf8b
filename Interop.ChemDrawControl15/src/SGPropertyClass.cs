/*
 * Wraps one native SGProperty object, which exposes only the shared operations: delete, get a tag
 * by name, and make a tag by name. Each call is forwarded to the COM object.
 */
namespace ChemDrawControl15
{
    using System;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [Guid("E095719A-AD83-4124-9E61-D68712414ADA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class SGPropertyClass : IChemDrawSGProperty, SGProperty, IChemDrawObject
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Delete();
        /// <summary>
        /// The name is marshaled as a BSTR, and the tag comes back wrapped from a COM interface
        /// pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IChemDrawObjectTag GetObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IChemDrawObjectTag MakeObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name, [In()] bool duplicatesAllowed);
    }
}
