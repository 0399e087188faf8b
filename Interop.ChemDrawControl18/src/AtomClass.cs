/*
 * Binds a .NET class to the COM atom coclass by its GUID. Besides the deletion and object-tag
 * calls shared with other drawing objects, it lets a caller attach or detach another atom, add an
 * atom mapping, clear mappings, and expand the atom's label into a structure. Every method is
 * extern with code supplied by the runtime, so each call is passed to the COM object, with atoms
 * handed over as COM interfaces and names as BSTRs. The shared calls appear twice, publicly with
 * dispatch IDs and explicitly for IChemDrawObject, so calls through either the class or that
 * interface reach the COM object.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The CoClass Atom.
    /// </summary>
    [Guid("9223C2F8-7FEC-43FF-BAA1-69E240AD17A2")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class AtomClass : IChemDrawAtom, Atom, IChemDrawObject {
        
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
        /// Method AddAttachedAtom.
        /// </summary>
        [DispId(109)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void AddAttachedAtom([In()] [MarshalAs(UnmanagedType.Interface)] Atom pVal);
        
        /// <summary>
        /// Method RemoveAttachedAtom.
        /// </summary>
        [DispId(110)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void RemoveAttachedAtom([In()] [MarshalAs(UnmanagedType.Interface)] Atom pVal);
        
        /// <summary>
        /// Method AddMappedAtom.
        /// </summary>
        [DispId(130)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void AddMappedAtom([In()] [MarshalAs(UnmanagedType.Interface)] Atom pVal);
        
        /// <summary>
        /// Method DeleteMapping.
        /// </summary>
        [DispId(131)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void DeleteMapping();
        
        /// <summary>
        /// Method ExpandLabelToStructure.
        /// </summary>
        [DispId(141)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ExpandLabelToStructure();
        
        /// <summary>
        /// Explicit IChemDrawObject implementation, callable only through that interface type; it
        /// reaches the same COM deletion as the public Delete.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IChemDrawObject.Delete();
        
        /// <summary>
        /// Same lookup as the public GetObjectTag, used when the atom is held as an
        /// IChemDrawObject.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IChemDrawObjectTag IChemDrawObject.GetObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// Interface form of MakeObjectTag, passing the name as a BSTR and the duplicatesAllowed
        /// flag unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IChemDrawObjectTag IChemDrawObject.MakeObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name, [In()] bool duplicatesAllowed);
    }
}
