/*
 * Runtime-callable wrapper for one native reaction step object. It exposes only the shared object
 * operations: deleting the object, and reading or creating named tags. ClassInterfaceType.None
 * means no class interface is generated, so callers reach these members through the implemented
 * interfaces.
 */
namespace ChemDrawControl15
{
    using System;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [Guid("B5D3587D-B25C-4019-8B48-7964BC00133B")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class ReactionStepClass : IChemDrawReactionStep, ReactionStep, IChemDrawObject
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Delete();
        /// <summary>
        /// The tag name is passed as a BSTR, and the tag comes back as a COM interface pointer
        /// wrapped for .NET.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IChemDrawObjectTag GetObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        /// <summary>
        /// duplicatesAllowed is passed through unchanged, and the native side decides how to treat
        /// an existing tag with the same name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IChemDrawObjectTag MakeObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name, [In()] bool duplicatesAllowed);
    }
}
