// Stand-in for the Rotor-Gene software's automation object (COM class RGProject.clsAutomation): it opens
// an experiment file and quantitates a channel of it from the fluorescence readings the file holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using RGProject;

namespace RotorGeneSoftware
{
    [ProgId("RGProject.clsAutomation")]
    [ComVisible(true)]
    public class Automation : clsAutomation
    {
        /// <summary> Number of cycles (after the ignored first ones) averaged into the baseline of a normalised curve </summary>
        private const int BaselineCycles = 5;

        private string logFile;
        private string experimentFile;
        private XDocument experiment;

        /// <summary> Every later call is written as a line to LogFile </summary>
        public void Use(string LogFile)
        {
            logFile = LogFile;
            Log("Use " + LogFile);
        }

        /// <summary> Closes the opened experiment </summary>
        public void StopRun()
        {
            Log("StopRun " + experimentFile);
            experiment = null;
            experimentFile = null;
        }

        /// <summary> Checks that an experiment is open (there is no instrument to test) </summary>
        public void AutoTest()
        {
            Log("AutoTest");
            if (experiment == null)
                throw new InvalidOperationException("No experiment is open");
        }

        /// <summary> Opens the experiment (or template) file; without an instrument no run is made </summary>
        public void OpenExperiment(string Filename)
        {
            experiment = XDocument.Load(Filename);
            experimentFile = Filename;
            Log("OpenExperiment " + Filename);
        }

        /// <summary>
        /// Quantitates the raw channel ChannelName of the opened experiment at Threshold. Returns one row
        /// per selected, non-empty tube: tube position, Ct (null when the curve does not cross the
        /// threshold), then the analysed fluorescence of each cycle. The analysis of the channel in the
        /// file gives InvertSignal, LeftThreshold (first cycle looked at) and the normalisation
        /// (baseline subtraction after NormaliseIgnoreFirst cycles).
        /// </summary>
        public object GetQuantAnalysis(string ChannelName, double Threshold)
        {
            Log("GetQuantAnalysis " + ChannelName + " " + Threshold.ToString(CultureInfo.InvariantCulture));
            if (experiment == null)
                throw new InvalidOperationException("No experiment is open");
            XElement root = experiment.Root;
            XElement rawChannel = Children(root, "RawChannels", "RawChannel")
                .FirstOrDefault(o => (string)o.Element("Name") == ChannelName);
            if (rawChannel == null)
                throw new ArgumentException("No raw channel " + ChannelName);
            XElement analysis = Children(root, "Analyses", "Quantitate")
                .FirstOrDefault(o => (string)o.Element("RawChannelRef") == ChannelName);
            XElement normalisation = analysis == null ? null : analysis.Element("NormalisationSettings");
            bool invert = analysis != null && (string)analysis.Element("InvertSignal") == "True";
            bool normalise = normalisation != null && (string)normalisation.Element("NormaliseEnabled") == "True";
            int ignoreFirst = normalisation == null ? 0 : (ToNumber(normalisation.Element("NormaliseIgnoreFirst")) is double d ? (int)d : 0);
            double firstCycle = analysis == null ? 1 : (ToNumber(analysis.Element("LeftThreshold")) ?? 1);

            // The n-th non-empty tube of the first page has the n-th reading of the channel.
            var tubes = Children(root, "Samples", "Page").Take(1).Elements("Sample")
                .Where(o => ToNumber(o.Element("Type")) != 0).ToList();
            var readings = rawChannel.Elements("Reading").Select(ParseReading).ToList();
            var rows = new List<KeyValuePair<XElement, double[]>>();
            for (int i = 0; i < tubes.Count && i < readings.Count; i++)
                if ((string)tubes[i].Element("Selected") == "True")
                    rows.Add(new KeyValuePair<XElement, double[]>(tubes[i], Analyse(readings[i], invert, normalise, ignoreFirst)));

            int cycles = rows.Count == 0 ? 0 : rows.Max(o => o.Value.Length);
            var result = new object[rows.Count, 2 + cycles];
            for (int r = 0; r < rows.Count; r++)
            {
                result[r, 0] = (int)ToNumber(rows[r].Key.Element("TubePosition")).Value;
                result[r, 1] = Ct(rows[r].Value, Threshold, firstCycle);
                for (int c = 0; c < rows[r].Value.Length; c++)
                    result[r, 2 + c] = rows[r].Value[c];
            }
            return result;
        }

        /// <summary> Writes the opened experiment back to its file (what the user's Save does) </summary>
        public void SaveExperiment()
        {
            Log("SaveExperiment " + experimentFile);
            experiment.Save(experimentFile);
        }

        private static double[] Analyse(double[] reading, bool invert, bool normalise, int ignoreFirst)
        {
            double[] values = reading.Select(o => invert ? -o : o).ToArray();
            if (normalise && values.Length > ignoreFirst)
            {
                double baseline = values.Skip(ignoreFirst).Take(BaselineCycles).Average();
                values = values.Select(o => o - baseline).ToArray();
            }
            return values;
        }

        /// <summary>
        /// Fractional cycle (cycles count from 1) where the curve first rises to the threshold at or after
        /// firstCycle, interpolated linearly between the two cycles around the crossing.
        /// </summary>
        private static object Ct(double[] values, double threshold, double firstCycle)
        {
            for (int i = Math.Max(0, (int)Math.Ceiling(firstCycle) - 1); i < values.Length; i++)
            {
                if (values[i] < threshold)
                    continue;
                if (i == 0 || values[i - 1] >= threshold)
                    return (double)(i + 1);
                return i + (threshold - values[i - 1]) / (values[i] - values[i - 1]);
            }
            return null;
        }

        private static IEnumerable<XElement> Children(XElement root, string listName, string itemName)
        {
            XElement list = root.Element(listName);
            return list == null ? Enumerable.Empty<XElement>() : list.Elements(itemName);
        }

        private static double? ToNumber(XElement element)
        {
            double value;
            if (element == null || !double.TryParse(element.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return null;
            return value;
        }

        private static double[] ParseReading(XElement reading)
        {
            return reading.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(o => double.Parse(o, CultureInfo.InvariantCulture)).ToArray();
        }

        private void Log(string line)
        {
            if (logFile != null)
                File.AppendAllText(logFile, line + Environment.NewLine);
        }
    }
}
