namespace ChemDrawControl18
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The CoClass Application.
    /// </summary>
    [Guid("8E824FDD-CCDA-4258-B9B1-2AA4C95EEC05")]
    [TypeLibType(((short)(9)))]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("name")]
    [ComImport()]
    public class ApplicationClass : IChemDrawCtlApplication, Application {
        
        /// <summary>
        /// Method UpdateRunLevel.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void UpdateRunLevel([MarshalAs(UnmanagedType.Struct)] object progLevel);
    }
}
