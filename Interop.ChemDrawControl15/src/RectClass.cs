/*
 * Wraps a native rectangle object. All of its geometry operations run inside COM: no method has a
 * managed body, and each one is dispatched under DispIds 101 through 108. Distances travel as
 * doubles. The second operand of each comparison or combining operation is passed in as a Rect or
 * Point COM interface pointer.
 */
namespace ChemDrawControl15
{
    using System;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [Guid("1AE58E0F-D781-463C-A84E-A1F2B12A5072")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class RectClass : IChemDrawRect, Rect
    {
        /// <summary>
        /// Offset, Inflate and Deflate each take a separate x amount and y amount as doubles, and
        /// they return no value to the caller.
        /// </summary>
        [DispId(101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Offset([In] double dx, [In] double dy);
        [DispId(102)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Inflate([In] double dx, [In] double dy);
        [DispId(103)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Deflate([In] double dx, [In] double dy);
        /// <summary>
        /// Intersection and Union return no value. Their argument is marked [In] only, so the other
        /// rectangle is not marshaled back to the caller.
        /// </summary>
        [DispId(104)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Intersection([In] [MarshalAs(UnmanagedType.Interface)] Rect newVal);
        /// <summary>
        /// Overlaps, IsWithin and PtInRect each return a bool computed by the native object. A null
        /// argument reaches the native side as a null interface pointer, and the native object
        /// decides how to treat it.
        /// </summary>
        [DispId(105)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool Overlaps([In] [MarshalAs(UnmanagedType.Interface)] Rect newVal);
        [DispId(106)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Union([In] [MarshalAs(UnmanagedType.Interface)] Rect newVal);
        [DispId(107)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool IsWithin([In] [MarshalAs(UnmanagedType.Interface)] Rect newVal);
        [DispId(108)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool PtInRect([In] [MarshalAs(UnmanagedType.Interface)] Point newVal);
    }
}
