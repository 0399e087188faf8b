/*
 * Binds a .NET class to the COM bracket coclass by its GUID, exposing only deletion and named
 * object tags. Every method is extern and implemented by the runtime, so calls go to the COM
 * object, with names passed as BSTRs and tags returned as COM interfaces. The three operations
 * exist both as public members with dispatch IDs and as explicit IChemDrawObject members, so a
 * bracket can be handled through that shared interface.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The CoClass Bracket.
    /// </summary>
    [Guid("FB228C53-2C73-4E33-8FE0-0FA8307B1495")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class BracketClass : IChemDrawBracket, Bracket, IChemDrawObject {
        
        /// <summary>
        /// Method Delete.
        /// </summary>
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Delete();
        
        /// <summary>
        /// Method GetObjectTag.
        /// </summary>
        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IChemDrawObjectTag GetObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// Method MakeObjectTag.
        /// </summary>
        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IChemDrawObjectTag MakeObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name, [In()] bool duplicatesAllowed);
        
        /// <summary>
        /// Callable only through an IChemDrawObject reference; the runtime forwards it to the COM
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IChemDrawObject.Delete();
        
        /// <summary>
        /// Explicit counterpart of the public GetObjectTag.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IChemDrawObjectTag IChemDrawObject.GetObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// Explicit counterpart of MakeObjectTag, passing duplicatesAllowed as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IChemDrawObjectTag IChemDrawObject.MakeObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name, [In()] bool duplicatesAllowed);
    }
}
