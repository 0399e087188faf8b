/*
 * Wraps a COM lane object. AddSpot passes retval by reference in both directions, so the COM side
 * can hand back a TLCSpot in it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ChemDrawControl18
{
	[ComImport]
	[Guid("CC1E0F53-EFBE-4437-AD4F-D3416256DBA4")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TLCLaneClass : TLCLane, IChemDrawTLCLane
	{
		[DispId(201)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void AddSpot([In] [Out] [MarshalAs(UnmanagedType.Interface)] ref TLCSpot retval);
	}
}
