/*
 * Binds a .NET class to the COM bond coclass by its GUID. Besides the shared delete and object-tag
 * calls, it offers OtherAtom, which takes one atom and returns an atom from the COM side. Each
 * method is extern and implemented by the runtime, which forwards the call to the COM object and
 * marshals atoms as interfaces and names as BSTRs. The explicit IChemDrawObject members let a bond
 * be handled through the same interface that the atom, arrow and bracket classes here also
 * implement.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The CoClass Bond.
    /// </summary>
    [Guid("279223DE-BC42-4AC6-8ABA-F880A155630E")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class BondClass : IChemDrawBond, Bond, IChemDrawObject {
        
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
        /// Method OtherAtom.
        /// </summary>
        [DispId(113)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Atom OtherAtom([In()] [MarshalAs(UnmanagedType.Interface)] Atom thisAtom);
        
        /// <summary>
        /// Reachable only through an IChemDrawObject reference, it deletes through the COM object
        /// as the public Delete does.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IChemDrawObject.Delete();
        
        /// <summary>
        /// Interface form of GetObjectTag, with the same BSTR name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IChemDrawObjectTag IChemDrawObject.GetObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// Interface form of MakeObjectTag; both arguments pass through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IChemDrawObjectTag IChemDrawObject.MakeObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name, [In()] bool duplicatesAllowed);
    }
}
