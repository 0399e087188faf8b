/*
 * Wraps a native COM collection of reaction steps and hands back ReactionStep references marshaled
 * from interface pointers. No member has a managed body, so both lookup by index and enumeration
 * run inside the COM object.
 */
namespace ChemDrawControl15
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [Guid("A86415E5-40A4-4765-8A8A-F58627F0D0DC")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    [DefaultMember("Item")]
    public class ReactionStepsClass : IChemDrawReactionSteps, ReactionSteps, IEnumerable
    {
        /// <summary>
        /// Item is the default member through DispId 0 and DefaultMember. The native object decides
        /// the index base and what happens when an index is out of range.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern ReactionStep Item([In] int index);
        /// <summary>
        /// DispId -4 marks the standard enumerator. The custom marshaler adapts its IEnumVARIANT to
        /// IEnumerator so that foreach works.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern IEnumerator GetEnumerator();
    }
}
