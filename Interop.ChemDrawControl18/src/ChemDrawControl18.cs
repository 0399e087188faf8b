/*
 * Declares managed views of the COM dispatch interfaces and coclasses in a type library, so .NET
 * code can work with tables, text, mass fragments, tagged objects and menu collections held by a
 * COM server. The interfaces fix the vtable layout and dispatch IDs each call uses. The ComImport
 * classes carry CLSIDs, so constructing one asks COM for the server object, and each extern method
 * forwards through the interface that declares it. Collection interfaces pair a restricted
 * GetEnumerator, converted from IEnumVARIANT so foreach works, with an Item lookup that is the
 * default member at dispatch ID 0. Warning CS1591 (missing XML comment on a public member) is
 * switched off here and restored after the namespace.
 */
#pragma warning disable 1591

namespace ChemDrawControl18
{
    /// <summary>
    /// The CLR does not flatten COM interface inheritance, so this interface redeclares the
    /// IChemDrawObject members with new, ahead of its own members. Declaration order sets the
    /// vtable slots after IUnknown and IDispatch, so reordering or inserting members sends later
    /// early-bound calls to the wrong slot. The flags value 4176 is the TypeLibTypeFlags sum 4096 +
    /// 64 + 16: FDispatchable, FDual and FHidden.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("C6812BB8-208C-4B0E-8393-FFE017B66A8E")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(((short)4176))]
    public interface IChemDrawTable : ChemDrawControl18.IChemDrawObject
    {
        /// <summary>
        /// Dispatch ID 19 matches the base declaration, so late-bound callers reach the same
        /// member. InternalCall leaves the body to the runtime, which calls the COM object's vtable
        /// slot and turns a failing HRESULT into an exception.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(19)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void Delete();
        
        /// <summary>
        /// The name is marshaled as a BSTR built from the managed string for the length of the
        /// call. The returned interface pointer is wrapped in a runtime callable wrapper typed as
        /// IChemDrawObjectTag.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(23)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new ChemDrawControl18.IChemDrawObjectTag GetObjectTag([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// The bool travels as a VARIANT_BOOL, the COM interop default for interface methods, so
        /// true arrives as -1 and false as 0. How duplicatesAllowed is applied is left to the
        /// server.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(24)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new ChemDrawControl18.IChemDrawObjectTag MakeObjectTag([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string name, [global::System.Runtime.InteropServices.InAttribute()] bool duplicatesAllowed);
        
        /// <summary>
        /// This is the first member past the three inherited ones, so its slot sits directly after
        /// MakeObjectTag. newRowNum goes over as a 32-bit value with no managed range check, so an
        /// out-of-range number only shows up as a COMException from the server's HRESULT.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(102)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AddRow([global::System.Runtime.InteropServices.InAttribute()] int newRowNum);
        
        /// <summary>
        /// AddColumn mirrors AddRow for columns at dispatch ID 103. newColumnNum reaches the server
        /// unchecked, and the method returns nothing, so success is signalled only by the absence
        /// of an exception.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(103)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AddColumn([global::System.Runtime.InteropServices.InAttribute()] int newColumnNum);
        
        /// <summary>
        /// DeleteRow has no return value, so a caller learns of a rejected rowNum only through the
        /// exception raised from the failing HRESULT.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(104)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DeleteRow([global::System.Runtime.InteropServices.InAttribute()] int rowNum);
        
        /// <summary>
        /// DeleteColumn is the column counterpart of DeleteRow at dispatch ID 105, and it is the
        /// last slot of this interface. Any member added later must go below it to keep the
        /// existing slots in place.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(105)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DeleteColumn([global::System.Runtime.InteropServices.InAttribute()] int columnNum);
    }

    /// <summary>
    /// A read-only collection of tables: it offers enumeration and indexed lookup but no Add or
    /// Remove. DefaultMember names Item, matching its dispatch ID 0, so languages that honor
    /// default members can index the collection directly.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("80C78566-D4BF-460E-B055-5728877FB30E")]
    [global::System.Reflection.DefaultMemberAttribute("Item")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(((short)4176))]
    public interface IChemDrawTables : global::System.Collections.IEnumerable
    {
        /// <summary>
        /// Dispatch ID -4 is DISPID_NEWENUM. The custom marshaler wraps the server's IEnumVARIANT
        /// as an IEnumerator so foreach works. The new modifier replaces IEnumerable.GetEnumerator
        /// so the call goes through this COM slot, and TypeLibFunc value 1 is FRestricted.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(global::System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        [global::System.Runtime.InteropServices.TypeLibFuncAttribute(((short)1))]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Item returns the Table interface rather than a bare IDispatch, so callers need no cast.
        /// The 32-bit index has its base and bounds checked only by the server.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        ChemDrawControl18.Table Item([global::System.Runtime.InteropServices.InAttribute()] int index);
    }

    /// <summary>
    /// Beyond the three IChemDrawObject members, redeclared with new in the base order so their
    /// vtable slots line up, this interface adds no methods of its own.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("FD6C48D5-3BF1-453B-A0F5-00F1D236F850")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(((short)4176))]
    public interface IChemDrawText : ChemDrawControl18.IChemDrawObject
    {
        /// <summary>
        /// Delete keeps dispatch ID 19 from the base interface. Without this redeclaration, an
        /// early-bound call through IChemDrawText would have no slot to land in.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(19)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void Delete();
        
        /// <summary>
        /// GetObjectTag sits in the second slot, as in the base interface. The string is sent as a
        /// BSTR and the result comes back as an IChemDrawObjectTag wrapper.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(23)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new ChemDrawControl18.IChemDrawObjectTag GetObjectTag([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// MakeObjectTag uses the same signature and dispatch ID 24 as the base declaration. Any
        /// change here must be made identically in each interface that redeclares it.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(24)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new ChemDrawControl18.IChemDrawObjectTag MakeObjectTag([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string name, [global::System.Runtime.InteropServices.InAttribute()] bool duplicatesAllowed);
    }

    /// <summary>
    /// A read-only style collection with the same enumerate-plus-Item shape as IChemDrawTables.
    /// Only the element type and the GUID differ.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("B27DB485-6C90-45D2-82C1-7D2F55D73654")]
    [global::System.Reflection.DefaultMemberAttribute("Item")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(((short)4176))]
    public interface IChemDrawTextStyles : global::System.Collections.IEnumerable
    {
        /// <summary>
        /// Restricted _NewEnum slot. The marshaler adapts IEnumVARIANT to IEnumerator, so each
        /// element foreach yields is a late-bound object until the caller casts it.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(global::System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        [global::System.Runtime.InteropServices.TypeLibFuncAttribute(((short)1))]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Item returns the Style interface for a 32-bit index. It is also the default member
        /// through DISPID_VALUE 0.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        ChemDrawControl18.Style Item([global::System.Runtime.InteropServices.InAttribute()] int index);
    }

    /// <summary>
    /// A read-only collection over text objects. Its Item yields Caption rather than a type named
    /// after the collection.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("D156092E-1412-458C-BD6A-3CC171B56E63")]
    [global::System.Reflection.DefaultMemberAttribute("Item")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(((short)4176))]
    public interface IChemDrawTexts : global::System.Collections.IEnumerable
    {
        /// <summary>
        /// Enumerator slot at DISPID_NEWENUM -4, hidden by FRestricted and bridged to IEnumerator
        /// by the custom marshaler.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(global::System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        [global::System.Runtime.InteropServices.TypeLibFuncAttribute(((short)1))]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Item returns the Caption interface. The index is an int, and its valid range is known
        /// only to the server.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        ChemDrawControl18.Caption Item([global::System.Runtime.InteropServices.InAttribute()] int index);
    }

    /// <summary>
    /// A collection of menu bars whose Item hands back a plain IDispatch object instead of a typed
    /// interface. Callers therefore cast the result or use late binding.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("86BE5C00-1B92-11D0-87CF-1020AFD1F1AF")]
    [global::System.Reflection.DefaultMemberAttribute("Item")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(((short)4176))]
    public interface IChemOfficeMenuBars : global::System.Collections.IEnumerable
    {
        /// <summary>
        /// The same restricted enumerator pattern as the other collections. Elements come back as
        /// objects the runtime wraps from VARIANTs.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(global::System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        [global::System.Runtime.InteropServices.TypeLibFuncAttribute(((short)1))]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// The index is declared as short, so it is marshaled as a 16-bit integer and only values
        /// from -32768 to 32767 can be passed. The IDispatch result is typed object.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object Item([global::System.Runtime.InteropServices.InAttribute()] short index);
    }

    /// <summary>
    /// A stand-alone dual interface with one method. Execute occupies the first slot after the
    /// IDispatch methods, while late-bound callers reach it by dispatch ID 8.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("86BE5C0A-1B92-11D0-87CF-1020AFD1F1AF")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(((short)4176))]
    public interface IChemOfficeMenuItem
    {
        /// <summary>
        /// Execute takes and returns nothing, so the only feedback is an exception when the server
        /// reports a failure HRESULT.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(8)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Execute();
    }

    /// <summary>
    /// A menu-item collection that can change: besides enumeration and lookup it has Add and
    /// Remove. Every index is passed as a VARIANT, so one parameter can carry whatever kind of key
    /// the server accepts.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("86BE5C08-1B92-11D0-87CF-1020AFD1F1AF")]
    [global::System.Reflection.DefaultMemberAttribute("Item")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(((short)4176))]
    public interface IChemOfficeMenuItems : global::System.Collections.IEnumerable
    {
        /// <summary>
        /// Dispatch ID -4 enumerator with FRestricted. Through the custom marshaler it is what
        /// foreach over a MenuItemsClass instance ends up calling.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(global::System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        [global::System.Runtime.InteropServices.TypeLibFuncAttribute(((short)1))]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// UnmanagedType.Struct on an object marshals it as a VARIANT. Because the parameter is ref
        /// with only In, the VARIANT goes to the server by reference, but changes the server makes
        /// are not copied back to the caller's variable.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object Item([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object index);
        
        /// <summary>
        /// Caption goes as a BSTR. beforeIndex is a required VARIANT, while objectName and itemType
        /// are optional. When these are omitted, C# passes Type.Missing, which COM sees as an
        /// absent VARIANT argument. The new item comes back as an IDispatch object.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object Add([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Caption, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object beforeIndex, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object objectName, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object itemType);
        
        /// <summary>
        /// Remove takes the same VARIANT index form as Item. Because no value is returned, a
        /// missing or invalid index is reported only through the exception from the failing
        /// HRESULT.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Remove([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object index);
    }

    /// <summary>
    /// A menu collection shaped like IChemOfficeMenuItems. The difference is that Add accepts only
    /// a caption and a position, with no optional name or type.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("86BE5C04-1B92-11D0-87CF-1020AFD1F1AF")]
    [global::System.Reflection.DefaultMemberAttribute("Item")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(((short)4176))]
    public interface IChemOfficeMenus : global::System.Collections.IEnumerable
    {
        /// <summary>
        /// The restricted enumerator at DISPID_NEWENUM, adapted to IEnumerator so menus can be
        /// walked with foreach.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(global::System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        [global::System.Runtime.InteropServices.TypeLibFuncAttribute(((short)1))]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// The index is a VARIANT passed In-only by reference. The caller's object is sent but not
        /// updated, and the result is a late-bound IDispatch object.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object Item([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object index);
        
        /// <summary>
        /// Add has two required arguments: the caption as a BSTR and beforeIndex as a VARIANT. Both
        /// go in only, and the newly added menu comes back as IDispatch.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object Add([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Caption, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object beforeIndex);
        
        /// <summary>
        /// Remove takes the VARIANT index at dispatch ID 5. Removal succeeds unless the server
        /// returns a failure, which the runtime raises as an exception.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Remove([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object index);
    }
    
    /// <summary>
    /// A ComImport coclass: new MassFragmentClass() asks COM to create the object registered under
    /// this CLSID. ClassInterfaceType.None means no class interface is produced, so callers work
    /// through the listed interfaces, whose calls the runtime routes to the COM object via
    /// QueryInterface.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.GuidAttribute("D716300D-8CBF-40FF-9C58-9CCEA0F34CCC")]
    public class MassFragmentClass : ChemDrawControl18.IChemDrawMassFragment, ChemDrawControl18.MassFragment, ChemDrawControl18.IChemDrawObject
    {
        
        /// <summary>
        /// One public virtual extern method implicitly implements Delete for each listed interface
        /// that declares this signature. Calls through any of them end at the same forwarding stub.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Delete();
        
        /// <summary>
        /// GetObjectTag has no managed body. The runtime marshals name as a BSTR, calls the COM
        /// object, and wraps the returned pointer as IChemDrawObjectTag.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ChemDrawControl18.IChemDrawObjectTag GetObjectTag([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// MakeObjectTag uses the same marshaling as the interface declarations: a BSTR name and a
        /// VARIANT_BOOL flag. Keeping these attributes identical is what lets the method satisfy
        /// each interface.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ChemDrawControl18.IChemDrawObjectTag MakeObjectTag([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string name, [global::System.Runtime.InteropServices.InAttribute()] bool duplicatesAllowed);
    }
    
    /// <summary>
    /// A creatable coclass for the mass-fragment collection. DefaultMember Item lets languages that
    /// use default members index it, and enumeration goes through the extern GetEnumerator.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.GuidAttribute("7D717A46-968E-47EB-B78E-C32DD437DCCC")]
    [global::System.Reflection.DefaultMemberAttribute("Item")]
    public class MassFragmentsClass : ChemDrawControl18.IChemDrawMassFragments, ChemDrawControl18.MassFragments, global::System.Collections.IEnumerable
    {
        
        /// <summary>
        /// The attributes repeat those on the interface, so the class-level stub marshals
        /// IEnumVARIANT to IEnumerator exactly as the interface call would.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(global::System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [global::System.Runtime.InteropServices.TypeLibFuncAttribute(((short)1))]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Item returns the MassFragment interface for an int index. Lookup and bounds handling
        /// happen entirely inside the COM object.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ChemDrawControl18.MassFragment Item([global::System.Runtime.InteropServices.InAttribute()] int index);
    }

    /// <summary>
    /// A coclass for the menu-bar collection. It implements IChemOfficeMenuBars and MenuBars with
    /// the same two extern members.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.GuidAttribute("3B6998D4-8AE3-4029-9927-EE6D838F05BC")]
    [global::System.Reflection.DefaultMemberAttribute("Item")]
    public class MenuBarsClass : ChemDrawControl18.IChemOfficeMenuBars, ChemDrawControl18.MenuBars, global::System.Collections.IEnumerable
    {
        
        /// <summary>
        /// Dispatch ID -4 and FRestricted match the interface declaration, so enumeration behaves
        /// the same whether it is called on the class or on an interface reference.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(global::System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [global::System.Runtime.InteropServices.TypeLibFuncAttribute(((short)1))]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// The index is a 16-bit short, as in IChemOfficeMenuBars.Item. Passing an int needs an
        /// explicit narrowing cast, and values outside the short range cannot be expressed.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object Item([global::System.Runtime.InteropServices.InAttribute()] short index);
    }

    /// <summary>
    /// This coclass also lists IChemOfficeMenu. A cast to that interface compiles, but at run time
    /// it succeeds only if QueryInterface on the COM object returns it.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.GuidAttribute("228FD151-FD4A-4A04-8E01-B56EFC961425")]
    public class MenuItemClass : ChemDrawControl18.IChemOfficeMenuItem, ChemDrawControl18.MenuItem, ChemDrawControl18.IChemOfficeMenu
    {
        
        /// <summary>
        /// Execute carries dispatch ID 8, the same as on IChemOfficeMenuItem, so early- and
        /// late-bound callers reach one method.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(8)]
        public virtual extern void Execute();
    }

    /// <summary>
    /// A coclass for the mutable menu-item collection. Its four extern members must keep the
    /// parameter attributes of IChemOfficeMenuItems so they implement that interface implicitly.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.GuidAttribute("297B02B8-B87A-462D-BA8C-05739BE73365")]
    [global::System.Reflection.DefaultMemberAttribute("Item")]
    public class MenuItemsClass : ChemDrawControl18.IChemOfficeMenuItems, ChemDrawControl18.MenuItems, global::System.Collections.IEnumerable
    {
        
        /// <summary>
        /// The restricted enumerator, marshaled from IEnumVARIANT so foreach over the class works
        /// without touching COM enumeration directly.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(global::System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [global::System.Runtime.InteropServices.TypeLibFuncAttribute(((short)1))]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Item's index is an In-only VARIANT reference. C# callers of COM methods may omit ref,
        /// and the compiler supplies a temporary.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object Item([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object index);
        
        /// <summary>
        /// Both optional VARIANT parameters may be left out, in which case Type.Missing is sent.
        /// Caption and beforeIndex are always required, and the result is the new item as an
        /// IDispatch object.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object Add([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Caption, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object beforeIndex, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object objectName, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object itemType);
        
        /// <summary>
        /// Remove at dispatch ID 5. The VARIANT index is sent in only, and no value signals success
        /// apart from the absence of an exception.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern void Remove([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object index);
    }
    
    /// <summary>
    /// A coclass for the menu collection. Add takes just a caption and a position, matching
    /// IChemOfficeMenus.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.GuidAttribute("FA855DB7-BB92-4F7B-9A09-97E389C15147")]
    [global::System.Reflection.DefaultMemberAttribute("Item")]
    public class MenusClass : ChemDrawControl18.IChemOfficeMenus, ChemDrawControl18.Menus, global::System.Collections.IEnumerable
    {
        
        /// <summary>
        /// Enumerator stub identical in marshaling to IChemOfficeMenus.GetEnumerator, which it
        /// implements.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(global::System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [global::System.Runtime.InteropServices.TypeLibFuncAttribute(((short)1))]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Item returns the matching menu as an IDispatch-backed object for the given VARIANT
        /// index.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object Item([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object index);
        
        /// <summary>
        /// Add takes two required arguments, with no optional ones, matching dispatch ID 4 on the
        /// menus interface. The server decides where beforeIndex places the new menu.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object Add([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Caption, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object beforeIndex);
        
        /// <summary>
        /// Remove passes the VARIANT index in only. Errors reported by the server arrive as
        /// exceptions, not as a return code.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern void Remove([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object index);
    }

    /// <summary>
    /// A coclass for the base object type. Its three extern methods implement both IChemDrawObject
    /// and Object by matching signature.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.GuidAttribute("94B19FE9-D462-4657-8AD9-A36BCBB8FBFC")]
    public class ObjectClass : ChemDrawControl18.IChemDrawObject, ChemDrawControl18.Object
    {
        
        /// <summary>
        /// Delete carries dispatch ID 19, the value each derived interface redeclares for the same
        /// member.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(19)]
        public virtual extern void Delete();
        
        /// <summary>
        /// GetObjectTag sends a BSTR name and wraps the returned IChemDrawObjectTag pointer.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(23)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ChemDrawControl18.IChemDrawObjectTag GetObjectTag([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// MakeObjectTag marshals name as a BSTR and duplicatesAllowed as a VARIANT_BOOL, then
        /// returns the tag interface.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(24)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ChemDrawControl18.IChemDrawObjectTag MakeObjectTag([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string name, [global::System.Runtime.InteropServices.InAttribute()] bool duplicatesAllowed);
    }
    
    /// <summary>
    /// Unlike the other coclasses, this one supplies both public methods and explicit
    /// IChemDrawObject implementations. The member a call reaches therefore depends on the
    /// reference type the caller uses.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.GuidAttribute("8C2189B4-D7A3-44CB-B80C-DEF1A34A5999")]
    public class ObjectTagClass : ChemDrawControl18.IChemDrawObjectTag, ChemDrawControl18.ObjectTag, ChemDrawControl18.IChemDrawObject
    {
        
        /// <summary>
        /// The public Delete serves calls made on the class and through IChemDrawObjectTag or
        /// ObjectTag. Calls through an IChemDrawObject reference bind to the explicit version
        /// further down.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(19)]
        public virtual extern void Delete();
        
        /// <summary>
        /// The public GetObjectTag at dispatch ID 23 implements the tag-side interfaces.
        /// IChemDrawObject has its own explicit stub.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(23)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ChemDrawControl18.IChemDrawObjectTag GetObjectTag([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// The public MakeObjectTag at dispatch ID 24. Its marshaling must stay identical to the
        /// explicit IChemDrawObject version so both reach the COM object the same way.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(24)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ChemDrawControl18.IChemDrawObjectTag MakeObjectTag([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string name, [global::System.Runtime.InteropServices.InAttribute()] bool duplicatesAllowed);

        /// <summary>
        /// Explicit implementation: a call through an IChemDrawObject reference binds here rather
        /// than to the public Delete. Both paths still forward to the same COM object.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void ChemDrawControl18.IChemDrawObject.Delete();
        
        /// <summary>
        /// Explicit GetObjectTag for IChemDrawObject. It is reachable only through that interface
        /// type and keeps the BSTR and Interface marshaling of the public method.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        extern ChemDrawControl18.IChemDrawObjectTag ChemDrawControl18.IChemDrawObject.GetObjectTag([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// Explicit MakeObjectTag for IChemDrawObject. Removing it would make that interface fall
        /// back to implicit mapping onto the public method above.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        extern ChemDrawControl18.IChemDrawObjectTag ChemDrawControl18.IChemDrawObject.MakeObjectTag([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string name, [global::System.Runtime.InteropServices.InAttribute()] bool duplicatesAllowed);
    }
}
#pragma warning restore 1591
