namespace ChemDrawControl18
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The CoClass Brackets.
    /// </summary>
    [Guid("A22FF012-F4FB-44BB-8B14-60471A2B362C")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Item")]
    [ComImport()]
    public class BracketsClass : IChemDrawBrackets, Brackets, System.Collections.IEnumerable {
        
        /// <summary>
        /// Method GetEnumerator.
        /// That is the Brackets object's IEnumVARIANT interface.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(((short)(1)))]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Method Item.
        /// That is the default member of the Brackets object.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Bracket Item([In()] int index);
    }
}
