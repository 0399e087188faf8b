/*
 * Wraps the native settings object. It is flagged as an application object with a predeclared
 * instance, and it exposes one forwarded call, ApplySettings.
 */
namespace ChemDrawControl15
{
    using System;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [Guid("17286FD1-D2DE-489C-9FCB-392DE736405B")]
    [TypeLibType(TypeLibTypeFlags.FAppObject | TypeLibTypeFlags.FPreDeclId)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class SettingsClass : IChemDrawSettings, Settings
    {
        /// <summary>
        /// Both arguments are marshaled as VARIANTs, so any value that converts to one can be
        /// passed. The native object decides which combinations it accepts.
        /// </summary>
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ApplySettings([In] [MarshalAs(UnmanagedType.Struct)] object dataType, [In] [MarshalAs(UnmanagedType.Struct)] object newVal);
    }
}
