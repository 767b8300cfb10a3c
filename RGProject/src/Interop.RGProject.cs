/*
 * Declares .NET bindings for a COM type library: an application coclass with its interfaces, an
 * IDispatch event interface, several helper interfaces and three enums. Calls to the coclass's
 * extern methods are routed by the runtime to the COM object. Events flow the other way. Adding an
 * ExperimentChanged handler makes the event provider find the container's connection point, create
 * a sink that implements the outgoing interface, and register it with Advise; when the COM object
 * fires ExperimentChanged, the sink invokes the stored delegate. The provider's sink list and
 * connection point are shared state guarded by a lock on the provider, and the connection point is
 * released once its last sink is removed.
 */
namespace RGProject
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection.Emit;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// One sink is created for each registered handler. It implements the outgoing __clsApplication
    /// interface so the COM source can call into it, and it forwards each call to its single
    /// delegate. ClassInterfaceType.None means COM reaches it only through the interfaces it
    /// implements.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class __clsApplication_SinkHelper : __clsApplication
    {
        
        /// <summary>
        /// The handler this sink invokes. add_ExperimentChanged assigns it right after Advise
        /// succeeds, and remove_ExperimentChanged compares against it with Equals to find the sink
        /// to drop.
        /// </summary>
        public __clsApplication_ExperimentChangedEventHandler m_ExperimentChangedDelegate;
        
        /// <summary>
        /// The cookie returned by Advise for this sink. remove_ExperimentChanged passes it to
        /// Unadvise so that exactly this sink is disconnected.
        /// </summary>
        public int m_dwCookie;
        
        // Methods
        public void ExperimentChanged(bool ExperimentReferenceDifferent, object NewExperimentUntyped)
        {
            // A callback can arrive after Advise but before the delegate is assigned. In that case
            // the delegate is still null and the call is dropped.
            if ((null != this.m_ExperimentChangedDelegate))
            {
                this.m_ExperimentChangedDelegate(ExperimentReferenceDifferent, NewExperimentUntyped);
            }
        }

        /// <summary>
        /// Only the provider in this assembly creates sinks. A sink starts with cookie zero and no
        /// delegate until add_ExperimentChanged fills both.
        /// </summary>
        internal __clsApplication_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_ExperimentChangedDelegate = null;
        }
    }

    /// <summary>
    /// Implements the add and remove accessors of __clsApplication_Event over one COM connection
    /// point. It starts with only the container; the connection point and the sink list are created
    /// lazily on the first add and released after the last remove.
    /// </summary>
    internal sealed class __clsApplication_EventProvider : __clsApplication_Event, IDisposable
    {
        
        /// <summary>
        /// Set once in the constructor. The explicit cast there throws InvalidCastException if the
        /// object does not implement IConnectionPointContainer.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// The sinks currently advised, in registration order. It is null before the first add and
        /// again after the last sink is removed.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null means not connected. add_ExperimentChanged checks it to decide whether Init must
        /// run first.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Asks the container for the connection point of the outgoing interface identified by g,
        /// then starts an empty sink list. It is called only from add_ExperimentChanged, while the
        /// lock is held.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;
            // The interface ID is built from a fixed 16-byte array in the layout the Guid(byte[])
            // constructor reads, so changing any byte requests a different connection point.
            System.Guid g = new System.Guid(new byte[] {
                        140,
                        227,
                        138,
                        45,
                        231,
                        46,
                        25,
                        78,
                        157,
                        157,
                        31,
                        197,
                        238,
                        232,
                        136,
                        132});
            // If the container has no matching point, the failing HRESULT surfaces as an
            // exception. Both fields then stay unchanged, and the next add tries again.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out pConnectionPoint);
            this.m_ConnectionPoint = pConnectionPoint;
            // A new list replaces any earlier one, so reconnecting after the last removal always
            // starts empty.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each call advises a new sink, even for a delegate that is already registered. Adding the
        /// same handler twice therefore yields two sinks and two callbacks per event.
        /// </summary>
        public void add_ExperimentChanged(__clsApplication_ExperimentChangedEventHandler handler)
        {
            // Locking on the provider serializes add and remove, since both read and replace the
            // connection point and the list.
            System.Threading.Monitor.Enter(this);
            try
            {
                // Lazy connection: this is true on the first add and again after remove has
                // released the point.
                if ((null == this.m_ConnectionPoint))
                {
                    this.Init();
                }
                __clsApplication_SinkHelper sinkHelper = new __clsApplication_SinkHelper();
                int cookie = 0;
                // If Advise throws, the sink never enters the list, and the finally block still
                // releases the lock.
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ExperimentChangedDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Scans the sinks in registration order and unadvises only the first one whose delegate
        /// equals handler. An unknown handler or a null list leaves everything unchanged.
        /// </summary>
        public void remove_ExperimentChanged(__clsApplication_ExperimentChangedEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((null != this.m_aEventSinkHelpers))
                {
                    // The count is captured before any removal, so it means the number of sinks
                    // that existed before this call.
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            __clsApplication_SinkHelper sinkHelper = ((__clsApplication_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            if (((null != sinkHelper.m_ExperimentChangedDelegate) 
                                        && sinkHelper.m_ExperimentChangedDelegate.Equals(handler)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                // With two or more sinks before the call, others remain and the
                                // connection is kept. Example: with sinks A and B, removing A sees
                                // count 2 and breaks, so B stays advised. Removing B later sees
                                // count 1 and falls through to release the point.
                                if ((1 < count))
                                {
                                    break;
                                }
                                // The last sink is gone, so the connection point's RCW is released
                                // and both fields are nulled; the next add then runs Init again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Stores only the container. No COM call is made until the first handler is added.
        /// </summary>
        public __clsApplication_EventProvider(object pInterface)
        {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(pInterface));
        }

        /// <summary>
        /// Only suppresses finalization. Sinks and the connection point are released solely through
        /// remove_ExperimentChanged.
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// ComImport binds this class to the COM class with this GUID. Its extern members have no body,
    /// and the runtime forwards them to the COM object. ComSourceInterfaces names __clsApplication
    /// as the interface through which the object raises events.
    /// </summary>
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("CB3B9298-2F14-4FFB-BD79-4B7020601FFA")]
    [ComSourceInterfaces("RGProject.__clsApplication\0\0")]
    public class clsApplicationClass : _clsApplication, clsApplication, __clsApplication_Event
    {
        /// <summary>
        /// Each DispId here repeats the one on the matching _clsApplication member, so both
        /// declarations reach the same COM method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809392)]
        public virtual extern void ShowNewChanges();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(1610809396)]
        public virtual extern clsAutomation Automation();

        /// <summary>
        /// When a C# caller omits EndProcess, it is passed as false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809397)]
        public virtual extern void Quit([In] bool EndProcess = false);

        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(1610809404)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern clsVersionInfo VersionInfo();
    }

    /// <summary>
    /// The members take implicit values starting at 0, and these integers are what COM sees.
    /// </summary>
    [Guid("589B1492-F03B-4A1F-A553-A2797D461D28")]
    public enum AutomationExperimentState
    {
        /// <summary>
        /// AEXP_NotBegun is 0, AEXP_Running is 1 and AEXP_Stopped is 2.
        /// </summary>
        AEXP_NotBegun,
        AEXP_Running,
        AEXP_Stopped,
    }

    [Guid("CA841648-A4BC-4175-A2D7-8EDA74E73F7E")]
    public enum FileSaveAsMenuConstants
    {
        // Fields
        FSA_RotorGeneRunFile,
        /// <summary>
        /// FSA_RotorGeneRunFile above is 0, so this member is 1, FSA_RotorGeneRunArchive is 2 and
        /// FSA_CustomItems is 3. Reordering the members would change the values passed to COM.
        /// </summary>
        FSA_RotorGeneTemplate,
        FSA_RotorGeneRunArchive,
        FSA_CustomItems,
    }
    
    [Guid("CE428B99-AEE3-4DDA-B882-4FC439FF01B9")]
    public enum SaveActionConstants
    {
        // Fields
        SAV_NoAction,
        /// <summary>
        /// SAV_NoAction is 0, so the members that follow run from 1 to 4, ending with
        /// SAV_SavePrevious as 4.
        /// </summary>
        SAV_SaveNormal,
        SAV_SaveTemplate,
        SAV_SaveArchive,
        SAV_SavePrevious,
    }
    
    /// <summary>
    /// A pure dispatch interface. The event source calls each advised sink's ExperimentChanged
    /// through IDispatch with DispId 1. PreserveSig means no HRESULT-to-exception translation is
    /// added around that call.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("2D8AE38C-2EE7-4E19-9D9D-1FC5EEE88884")]
    [TypeLibType(4240)]
    public interface __clsApplication
    {
        // Methods
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void ExperimentChanged([In] bool ExperimentReferenceDifferent, [In, MarshalAs(UnmanagedType.IDispatch)] object NewExperimentUntyped);
    }

    /// <summary>
    /// Mirrors the ExperimentChanged parameters exactly, so the sink can forward its arguments
    /// unchanged. ComVisible(false) keeps the delegate type hidden from COM.
    /// </summary>
    [ComVisible(false)]
    public delegate void __clsApplication_ExperimentChangedEventHandler([In] bool ExperimentReferenceDifferent, [In, MarshalAs(UnmanagedType.IDispatch)] object NewExperimentUntyped);
    
    /// <summary>
    /// The interface through which the coclass's extern methods are called. Its DispIds and the
    /// class's must stay identical.
    /// </summary>
    [ComImport]
    [Guid("AEC469F4-47AB-4EED-A096-5B53508BE5CC")]
    [TypeLibType(4304)]
    public interface _clsApplication
    {
        [DispId(1610809392), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowNewChanges();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809396)]
        [return: MarshalAs(UnmanagedType.Interface)]
        clsAutomation Automation();
        [DispId(1610809397), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Quit([In] bool EndProcess = false);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809404)]
        [return: MarshalAs(UnmanagedType.Interface)]
        clsVersionInfo VersionInfo();
    }

    /// <summary>
    /// Strings cross the boundary as BSTRs. GetQuantAnalysis returns a VARIANT as object, so the
    /// runtime type of the result depends on what the COM side puts in it.
    /// </summary>
    [ComImport]
    [Guid("7EC10506-9C90-4372-95EC-2C8D5C9C5C24")]
    [TypeLibType(4304)]
    public interface _clsAutomation
    {
        [DispId(1610809346), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Use([In, MarshalAs(UnmanagedType.BStr)] string LogFile);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809347)]
        void StopRun();
        [DispId(1610809348), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AutoTest();
        [DispId(1610809350), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OpenExperiment([In, MarshalAs(UnmanagedType.BStr)] string Filename);
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1610809351), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        object GetQuantAnalysis([In, MarshalAs(UnmanagedType.BStr)] string ChannelName, [In] double Threshold);
    }
    
    [ComImport]
    [Guid("6DF72EE8-E9DD-482B-A8EF-200D366A64FC")]
    [TypeLibType(4304)]
    public interface _clsCycleSelectionRegion
    {
        /// <summary>
        /// Tag is marshaled as a VARIANT, so any value that converts to one can be passed through.
        /// </summary>
        [DispId(1610809345), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Use([In] double StartRange, [In] double EndRange, [MarshalAs(UnmanagedType.Struct), In] object Tag);
        [DispId(1610809346), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool WithinRange([In] double Value);
    }
    
    [ComImport]
    [Guid("37E31989-8C21-4F32-A08C-17EBE79B0543")]
    [TypeLibType(4304)]
    public interface _clsDataTableHeadings
    {
        /// <summary>
        /// Heading and Format are sent as BSTRs. Each of the four getters below returns a VARIANT
        /// as object.
        /// </summary>
        [DispId(1610809344), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Add([In, MarshalAs(UnmanagedType.BStr)] string Heading, [In] double Width, [In] bool Visibility, [In, MarshalAs(UnmanagedType.BStr)] string Format);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809345)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object Headings();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1610809346)]
        object Formats();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809347)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object Widths();
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1610809348), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        object Visibilities();
    }

    [ComImport]
    [Guid("409CDDD8-0687-47B0-BF52-2D45208D471A")]
    [TypeLibType(4304)]
    public interface _clsFilenameProvider
    {
        /// <summary>
        /// Use takes the path as a BSTR. GetNewFilenameByExtension takes and returns BSTR strings.
        /// </summary>
        [DispId(1610809344), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Use([In, MarshalAs(UnmanagedType.BStr)] string Path);
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(1610809345), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string GetNewFilenameByExtension([In, MarshalAs(UnmanagedType.BStr)] string Extension);
    }
    
    [ComImport]
    [Guid("B697E72D-B1EA-4398-BD08-CD83761D7FD0")]
    [TypeLibType(4304)]
    public interface _clsIRepResourceProvider
    {
        /// <summary>
        /// Returns an interface pointer of type FarEdgeLibrary.XML, which is marshaled as an
        /// interface rather than as a VARIANT.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809344)]
        FarEdgeLibrary.XML BuildResource([In, MarshalAs(UnmanagedType.BStr)] string Path);
    }

    [ComImport]
    [Guid("67854CD0-6C56-4F2C-B7F2-6B99BAEFC3CA")]
    [TypeLibType(4304)]
    public interface _clsIResponder
    {
        /// <summary>
        /// Buttons uses the VBA message box style enum. Title is optional, so C# callers may omit
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809345)]
        void Notify([In, MarshalAs(UnmanagedType.BStr)] string Message, [In] VBA.VbMsgBoxStyle Buttons, [In] int MaximumDisplayedSeconds, [In] bool DontShowAgainBoxDisplayed, [In, MarshalAs(UnmanagedType.BStr)] string Title = "");
        [DispId(1610809346), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void NotifyProgress([In, MarshalAs(UnmanagedType.BStr)] string Message);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809347)]
        void NotifyProgressPercent([In] double Percent);
        /// <summary>
        /// Both prompt methods take the same four arguments and return the user's choice as a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809348)]
        bool ObtainResponseYesNo([In, MarshalAs(UnmanagedType.BStr)] string Question, [In] bool UnattendedAnswer, [In] bool DoNotShowAgain, [In] int MaximumDisplayedSeconds);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809349)]
        bool ObtainResponseOKCancel([In, MarshalAs(UnmanagedType.BStr)] string Question, [In] bool UnattendedAnswer, [In] bool DoNotShowAgain, [In] int MaximumDisplayedSeconds);
    }
    
    [ComImport]
    [Guid("8F143448-688D-43B8-80C1-935292506C37")]
    [TypeLibType(4304)]
    public interface _clsIntervalHalver
    {
        /// <summary>
        /// Start receives its three bounds as doubles. AtEnd, SelectTop and SelectBottom take no
        /// arguments and act on the interval that Start set.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809349)]
        void Start([In] double Bottom, [In] double Top, [In] double MinStep);
        [DispId(1610809350), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool AtEnd();
        [DispId(1610809351), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SelectTop();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809352)]
        void SelectBottom();
    }

    [ComImport]
    [Guid("732C09F6-6854-477F-B516-59378249FF4A")]
    [TypeLibType(4304)]
    public interface _clsLoader
    {
        /// <summary>
        /// The only member declared here, marshaled with a bool result.
        /// </summary>
        [DispId(1610809345), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool IsRunning();
    }
    
    [ComImport]
    [TypeLibType(4304)]
    [Guid("D9BC8961-D635-41CC-B8E7-67D80F9F2001")]
    public interface _clsRegressionTest
    {
        /// <summary>
        /// Returns a Scripting.Dictionary interface pointer, while the other getters take a control
        /// name as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809344)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Scripting.Dictionary GetControlInfo();
        [DispId(1610809345), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetControlHWnd([In, MarshalAs(UnmanagedType.BStr)] string Control);
        [DispId(1610809346), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetControlText([In, MarshalAs(UnmanagedType.BStr)] string Control);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809347)]
        bool GetControlVisibility([In, MarshalAs(UnmanagedType.BStr)] string Control);
        [DispId(1610809348), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetGridValue([In, MarshalAs(UnmanagedType.BStr)] string Control, [In] int Row, [In] int Col);
        [DispId(1610809349), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DumpControls();
    }
    
    [ComImport, TypeLibType(4304), Guid("483E891F-BCBA-43C4-92A3-C7AE233465A1")]
    public interface _clsSplineFilter
    {
        /// <summary>
        /// Inputs and Outputs travel as VARIANTs. PositiveMonotonic is passed as true when a C#
        /// caller omits it.
        /// </summary>
        [DispId(1610809346), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Use([MarshalAs(UnmanagedType.Struct), In] object Inputs, [In, MarshalAs(UnmanagedType.Struct)] object Outputs, [In] bool PositiveMonotonic = true);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809347)]
        void UseXML([In, MarshalAs(UnmanagedType.Interface)] FarEdgeLibrary.XML XML);
        [DispId(1610809349), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double InputToOutput([In] double InputValue);
        [DispId(1610809350), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double OutputToInput([In] double OutputValue);
        /// <summary>
        /// Name is sent as a BSTR, and the result comes back as an XML interface pointer.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809351)]
        FarEdgeLibrary.XML AsXML([In, MarshalAs(UnmanagedType.BStr)] string Name);
    }

    [ComImport]
    [TypeLibType(4304)]
    [Guid("FDF353D9-108C-412D-B6AF-9D21DD28681C")]
    public interface _clsTempCalPoints
    {
        /// <summary>
        /// The getter and setter share one DispId and carry SpecialName, which makes them the get
        /// and set accessors of a single indexed AppliedValues property.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027072), SpecialName]
        double get_AppliedValues([In] int Index);
        [DispId(1745027072), SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void set_AppliedValues([In] int Index, [In] double p1);
        [DispId(1610809347), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Assign([MarshalAs(UnmanagedType.Struct), In] object SetValues, [MarshalAs(UnmanagedType.Struct), In] object AppliedValues);
        /// <summary>
        /// Clone returns a clsTempCalPoints interface pointer.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(1610809348), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        clsTempCalPoints Clone();
        [DispId(1610809349), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        FarEdgeLibrary.XML AsXML([In, MarshalAs(UnmanagedType.BStr)] string Name);
    }
}
