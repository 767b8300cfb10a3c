namespace RGProject
{
    using System.Runtime.InteropServices;

    // The coclass interfaces of the type library, as tlbimp declares them: each one joins the default
    // interface _clsX (same Guid) and names the coclass that "new" would create.

    /// <summary>
    /// Event interface of clsApplication. Its ExperimentChanged event is reached through
    /// __clsApplication_EventProvider (add_/remove_ExperimentChanged); no member is declared here,
    /// because clsApplicationClass does not carry the event.
    /// </summary>
    [ComEventInterface(typeof(__clsApplication), typeof(__clsApplication_EventProvider))]
    [TypeLibType(16)]
    [ComVisible(false)]
    public interface __clsApplication_Event
    {
    }

    [ComImport]
    [Guid("AEC469F4-47AB-4EED-A096-5B53508BE5CC")]
    [CoClass(typeof(clsApplicationClass))]
    public interface clsApplication : _clsApplication, __clsApplication_Event
    {
    }

    [ComImport]
    [Guid("7EC10506-9C90-4372-95EC-2C8D5C9C5C24")]
    [CoClass(typeof(clsAutomationClass))]
    public interface clsAutomation : _clsAutomation
    {
    }

    /// <summary>
    /// Version information of the application; only returned by clsApplication.VersionInfo, none of its
    /// members is used.
    /// </summary>
    public interface clsVersionInfo
    {
    }

    [ComImport]
    [Guid("6DF72EE8-E9DD-482B-A8EF-200D366A64FC")]
    [CoClass(typeof(clsCycleSelectionRegionClass))]
    public interface clsCycleSelectionRegion : _clsCycleSelectionRegion
    {
    }

    [ComImport]
    [Guid("37E31989-8C21-4F32-A08C-17EBE79B0543")]
    [CoClass(typeof(clsDataTableHeadingsClass))]
    public interface clsDataTableHeadings : _clsDataTableHeadings
    {
    }

    [ComImport]
    [Guid("409CDDD8-0687-47B0-BF52-2D45208D471A")]
    [CoClass(typeof(clsFilenameProviderClass))]
    public interface clsFilenameProvider : _clsFilenameProvider
    {
    }

    [ComImport]
    [Guid("B697E72D-B1EA-4398-BD08-CD83761D7FD0")]
    [CoClass(typeof(clsIRepResourceProviderClass))]
    public interface clsIRepResourceProvider : _clsIRepResourceProvider
    {
    }

    [ComImport]
    [Guid("67854CD0-6C56-4F2C-B7F2-6B99BAEFC3CA")]
    [CoClass(typeof(clsIResponderClass))]
    public interface clsIResponder : _clsIResponder
    {
    }

    [ComImport]
    [Guid("8F143448-688D-43B8-80C1-935292506C37")]
    [CoClass(typeof(clsIntervalHalverClass))]
    public interface clsIntervalHalver : _clsIntervalHalver
    {
    }

    [ComImport]
    [Guid("732C09F6-6854-477F-B516-59378249FF4A")]
    [CoClass(typeof(clsLoaderClass))]
    public interface clsLoader : _clsLoader
    {
    }

    [ComImport]
    [Guid("D9BC8961-D635-41CC-B8E7-67D80F9F2001")]
    [CoClass(typeof(clsRegressionTestClass))]
    public interface clsRegressionTest : _clsRegressionTest
    {
    }

    [ComImport]
    [Guid("483E891F-BCBA-43C4-92A3-C7AE233465A1")]
    [CoClass(typeof(clsSplineFilterClass))]
    public interface clsSplineFilter : _clsSplineFilter
    {
    }

    [ComImport]
    [Guid("FDF353D9-108C-412D-B6AF-9D21DD28681C")]
    [CoClass(typeof(clsTempCalPointsClass))]
    public interface clsTempCalPoints : _clsTempCalPoints
    {
    }
}
