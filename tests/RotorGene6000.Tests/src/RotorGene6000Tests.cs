/*
 * Tests the device driver of one device model against run files that WriteRun puts in a per-test
 * temp folder, which Dispose deletes. The constructor turns off exception windows, loads the
 * vendor software's assembly and looks the model up by name. The tests cover the XML run file
 * round trip, reading raw and processed results and starting a run through the vendor software.
 * They also cover editing a run in the external program and writing tubes back into a saved run.
 * xUnit builds a new instance for each test, so each gets its own folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;
using CalculationLib;
using CommonLib;
using DeviceDriverLib;
using Microsoft.Win32;
using RotorGene6000.XmlParsing;
using Xunit;

namespace RotorGene6000.Tests
{
    public class RotorGene6000Tests : IDisposable
    {
        /// <summary>
        /// The GUID in the folder name keeps tests and repeated runs from sharing files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rg6000-" + Guid.NewGuid().ToString("N"));
        private readonly DeviceModel model;

        public RotorGene6000Tests()
        {
            Directory.CreateDirectory(dir);
            UnknownException.ShowExceptionMessages = false; // the exception window is WPF
            // Loads the vendor software's stand-in, whose ProgId classes CreateObject finds under Mono.
            GC.KeepAlive(typeof(RotorGeneSoftware.Application));
            model = DeviceManager.DeviceManager.GetDeviceModel("Rotor-Gene 6000");
        }

        public void Dispose()
        {
            // Recursive delete also removes folders a test makes inside, such as the results
            // folder of the run test.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A run file with the parser's element names: tube 1 a sample coloured 0x563412 (BBGGRR), tube 2
        /// empty, tube 3 a control without a colour, one Green channel with a reading for each non-empty tube.
        /// </summary>
        private string WriteRun(string name, string root = "Experiment")
        {
            // Builds one Sample element. XElement skips null content, so only tube 1 gets a Color.
            // Types 1, 0 and 2 are read as sample, empty and positive control, as the first test
            // asserts.
            Func<int, string, int, XElement> sample = (pos, n, type) => new XElement("Sample",
                new XElement("ID", pos), new XElement("Name", n), new XElement("Type", type),
                new XElement("Selected", "False"), new XElement("TubePosition", pos), pos == 1 ? new XElement("Color", 0x563412) : null);
            // The root name lets the same content be written as a run or as a template. The two
            // readings belong to the non-empty tubes in order, tube 1 and then tube 3.
            var doc = new XElement(root,
                new XElement("Rotor", 2),
                new XElement("Samples", new XElement("Page", new XElement("Name", "Page 1"),
                    sample(1, "S1", 1), sample(2, "", 0), sample(3, "K+", 2))),
                new XElement("ChannelTypes", new XElement("ChannelType",
                    new XElement("Name", "Green"), new XElement("Key", "[Green]"))),
                new XElement("RawChannels", new XElement("RawChannel",
                    new XElement("Name", "Cycling A.Green"),
                    new XElement("Reading", "10 10 10 10 10 10 12 18 30 50"),
                    new XElement("Reading", "20 20 20 20 20 21 22 23 24 25"),
                    new XElement("ChannelTypeRef", "[Green]"))),
                new XElement("Profile", new XElement("SharedData", new XElement("OptoDenatCalibrator"))),
                new XElement("AutoGain", new XElement("AutoGainChannel", new XElement("ChannelTypeRef", "[Green]"))));
            string path = Path.Combine(dir, name);
            doc.Save(path);
            return path;
        }

        [Fact]
        public void Experiment_LoadChangeSaveLoad_ValuesComeBack()
        {
            string path = WriteRun("run.rex");
            Experiment exp = Experiment.LoadFrom(path);
            Assert.Equal(new[] { E_SampleType.Sample, E_SampleType.Empty, E_SampleType.PositiveControl },
                         exp.Samples.Pages[0].Samples.Select(o => o.Type).ToArray());
            // Index 7 is the eighth value of the first reading, 18.
            Assert.Equal(18, exp.RawChannels[0].Readings[0].Values[7]);
            // The name Green leads through its key [Green] to the raw channel whose ChannelTypeRef
            // matches.
            Assert.Equal("Cycling A.Green", exp.GetRawChannelRefByName("Green"));

            exp.Samples.Pages[0].Samples[1].Name = "P2";
            exp.Analyses.Add(new Quantitate { ID = 4, Threshold = 0.25, RawChannelRef = "Cycling A.Green", InvertSignal = true });
            exp.FinishTime = new DateTime(2026, 3, 5, 7, 8, 9);
            exp.Save(path);

            Experiment again = Experiment.LoadFrom(path);
            Assert.Equal("P2", again.Samples.Pages[0].Samples[1].Name);
            Quantitate q = again.Analyses.Single();
            Assert.Equal(4L, q.ID);
            Assert.Equal(0.25, q.Threshold);
            Assert.True(q.InvertSignal);
            Assert.Equal(new DateTime(2026, 3, 5, 7, 8, 9), again.FinishTime);
            Assert.Equal(exp.RawChannels[0].Readings[1].Values, again.RawChannels[0].Readings[1].Values);

            // A run file without a profile, or with a profile without shared data, saves too.
            foreach (XElement profile in new[] { null, new XElement("Profile") })
            {
                XDocument doc = XDocument.Load(path);
                // ReplaceWith(null) removes the Profile. The second pass needs the file saved by
                // the first to hold a Profile element again, or Element("Profile") is null.
                doc.Root.Element("Profile").ReplaceWith(profile);
                doc.Save(path);
                Experiment.LoadFrom(path).Save(path);
            }
        }

        [Fact]
        public void GetDeviceModel_UnknownName_ReturnsNull()
        {
            Assert.NotNull(model);
            // A name the driver doesn't know yields null rather than an exception.
            Assert.Null(DeviceManager.DeviceManager.GetDeviceModel("Rotor-Gene 3000"));
        }

        [Fact]
        public void GetSrcRunResults_PairsReadingsWithNonEmptyTubes()
        {
            // Tube 2 is empty and dropped, so tube 3, a control, takes the second reading.
            RunInfo info = model.GetSrcRunResults(WriteRun("run.rex"));
            Assert.Equal(new[] { 1, 3 }, info.Points.Select(o => o.Position));
            Assert.Equal(E_PointType.Control, info.Points[1].PointType);
            // Color 0x563412 comes back as A 255, R 0x12, G 0x34, B 0x56: the low byte is red.
            // Tube 3 has no colour and reads as all zero, alpha included.
            Assert.Equal(new byte[] { 255, 0x12, 0x34, 0x56, 0, 0 }, new[] { info.Points[0].Color.A, info.Points[0].Color.R, info.Points[0].Color.G,
                info.Points[0].Color.B, info.Points[1].Color.A, info.Points[1].Color.R });
            Assert.Equal(new double[] { 20, 20, 20, 20, 20, 21, 22, 23, 24, 25 },
                         (double[])info.Points[1].PointResults.Channels["Green"].Values["FluorescenceValues"]);
        }

        [Fact]
        public void GetProcessedRunResults_CtFromTheVendorSoftware()
        {
            string path = WriteRun("run.rex");
            // One group covers tubes 1 and 3 with a threshold of 5 and no cycles ignored in
            // normalisation.
            var points = new PointsIntermediateProcessingSettings
            {
                CalculationSettings = "<Quantitate><Threshold>5</Threshold><NormalisationSettings><NormaliseIgnoreFirst>0</NormaliseIgnoreFirst></NormalisationSettings></Quantitate>"
            };
            points.Positions.AddRange(new[] { 1, 3 });
            var channel = new ChannelIntermediateProcessingSettings { ChannelName = "Green" };
            channel.PointsSettings.Add(points);
            var settings = new RunIntermediateProcessingSettings();
            settings.ChannelSettings.Add(channel);

            RunInfo info = model.GetProcessedRunResults(path, settings, false);

            // Baseline (mean of the first 5 cycles) subtracted: tube 1 crosses 5 between cycles 7 (2)
            // and 8 (8), tube 3 reaches 5 at cycle 10.
            Assert.Equal(new[] { 7.5, 10.0 }, info.Points.OrderBy(o => o.Position)
                .Select(o => (double)o.PointResults.Channels["Green"].Values["Ct"]));
            // The threshold from the settings is written into the run file's single analysis.
            Assert.Equal(5.0, Experiment.LoadFrom(path).Analyses.Single().Threshold);

            // Tube 3 with its own threshold of 2: the analysis that tube 1's group created takes it
            // too, and tube 3 (0 0 0 0 0 1 2 ...) reaches 2 at cycle 7.
            path = WriteRun("run2.rex");
            // Tube 3 moves to a group of its own, so the second run compares two groups.
            points.Positions.Remove(3);
            // Only the threshold text reads ">5<", so the replace changes that value alone.
            var points3 = new PointsIntermediateProcessingSettings { CalculationSettings = points.CalculationSettings.Replace(">5<", ">2<") };
            points3.Positions.Add(3);
            channel.PointsSettings.Add(points3);
            info = model.GetProcessedRunResults(path, settings, false);
            Assert.Equal(new[] { 7.5, 7.0 }, info.Points.OrderBy(o => o.Position)
                .Select(o => (double)o.PointResults.Channels["Green"].Values["Ct"]));
        }

        [Fact]
        public void StartRun_RunsTheTemplateInTheVendorSoftware()
        {
            // The template root lets the same content serve as the run template.
            string template = WriteRun("template.ret", "ExperimentTemplate");
            // The model takes the results folder from the last '\' of the path (a Windows path).
            string resultsDir = Path.Combine(dir, "run1");
            Directory.CreateDirectory(resultsDir);
            // The final asserts expect pathToResults to end up with this same content.
            File.WriteAllText(Path.Combine(resultsDir, "results.rex"), "<Experiment />");
            string pathToResults = resultsDir + "\\run1.rex";
            var info = new RunInfo();
            info.Points.Add(new PointInfo { Position = 1, Name = "A", PointType = E_PointType.Sample });
            bool started = false;
            DeviceResultStatus? status = null;
            // The asserts right after StartRun expect both handlers to have run by the time it
            // returns.
            model.RunStarted += () => started = true;
            model.RunFinished += (i, s) => status = s;

            Assert.True(model.StartRun(info, 0, 4, template, pathToResults));

            Assert.True(started);
            Assert.Equal(DeviceResultStatus.Completed, status);
            Assert.Equal("<Experiment />", File.ReadAllText(pathToResults));
            // The log sits beside the results file with the same base name and must record an
            // OpenExperiment command.
            Assert.Contains("OpenExperiment ", File.ReadAllText(Path.ChangeExtension(pathToResults, ".log")));
        }

        [Fact]
        public void OpenRun_EditedInTheVendorProgram_ReturnsTheContext()
        {
            string path = WriteRun("run.rex");
            // Registers the stand-in as the program of the automation server, as its installer would.
            string key = @"Software\Classes\CLSID\{CB3B9298-2F14-4FFB-BD79-4B7020601FFA}\LocalServer32";
            // CreateSubKey opens the key when it exists, so its old default value can be kept and
            // put back.
            RegistryKey server = Registry.CurrentUser.CreateSubKey(key);
            object previous = server.GetValue("");
            // The default value becomes the quoted local file path of the program's assembly
            // followed by /automation; LocalPath turns the CodeBase URI into that path.
            server.SetValue("", "\"" + new Uri(typeof(RotorGeneSoftware.Program).Assembly.CodeBase).LocalPath + "\" /automation");
            try
            {
                var context = new object();
                object finished = null;
                // Assert.Same checks that the very object passed to OpenRun reaches the handler by
                // the time OpenRun returns.
                model.ExternalEditFinished += c => finished = c;
                model.OpenRun(context, path);
                Assert.Same(context, finished);
            }
            finally
            {
                // With no default value before, the key is deleted; otherwise the old value is
                // written back.
                if (previous == null)
                    Registry.CurrentUser.DeleteSubKey(key);
                else
                    server.SetValue("", previous);
                server.Close();
            }
        }

        [Fact]
        public void UpdateSavedRunInfo_WritesTubesCalibrationAndRotor()
        {
            string path = WriteRun("run.rex");
            var info = new RunInfo();
            // Tube 2 becomes a negative control; FromRgb(0x12, 0x34, 0x56) is expected in the file
            // as 0x563412, red in the low byte.
            info.Points.Add(new PointInfo { Position = 2, Name = "P2", PointType = E_PointType.NegativeControl, Color = Color.FromRgb(0x12, 0x34, 0x56) });
            info.Points.Add(new PointInfo { Position = 4, Name = "K", PointType = E_PointType.Control });
            // Tube 4 is the Green calibration tube; the asserts expect it as the auto-gain tube
            // position.
            info.CalibrationPositions.Add("Green", 4);

            model.UpdateSavedRunInfo(info, 1, 4, path);

            Experiment exp = Experiment.LoadFrom(path);
            var samples = exp.Samples.Pages[0].Samples;
            // Tubes 1 and 3 are not in the info and come out empty. Tube 4 is added as a fourth
            // sample. Per the asserts, a negative control is stored as a sample and a control as a
            // positive control.
            Assert.Equal(new[] { E_SampleType.Empty, E_SampleType.Sample, E_SampleType.Empty, E_SampleType.PositiveControl },
                         samples.Select(o => o.Type).ToArray());
            Assert.Equal("P2", samples[1].Name);
            Assert.Equal(0x563412, samples[1].Color);
            // Selected is true for the written tube, though WriteRun wrote False.
            Assert.True(samples[1].Selected);
            Assert.Equal(4, exp.AutoGain.AutoGainChannels[0].TubePosition);
            // The rotor value changes from the 2 that WriteRun wrote to 3.
            Assert.Equal(3, exp.Rotor);
        }
    }
}
