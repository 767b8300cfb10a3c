// Stand-in for the Rotor-Gene software's application object (COM class RGProject.clsApplication of the
// vendor's automation server). No window and no instrument: it hands out the automation object.
using System.Runtime.InteropServices;
using RGProject;

namespace RotorGeneSoftware
{
    [ProgId("RGProject.clsApplication")]
    [ComVisible(true)]
    public class Application : clsApplication
    {
        private Automation automation;

        /// <summary> There is no window to refresh </summary>
        public void ShowNewChanges()
        {
        }

        /// <summary> The automation object of this application (one per application) </summary>
        public clsAutomation Automation()
        {
            if (automation == null)
                automation = new Automation();
            return automation;
        }

        /// <summary> Closes the opened experiment; the automation object is released </summary>
        public void Quit(bool EndProcess = false)
        {
            if (automation != null)
                automation.StopRun();
            automation = null;
        }

        public clsVersionInfo VersionInfo()
        {
            return new VersionInfo();
        }
    }

    /// <summary> Version information: the stand-in's own assembly version </summary>
    public class VersionInfo : clsVersionInfo
    {
        public override string ToString()
        {
            return typeof(VersionInfo).Assembly.GetName().Version.ToString();
        }
    }
}
