/*
 * Wraps a native lane object whose one member adds a spot to it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ChemDrawControl16
{
	[Guid("CC1E0F53-EFBE-4437-AD4F-D3416256DBA4")]
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	public class TLCLaneClass : IChemDrawTLCLane, TLCLane
	{
		/// <summary>
		/// The ref argument is marshaled in both directions, so the TLCSpot the native side writes
		/// back replaces the caller's variable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(201)]
		public virtual extern void AddSpot([In][Out][MarshalAs(UnmanagedType.Interface)] ref TLCSpot retval);
	}
}
