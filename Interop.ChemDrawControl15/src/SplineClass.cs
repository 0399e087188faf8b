/*
 * Wraps a native spline object. Its points are read and written one at a time by index, as Point
 * interface wrappers. The object members exist twice: as public methods with DispIds 19, 23 and
 * 24, and as explicit IChemDrawObject implementations. A call made through an IChemDrawObject
 * reference therefore lands on the explicit slot, not the public method. Neither set has a managed
 * body, so both go to the COM object.
 */
namespace ChemDrawControl15
{
    using System;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [Guid("38546A41-B786-4183-B25B-0A043CD34E92")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class SplineClass : IChemDrawSpline, Spline, IChemDrawObject
    {
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Delete();
        /// <summary>
        /// The tag name is passed as a BSTR, and the result comes back as an interface wrapper.
        /// </summary>
        [DispId(23)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern IChemDrawObjectTag GetObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        [DispId(24)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern IChemDrawObjectTag MakeObjectTag([In()] [MarshalAs(UnmanagedType.BStr)] string name, [In()] bool duplicatesAllowed);
        /// <summary>
        /// The native object checks the index range and base. A failing call reaches the caller as
        /// an exception, following the usual COM interop HRESULT translation.
        /// </summary>
        [DispId(102)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern Point GetPoint([In()] int index);
        /// <summary>
        /// SetPoint passes the new Point in as an interface pointer. Used with GetPoint, it lets a
        /// caller replace the point at a given index.
        /// </summary>
        [DispId(103)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetPoint([In()] int index, [In()] [MarshalAs(UnmanagedType.Interface)] Point newVal);
        /// <summary>
        /// Serves calls made through an IChemDrawObject reference. Unlike the public members above,
        /// these explicit implementations carry no DispId attributes.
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
