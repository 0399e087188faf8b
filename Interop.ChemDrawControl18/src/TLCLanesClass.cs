/*
 * Wraps the COM collection of lanes, offering indexed access through Item and foreach support
 * through GetEnumerator. Neither member has a managed body, and both are forwarded by the runtime.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ChemDrawControl18
{
	[ComImport]
	[Guid("55B4E3B9-38D6-43A8-A2B2-BA9AEC55774A")]
	[DefaultMember("Item")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TLCLanesClass : TLCLanes, IChemDrawTLCLanes, IEnumerable
	{
		/// <summary>
		/// FRestricted hides this enumerator from scripting clients. DispId -4 plus the custom
		/// marshaler let foreach consume the COM IEnumVARIANT.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[DispId(-4)]
		public virtual extern IEnumerator GetEnumerator();

		/// <summary>
		/// As the default member under DispId 0, Item answers an index lookup made without naming
		/// the method.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0)]
		public virtual extern TLCLane Item([In] int index);
	}
}
