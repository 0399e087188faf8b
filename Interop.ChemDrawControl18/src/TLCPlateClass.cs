/*
 * Wraps a COM plate object, reachable as TLCPlate and as IChemDrawObject, with every member extern
 * and forwarded by the runtime. Delete and the object-tag calls come from the shared object
 * interface. AddLane is the plate's own method for growing its lanes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ChemDrawControl18
{
	[ComImport]
	[Guid("F095719B-AD83-4124-9E61-E68712414ADA")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TLCPlateClass : TLCPlate, IChemDrawTLCPlate, IChemDrawObject
	{
		[DispId(19)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Delete();

		/// <summary>
		/// Looks up a tag by its BSTR-marshaled name and returns the COM tag interface.
		/// </summary>
		[DispId(23)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IChemDrawObjectTag GetObjectTag([In] [MarshalAs(UnmanagedType.BStr)] string name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(24)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IChemDrawObjectTag MakeObjectTag([In] [MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);

		/// <summary>
		/// The retval reference goes in and comes back as an interface pointer, so the COM method
		/// can place a TLCLane in the caller's variable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(201)]
		public virtual extern void AddLane([In] [Out] [MarshalAs(UnmanagedType.Interface)] ref TLCLane retval);

		/// <summary>
		/// These explicit copies answer calls made through an IChemDrawObject reference. The
		/// runtime sends them through that COM interface rather than through the public methods
		/// above.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IChemDrawObject.Delete();

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern IChemDrawObjectTag IChemDrawObject.GetObjectTag([In] [MarshalAs(UnmanagedType.BStr)] string name);

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern IChemDrawObjectTag IChemDrawObject.MakeObjectTag([In] [MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
	}
}
