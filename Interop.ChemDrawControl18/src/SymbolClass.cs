/*
 * Wraps a COM symbol object, identified by the class GUID below, so managed code can reach it
 * through the Symbol and IChemDrawObject interfaces. Every member is extern, so the runtime
 * forwards each call straight to the COM object, and the class holds no state of its own.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ChemDrawControl18
{
	[ComImport]
	[Guid("8312EA2F-E7BA-48D0-A45A-6A0933C471E1")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SymbolClass : Symbol, IChemDrawSymbol, IChemDrawObject
	{
		[DispId(19)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Delete();

		[DispId(23)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IChemDrawObjectTag GetObjectTag([In] [MarshalAs(UnmanagedType.BStr)] string name);

		/// <summary>
		/// The name is marshaled as a BSTR. The bool reaches the COM method as the
		/// duplicatesAllowed flag.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(24)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IChemDrawObjectTag MakeObjectTag([In] [MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);

		/// <summary>
		/// These explicit implementations serve callers that hold only an IChemDrawObject
		/// reference, and the runtime routes them through that COM interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IChemDrawObject.Delete();

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern IChemDrawObjectTag IChemDrawObject.GetObjectTag([In] [MarshalAs(UnmanagedType.BStr)] string name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IChemDrawObjectTag IChemDrawObject.MakeObjectTag([In] [MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
	}
}
