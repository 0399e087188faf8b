namespace ChemDrawControl18
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The CoClass Atoms.
    /// </summary>
    [Guid("4CEF6122-5768-4283-8B7E-C3AF5A2D9483")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Item")]
    [ComImport()]
    public class AtomsClass : IChemDrawAtoms, Atoms, System.Collections.IEnumerable {
        
        /// <summary>
        /// Method GetEnumerator.
        /// That is the Atoms object's IEnumVARIANT interface.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(((short)(1)))]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Method Item.
        /// That is the default member of the Atoms object.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Atom Item([In()] int index);

        /// <summary>
        /// Property Count, which the chemistry integration (005) reads (added to this slice).
        /// </summary>
        public virtual extern int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
    }
}
