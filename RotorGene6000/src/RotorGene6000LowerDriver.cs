using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using RGProject;
using RotorGene6000.XmlParsing;

namespace RotorGene6000
{
	/// <summary>
	/// Drives the Rotor-Gene software through its automation server (the RGProject interop types).
	/// The static members serve runs on the instrument; an instance reads the analysis of a saved run
	/// or opens a run in the software for hand editing.
	/// </summary>
	public class RotorGene6000LowerDriver
	{
		#region Constants

		/// <summary> ProgId of the application object of the Rotor-Gene software </summary>
		protected const string ApplicationProgId = "RGProject.clsApplication";

		#endregion

		#region Static members

		private static clsApplication application;
		private static bool isVirtualMode;

		/// <summary>
		/// Raised when the software has taken the experiment and its run has begun.
		/// </summary>
		public static event Action AnalisysStarted;

		/// <summary>
		/// True when the last run was made without an instrument: the software wrote no run file to
		/// the results path, so the caller takes the prepared results.rex instead.
		/// </summary>
		public static bool IsVirtualMode
		{
			get { return isVirtualMode; }
		}

		/// <summary>
		/// Starts the Rotor-Gene software (once) for the runs on the instrument.
		/// </summary>
		public static void Initialize()
		{
			if (application == null)
				application = CreateApplication();
		}

		/// <summary>
		/// Runs the experiment file (a template prepared for the rotor unitIndex) in the software; the
		/// automation log of the run is written beside pathToResults.
		/// </summary>
		public static void StartRun(string experimentFile, string pathToResults, int unitIndex)
		{
			Initialize();
			DateTime startTime = DateTime.Now;
			clsAutomation automation = application.Automation();
			automation.Use(Path.ChangeExtension(pathToResults, ".log"));
			automation.OpenExperiment(experimentFile);
			if (AnalisysStarted != null)
				AnalisysStarted();
			isVirtualMode = !File.Exists(pathToResults) || File.GetLastWriteTime(pathToResults) < startTime;
		}

		/// <summary>
		/// Closes the software started by Initialize.
		/// </summary>
		public static void Shutdown()
		{
			Quit(application);
			application = null;
		}

		/// <summary> Creates the application object of the Rotor-Gene software (its COM server on Windows) </summary>
		private static clsApplication CreateApplication()
		{
			return (clsApplication)Interaction.CreateObject(ApplicationProgId);
		}

		private static void Quit(clsApplication app)
		{
			if (app == null)
				return;
			app.Quit(true);
			if (Marshal.IsComObject(app))
				Marshal.ReleaseComObject(app);
		}

		/// <summary>
		/// Program file of the registered automation server (LocalServer32 of clsApplication; the
		/// user's registration first).
		/// </summary>
		private static string GetServerExecutable()
		{
			string clsid = typeof(clsApplicationClass).GUID.ToString("B");
			RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Classes\CLSID\" + clsid + @"\LocalServer32")
							  ?? Registry.ClassesRoot.OpenSubKey(@"CLSID\" + clsid + @"\LocalServer32");
			if (key == null)
				throw new InvalidOperationException("Программа Rotor-Gene не зарегистрирована");
			using (key)
			{
				string command = ((string)key.GetValue("")).Trim();
				if (command.StartsWith("\""))
					return command.Substring(1, command.IndexOf('"', 1) - 1);
				int exeEnd = command.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
				return exeEnd < 0 ? command : command.Substring(0, exeEnd + 4);
			}
		}

		#endregion

		#region Properties

		private clsApplication instanceApplication;

		private object context;
		/// <summary> Context of the opened run, handed back to the caller when the run was edited </summary>
		public object Context
		{
			get { return context; }
			set { context = value; }
		}

		private Process process;
		/// <summary> Process of the software in which OpenRun opened the run </summary>
		public Process Process
		{
			get { return process; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Reads from the software the analysis of each channel of the run that has an analysis with a
		/// threshold: Ct and the analysed fluorescence of each tube, keyed by the channel type reference
		/// of the channel ("[Green]...") and the tube position.
		/// </summary>
		public void FillValues(string rexPath, Dictionary<string, Dictionary<int, double>> ctByChannels,
							   Dictionary<string, Dictionary<int, List<double>>> fluorescenceByChannels)
		{
			var experiment = Experiment.LoadFrom(rexPath);
			if (instanceApplication == null)
				instanceApplication = CreateApplication();
			clsAutomation automation = instanceApplication.Automation();
			automation.OpenExperiment(rexPath);
			foreach (var analysis in experiment.Analyses)
			{
				if (analysis.RawChannelRef == null || !analysis.Threshold.HasValue)
					continue;
				var rawChannel = experiment.RawChannels.FirstOrDefault(o => o.Name == analysis.RawChannelRef);
				string channelKey = rawChannel != null && rawChannel.ChannelTypeRef != null
										? rawChannel.ChannelTypeRef
										: analysis.RawChannelRef;
				if (ctByChannels.ContainsKey(channelKey))
					continue;
				// One row per analysed tube: position, Ct (empty when the curve never crosses the
				// threshold), then the analysed fluorescence of each cycle.
				var table = (Array)automation.GetQuantAnalysis(analysis.RawChannelRef, analysis.Threshold.Value);
				var cts = new Dictionary<int, double>();
				var fluorescence = new Dictionary<int, List<double>>();
				if (table != null)
				{
					int firstColumn = table.GetLowerBound(1);
					for (int row = table.GetLowerBound(0); row <= table.GetUpperBound(0); row++)
					{
						int position = Convert.ToInt32(table.GetValue(row, firstColumn));
						object ct = table.GetValue(row, firstColumn + 1);
						if (ct != null && !(ct is DBNull))
							cts[position] = Convert.ToDouble(ct);
						var values = new List<double>();
						for (int column = firstColumn + 2; column <= table.GetUpperBound(1); column++)
						{
							object value = table.GetValue(row, column);
							if (value != null && !(value is DBNull))
								values.Add(Convert.ToDouble(value));
						}
						fluorescence[position] = values;
					}
				}
				ctByChannels.Add(channelKey, cts);
				fluorescenceByChannels.Add(channelKey, fluorescence);
			}
		}

		/// <summary>
		/// Opens the run file in the Rotor-Gene software for hand editing; Process is the software's
		/// process, which ends when the user closes it.
		/// </summary>
		public void OpenRun(string resultsPath)
		{
			process = Process.Start(GetServerExecutable(), "\"" + resultsPath + "\"");
		}

		/// <summary>
		/// Closes the software this instance started.
		/// </summary>
		public void ShutdownMe()
		{
			Quit(instanceApplication);
			instanceApplication = null;
		}

		#endregion
	}
}
