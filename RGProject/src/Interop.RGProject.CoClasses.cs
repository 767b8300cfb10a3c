#pragma warning disable 1591

namespace RGProject
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Implements three interfaces, the last being the responder interface that clsIResponderClass
    /// also implements, so the Notify and ObtainResponse members at the end of this class have the
    /// same parameter lists as theirs. Like clsIResponderClass and clsRegressionTestClass, it
    /// carries no TypeLibType attribute.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("AEBFE276-9FB2-489A-BDA9-26EFF3E927B7")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class clsAutomationClass : _clsAutomation, clsAutomation, _clsIResponder
    {
        
        /// <summary>
        /// The string is passed in only, as a BSTR. Late-bound callers use the DispId to reach this
        /// member through IDispatch.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809346)]
        public virtual extern void Use([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string LogFile);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809347)]
        public virtual extern void StopRun();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809348)]
        public virtual extern void AutoTest();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809350)]
        public virtual extern void OpenExperiment([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Filename);
        
        /// <summary>
        /// The result comes back as a VARIANT converted to object, so the caller must check its
        /// runtime type before casting. The threshold travels as a plain double.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809351)]
        [return: MarshalAsAttribute(UnmanagedType.Struct)]
        public virtual extern object GetQuantAnalysis([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string ChannelName, [InAttribute()] double Threshold);
        
        /// <summary>
        /// This member and the four after it carry no DispId, unlike the members above. Title has a
        /// default value, so C# callers may leave it out.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Notify([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Message, [InAttribute()] VBA.VbMsgBoxStyle Buttons, [InAttribute()] int MaximumDisplayedSeconds, [InAttribute()] bool DontShowAgainBoxDisplayed, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Title="");
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void NotifyProgress([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Message);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void NotifyProgressPercent([InAttribute()] double Percent);
        
        /// <summary>
        /// The bool returned is whatever answer the COM object reports. The unattended answer, the
        /// do-not-show-again flag and the display time are passed through as given, with no checks
        /// on the managed side.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern bool ObtainResponseYesNo([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Question, [InAttribute()] bool UnattendedAnswer, [InAttribute()] bool DoNotShowAgain, [InAttribute()] int MaximumDisplayedSeconds);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern bool ObtainResponseOKCancel([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Question, [InAttribute()] bool UnattendedAnswer, [InAttribute()] bool DoNotShowAgain, [InAttribute()] int MaximumDisplayedSeconds);
    }
    
    /// <summary>
    /// The value 2 cast to short is TypeLibTypeFlags.FCanCreate, the flag that marks a class as
    /// creatable. Every class below that has a TypeLibType attribute uses this same value.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("48210A57-E11C-4E78-80CF-67191AC04C68")]
    [TypeLibTypeAttribute(((short)(2)))]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class clsCycleSelectionRegionClass : _clsCycleSelectionRegion, clsCycleSelectionRegion
    {
        
        /// <summary>
        /// Tag is marshaled as a VARIANT, so any value convertible to one can be passed. Nothing on
        /// the managed side requires StartRange to be below EndRange.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809345)]
        public virtual extern void Use([InAttribute()] double StartRange, [InAttribute()] double EndRange, [InAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] object Tag);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809346)]
        public virtual extern bool WithinRange([InAttribute()] double Value);
    }
    
    [ComImportAttribute()]
    [GuidAttribute("69832FEB-BDBE-4E60-BA2A-8ED5B7B02706")]
    [TypeLibTypeAttribute(((short)(2)))]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class clsDataTableHeadingsClass : _clsDataTableHeadings, clsDataTableHeadings
    {
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809344)]
        public virtual extern void Add([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Heading, [InAttribute()] double Width, [InAttribute()] bool Visibility, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Format);
        
        /// <summary>
        /// Headings, Formats, Widths and Visibilities each return a VARIANT as object, which the
        /// caller must type-check before use. Add takes one value for each of these four, in that
        /// order: heading, width, visibility, format.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809345)]
        [return: MarshalAsAttribute(UnmanagedType.Struct)]
        public virtual extern object Headings();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809346)]
        [return: MarshalAsAttribute(UnmanagedType.Struct)]
        public virtual extern object Formats();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809347)]
        [return: MarshalAsAttribute(UnmanagedType.Struct)]
        public virtual extern object Widths();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809348)]
        [return: MarshalAsAttribute(UnmanagedType.Struct)]
        public virtual extern object Visibilities();
    }
    
    [ComImportAttribute()]
    [GuidAttribute("B0DB9774-AA91-4848-8A30-67925FC7A754")]
    [TypeLibTypeAttribute(((short)(2)))]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class clsFilenameProviderClass : _clsFilenameProvider, clsFilenameProvider
    {
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809344)]
        public virtual extern void Use([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Path);
        
        /// <summary>
        /// The marshaler converts the extension passed in and the name returned between managed
        /// strings and BSTRs.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809345)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        public virtual extern string GetNewFilenameByExtension([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Extension);
    }
    
    [ComImportAttribute()]
    [GuidAttribute("0E1334DA-1C80-4240-81B0-0491BACA5DBD")]
    [TypeLibTypeAttribute(((short)(2)))]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class clsIRepResourceProviderClass : _clsIRepResourceProvider, clsIRepResourceProvider
    {
        
        /// <summary>
        /// Returns the FarEdgeLibrary XML type as a COM interface pointer, wrapped for managed use
        /// by the runtime.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809344)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern FarEdgeLibrary.XML BuildResource([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Path);
    }
    
    /// <summary>
    /// Exposes only the responder interface. The clsAutomationClass members with the same names
    /// share these parameter lists.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("187FD5B8-DE55-4363-846C-A69F37486362")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class clsIResponderClass : _clsIResponder, clsIResponder
    {
        
        /// <summary>
        /// Here each responder member has its own DispId for late-bound callers. Buttons takes a
        /// VBA message box style value, and Title is optional.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809345)]
        public virtual extern void Notify([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Message, [InAttribute()] VBA.VbMsgBoxStyle Buttons, [InAttribute()] int MaximumDisplayedSeconds, [InAttribute()] bool DontShowAgainBoxDisplayed, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Title="");
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809346)]
        public virtual extern void NotifyProgress([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Message);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809347)]
        public virtual extern void NotifyProgressPercent([InAttribute()] double Percent);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809348)]
        public virtual extern bool ObtainResponseYesNo([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Question, [InAttribute()] bool UnattendedAnswer, [InAttribute()] bool DoNotShowAgain, [InAttribute()] int MaximumDisplayedSeconds);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809349)]
        public virtual extern bool ObtainResponseOKCancel([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Question, [InAttribute()] bool UnattendedAnswer, [InAttribute()] bool DoNotShowAgain, [InAttribute()] int MaximumDisplayedSeconds);
    }
    
    [ComImportAttribute()]
    [GuidAttribute("32B970DA-C5AC-4F37-AFEE-142A3AAAA803")]
    [TypeLibTypeAttribute(((short)(2)))]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class clsIntervalHalverClass : _clsIntervalHalver, clsIntervalHalver
    {
        
        /// <summary>
        /// All three limits are passed by value as doubles, and none is checked on the managed
        /// side. AtEnd, SelectTop and SelectBottom take no arguments.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809349)]
        public virtual extern void Start([InAttribute()] double Bottom, [InAttribute()] double Top, [InAttribute()] double MinStep);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809350)]
        public virtual extern bool AtEnd();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809351)]
        public virtual extern void SelectTop();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809352)]
        public virtual extern void SelectBottom();
    }
    
    [ComImportAttribute()]
    [GuidAttribute("9FF3C458-3AF4-4D9C-955A-0252FEA3B6D7")]
    [TypeLibTypeAttribute(((short)(2)))]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class clsLoaderClass : _clsLoader, clsLoader
    {
        
        /// <summary>
        /// The COM object's answer comes back as a managed bool.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809345)]
        public virtual extern bool IsRunning();
    }
    
    /// <summary>
    /// Carries no TypeLibType attribute, like clsAutomationClass and clsIResponderClass.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("784434C8-4B77-4252-B6E1-D0775A3AC6AC")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class clsRegressionTestClass : _clsRegressionTest, clsRegressionTest
    {
        
        /// <summary>
        /// Returns a Scripting.Dictionary from the Scripting runtime as a COM interface. Its keys
        /// and values are whatever the COM object put in it.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809344)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern Scripting.Dictionary GetControlInfo();
        
        /// <summary>
        /// The window handle comes back as a 32-bit int rather than an IntPtr, as declared here.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809345)]
        public virtual extern int GetControlHWnd([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Control);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809346)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        public virtual extern string GetControlText([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Control);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809347)]
        public virtual extern bool GetControlVisibility([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Control);
        
        /// <summary>
        /// Row and Col are 32-bit ints with no range check on the managed side, so out-of-range
        /// handling is left to the COM object.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809348)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        public virtual extern string GetGridValue([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Control, [InAttribute()] int Row, [InAttribute()] int Col);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809349)]
        public virtual extern void DumpControls();
    }
    
    [ComImportAttribute()]
    [GuidAttribute("6632C4BF-2FB1-4922-B5F1-D12939E8E35D")]
    [TypeLibTypeAttribute(((short)(2)))]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class clsSplineFilterClass : _clsSplineFilter, clsSplineFilter
    {
        
        /// <summary>
        /// Inputs and Outputs are both VARIANTs. PositiveMonotonic defaults to true, so a C# call
        /// that omits it passes true.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809346)]
        public virtual extern void Use([InAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] object Inputs, [InAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] object Outputs, [InAttribute()] bool PositiveMonotonic=true);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809347)]
        public virtual extern void UseXML([InAttribute()] [MarshalAsAttribute(UnmanagedType.Interface)] FarEdgeLibrary.XML XML);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809349)]
        public virtual extern double InputToOutput([InAttribute()] double InputValue);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809350)]
        public virtual extern double OutputToInput([InAttribute()] double OutputValue);
        
        /// <summary>
        /// Takes a BSTR name and returns the same FarEdgeLibrary XML interface type that UseXML
        /// accepts.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809351)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern FarEdgeLibrary.XML AsXML([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Name);
    }
    
    [ComImportAttribute()]
    [GuidAttribute("ECCC82C1-972C-41AA-B9A7-CC37D86B5314")]
    [TypeLibTypeAttribute(((short)(2)))]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class clsTempCalPointsClass : _clsTempCalPoints, clsTempCalPoints
    {
        /// <summary>
        /// The getter and the setter below share one DispId because together they form a single
        /// indexed COM property. SpecialName marks them as accessors, since C# cannot declare a
        /// named property that takes an index.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [SpecialNameAttribute()]
        [DispIdAttribute(1745027072)]
        public virtual extern double get_AppliedValues([InAttribute()] int Index);
        
        /// <summary>
        /// Index comes first and the new value p1 last, matching the COM convention that a property
        /// setter's value is its final parameter.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [SpecialNameAttribute()]
        [DispIdAttribute(1745027072)]
        public virtual extern void set_AppliedValues([InAttribute()] int Index, [InAttribute()] double p1);
        
        /// <summary>
        /// SetValues and AppliedValues are both marshaled as VARIANTs, so the managed side does not
        /// enforce their types or lengths.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809347)]
        public virtual extern void Assign([InAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] object SetValues, [InAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] object AppliedValues);
        
        /// <summary>
        /// The copy is returned as the clsTempCalPoints interface, not as this class type, so
        /// callers use it through that interface.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809348)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern clsTempCalPoints Clone();
        
        /// <summary>
        /// Same shape as the spline filter's AsXML: a BSTR name goes in and a FarEdgeLibrary XML
        /// interface comes out.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1610809349)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern FarEdgeLibrary.XML AsXML([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Name);
    }
}
#pragma warning restore 1591
