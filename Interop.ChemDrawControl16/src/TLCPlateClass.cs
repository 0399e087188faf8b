/*
 * Declares the managed wrapper for a native plate object. Lanes are added to it through a ref
 * argument, and it can be deleted or tagged by name. The runtime forwards each extern member to
 * the COM object, and calls through IChemDrawObject reach it by way of the explicit members at the
 * end.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ChemDrawControl16
{
	[Guid("F095719B-AD83-4124-9E61-E68712414ADA")]
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	public class TLCPlateClass : IChemDrawTLCPlate, TLCPlate, IChemDrawObject
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(19)]
		public virtual extern void Delete();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(23)]
		public virtual extern IChemDrawObjectTag GetObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name);

		/// <summary>
		/// When duplicatesAllowed is marshaled, it is converted to the COM boolean form before it
		/// crosses to the native side.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(24)]
		public virtual extern IChemDrawObjectTag MakeObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);

		/// <summary>
		/// The lane the native side writes back overwrites the caller's variable, because the
		/// parameter is marshaled both in and out.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(201)]
		public virtual extern void AddLane([In][Out][MarshalAs(UnmanagedType.Interface)] ref TLCLane retval);

		/// <summary>
		/// An IChemDrawObject reference dispatches here instead of to the public Delete.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IChemDrawObject.Delete();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IChemDrawObjectTag IChemDrawObject.GetObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IChemDrawObjectTag IChemDrawObject.MakeObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
	}
}
