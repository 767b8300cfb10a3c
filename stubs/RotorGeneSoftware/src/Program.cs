// Stand-in for the Rotor-Gene software's program (the automation server's executable). Started with a
// run file, it opens the file as the user would and saves it when the user closes the window; there is
// no window, so it saves at once and ends.
namespace RotorGeneSoftware
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
                return 0;
            var automation = new Automation();
            automation.OpenExperiment(args[0]);
            automation.SaveExperiment();
            return 0;
        }
    }
}
