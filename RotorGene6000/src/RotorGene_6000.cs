/*
 * Adapts the Rotor-Gene 6000 cycler to the DeviceModel contract: it describes rotors, channels and
 * measured values, writes sample layouts into experiment files, and starts and opens runs through
 * RotorGene6000LowerDriver. Raw fluorescence is read straight from the experiment's readings,
 * while Ct and processed curves come from the native driver reading a saved file.
 * GetProcessedRunResults writes per-channel analysis settings into the run file, re-reads each
 * settings group through a temporary copy, and merges the values by tube position. Initialize and
 * Dispose start and shut down the shared static driver.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media;
using CalculationLib;
using CommonLib;
using DeviceDriverLib;
using RotorGene6000.CalculationSettings;
using RotorGene6000.XmlParsing;

namespace RotorGene6000
{
	public class RotorGene_6000 : DeviceModel
	{
		#region Constants

		/// <summary>
		/// Key under which a point's fluorescence curve is stored in a ChannelContext; also the
		/// machine name of the array measured value declared in the constructor.
		/// </summary>
		protected const string RGValue_FluorescenceValues = "FluorescenceValues";
		protected const string RGValue_Ct = "Ct";

		#endregion

		#region Properties

		/// <summary>
		/// Builds a new array on every read; the position of a unit in it is the unitIndex that
		/// FillData turns into the experiment's rotor number.
		/// </summary>
		public override DeviceUnit[] Units
		{
			get
			{
				return new DeviceUnit[]
					   {
						   new DeviceUnit {Name = "36-луночный ротор", Capacity = 36},
						   new DeviceUnit {Name = "72-луночный ротор", Capacity = 72},
						   new DeviceUnit {Name = "Gene-Disc™ 72", Capacity = 72},
						   new DeviceUnit {Name = "Gene-Disc™ 100", Capacity = 100}
					   };
			}
		}

		#endregion

		#region Virtual method implementations

		public override void Initialize()
		{
			RotorGene6000LowerDriver.Initialize();
		}

		#endregion

		#region Constructors

		public RotorGene_6000() : base()
		{
			// The driver's start event is static, so every instance built subscribes to the same
			// event.
			RotorGene6000LowerDriver.AnalisysStarted += new Action(RaiseRunStarted);

			name = "Rotor-Gene 6000";
			channels.Add("Green");
			channels.Add("Yellow");
			channels.Add("Orange");
			channels.Add("Red");
			channels.Add("Crimson");
			channels.Add("Blue");
			// Ct is declared as one number per point; the second description declares the
			// fluorescence readings as an array per point.
			measuredValuesForPoint.Add(new DeviceMeasuredValueDescription(RGValue_Ct, RGValue_Ct,
																		  E_ValueType.Numeric, E_ValueDimension.SingleValue,
																		  true, true));
			measuredValuesForPoint.Add(new DeviceMeasuredValueDescription("Набор замеров флуоресценции",
																		  RGValue_FluorescenceValues,
																		  E_ValueType.Numeric,
																		  E_ValueDimension.Array, true, true));
		}

		#endregion

		#region Virtual method implementations

		public override RunInfo GetSrcRunResults(string pathToFile)
		{
			try
			{
				// With loadCt false the native driver is not started: only raw readings from the
				// file are returned, without Ct.
				return GetRunInfo(pathToFile, false);
			}
			catch (Exception ex)
			{
				// Any failure is handed to UnknownException and the caller gets null instead of an
				// exception.
				new UnknownException(ex);
			}
			return null;
		}

		public override RunInfo GetProcessedRunResults(string pathToFile, RunIntermediateProcessingSettings runSettings,
													   bool isNeedToUpdateNormalisationSettings)
		{
			try
			{
				var originalExperiment = Experiment.LoadFrom(pathToFile);
				var result = new RunInfo();
				var processedResults = new Dictionary<int, PointInfo>();
				var groupedChannelSettings = new List<Dictionary<string, PointsIntermediateProcessingSettings>>();
				var channelNames = new List<string>();
				var createdAnalyses = new List<Quantitate>();
				foreach (var channelSettings in runSettings.ChannelSettings)
				{
					channelNames.Add(channelSettings.ChannelName);
					foreach (var pointsSettings in channelSettings.PointsSettings)
					{
						// Groups keep at most one settings entry per channel name, and the entry
						// goes into each existing group that lacks that channel; a new group opens
						// only when all groups already have it. Example: Green with entries A then
						// B gives group 1 {Green: A}, then B finds Green everywhere and opens
						// group 2 {Green: B}.
						bool isFound = false;
						foreach (var groupedItems in groupedChannelSettings)
						{
							var d = groupedItems;
							if (!d.ContainsKey(channelSettings.ChannelName))
							{
								isFound = true;
								d.Add(channelSettings.ChannelName, pointsSettings);
							}
						}
						if (!isFound)
						{
							var newGroup = new Dictionary<string, PointsIntermediateProcessingSettings>();
							groupedChannelSettings.Add(newGroup);
							newGroup.Add(channelSettings.ChannelName, pointsSettings);
						}
					}
				}
				foreach (var groupedItems in groupedChannelSettings)
				{
					var d = groupedItems;
					foreach (var channelName in channelNames)
					{
						if (d.ContainsKey(channelName))
						{
							var channelRef = originalExperiment.GetRawChannelRefByName(channelName);
							if (channelRef != null)
							{
								var quantitate = originalExperiment.Analyses.FirstOrDefault(
									o => o.RawChannelRef == channelRef);
								if (quantitate == null)
								{
									// When Max yields null the new ID is 1; otherwise it is one
									// past the highest, so existing IDs 1 and 3 give 4.
									var maxId = originalExperiment.Analyses.Max(o => o.ID);
									if (maxId == null)
										maxId = 1;
									else
										maxId = maxId + 1;
									quantitate = new Quantitate {RawChannelRef = channelRef, ID = maxId};
									originalExperiment.Analyses.Add(quantitate);
									createdAnalyses.Add(quantitate);
								}
								// An analysis created in this call, by any group, always gets the
								// group's settings; one the file had gets them only when the caller
								// asks for an update.
								if (isNeedToUpdateNormalisationSettings || createdAnalyses.Contains(quantitate))
								{
									var settingsClone =
										new CalculationSettings.CalculationSettings(d[channelName].CalculationSettings);

									// Without normalisation settings in the group's entry, the
									// analysis is left exactly as it was loaded.
									if (settingsClone.NormalisationSettings != null)
									{
										if (quantitate.NormalisationSettings == null)
											quantitate.NormalisationSettings = new NormalisationSettings();
										quantitate.Page = 1;
										quantitate.NormalisationSettings.NormaliseEnabled = true;
										quantitate.InvertSignal = settingsClone.InvertSignal;
										quantitate.LeftThreshold = settingsClone.LeftThreshold;
										quantitate.Threshold = settingsClone.Threshold;
										quantitate.NormalisationSettings.NormaliseDynamicTube =
											settingsClone.NormalisationSettings.NormaliseDynamicTube;
										quantitate.NormalisationSettings.NormaliseIgnoreFirst =
											settingsClone.NormalisationSettings.NormaliseIgnoreFirst;
										quantitate.NormalisationSettings.NormaliseMinimumReactionEfficiency =
											settingsClone.NormalisationSettings.NormaliseMinimumReactionEfficiency;
										quantitate.NormalisationSettings.NormaliseMinimumReactionEffOn =
											settingsClone.NormalisationSettings.NormaliseMinimumReactionEffOn;
										quantitate.NormalisationSettings.NormaliseNTCPercentage =
											settingsClone.NormalisationSettings.NormaliseNTCPercentage;
										quantitate.NormalisationSettings.NormaliseSlopeCorrection =
											settingsClone.NormalisationSettings.NormaliseSlopeCorrection;
									}
								}
							}
						}
					}

					// The run file is saved before the samples are selected, so only the temporary
					// copy has every sample selected for the native driver to process.
					originalExperiment.Save(pathToFile);
					foreach (var p in originalExperiment.Samples.Pages)
					{
						foreach (var smpl in p.Samples)
						{
							smpl.Selected = true;
						}
					}

					// The temporary name is fixed, so a copy left by an earlier call is deleted
					// before the new save.
					string tmpFile = Path.GetTempPath() + "RotorGene6000TempSrcRunResults.rex";
					if (File.Exists(tmpFile)) File.Delete(tmpFile);
					originalExperiment.Save(tmpFile);
					// Reading the copy with loadCt true runs the native driver over the settings
					// just written for this group.
					var tmpRunInfo = GetRunInfo(tmpFile, true);

					// Only the positions listed in this group's entries are taken, each under its
					// own channel; a later group overwrites values it shares with an earlier group
					// for the same position and channel.
					foreach (var item in d)
						foreach (var position in item.Value.Positions)
						{
							var matchedInfo = tmpRunInfo.Points.FirstOrDefault(o => o.Position == position);
							if (matchedInfo != null)
							{
								PointInfo matchedProcessedInfo;
								// Results are merged by tube position, so one PointInfo gathers
								// the channels of every group that names that position.
								if (processedResults.ContainsKey(matchedInfo.Position))
								{
									matchedProcessedInfo = processedResults[matchedInfo.Position];
								}
								else
								{
									matchedProcessedInfo = new PointInfo();
									matchedProcessedInfo.Position = matchedInfo.Position;
									matchedProcessedInfo.PointType = matchedInfo.PointType;
									matchedProcessedInfo.Name = matchedInfo.Name;
									matchedProcessedInfo.PointResults = new PointContext();
									processedResults.Add(matchedInfo.Position, matchedProcessedInfo);
								}


								if (matchedInfo.PointResults.Channels.ContainsKey(item.Key))
								{
									ChannelContext matchedChannelContext = matchedInfo.PointResults.Channels[item.Key];
									ChannelContext savedChannelContext;
									if (matchedProcessedInfo.PointResults.Channels.ContainsKey(item.Key))
									{
										savedChannelContext = matchedProcessedInfo.PointResults.Channels[item.Key];
									}
									else
									{
										savedChannelContext = new ChannelContext();
										matchedProcessedInfo.PointResults.Channels.Add(item.Key, savedChannelContext);
									}
									CopyValue(matchedChannelContext, savedChannelContext, RGValue_FluorescenceValues);
									CopyValue(matchedChannelContext, savedChannelContext, RGValue_Ct);
								}
							}
						}

					/// удаляем временный файл!
					File.Delete(tmpFile);

				}



				// Points appear in the order their positions were first met across the groups.
				foreach (var info in processedResults.Values)
				{
					result.Points.Add(info);
				}
				return result;
			}
			catch (Exception ex)
			{
				new UnknownException(ex);
			}
			return null;
		}

		/// <summary>
		/// A value missing from the source leaves the destination untouched; a present one is added
		/// or replaces the existing entry.
		/// </summary>
		protected static void CopyValue(ChannelContext srcContext, ChannelContext dstContext, string valueName)
		{
			if (srcContext.Values.ContainsKey(valueName))
			{
				if (dstContext.Values.ContainsKey(valueName))
					dstContext.Values[valueName] = srcContext.Values[valueName];
				else
					dstContext.Values.Add(valueName, srcContext.Values[valueName]);
			}
		}

		protected RunInfo GetRunInfo(string pathToFile, bool loadCt)
		{
			// An empty or null path gives null before any file is opened.
			if (String.IsNullOrEmpty(pathToFile))
				return null;
			var result = new RunInfo();
			var experiment = Experiment.LoadFrom(pathToFile);

			#region If we need Ct, then let's get it from native driver

			if (loadCt)
			{
				// Points come only from the file's first sample page, without values; the native
				// driver then fills Ct and fluorescence maps keyed by its own channel names and by
				// tube position.
				GetPointsFromExperiment(experiment, result.Points);
				var ctByChannels = new Dictionary<string, Dictionary<int, double>>();
				var fluorescenceByChannels = new Dictionary<string, Dictionary<int, List<double>>>();
				var valuesDriver = new RotorGene6000LowerDriver();
				valuesDriver.FillValues(pathToFile, ctByChannels, fluorescenceByChannels);
				// The driver instance is shut down before its maps are used, so values must
				// already be in the dictionaries it filled.
				valuesDriver.ShutdownMe();

				foreach (var item in ctByChannels)
				{
					foreach (var channel in channels)
					{
						// A driver key is stored under the first device channel whose name it
						// contains, in constructor order, and the break stops it from matching a
						// second channel.
						if (item.Key.Contains(channel))
						{
							foreach (var point in result.Points)
							{
								ChannelContext cc;
								if (!point.PointResults.Channels.ContainsKey(channel))
								{
									cc = new ChannelContext();
									point.PointResults.Channels.Add(channel, cc);
								}
								else
								{
									cc = point.PointResults.Channels[channel];
								}

								// A Ct value already present is not replaced, so when two driver
								// keys map to one channel the first one read wins.
								if (item.Value.ContainsKey(point.Position) && !cc.Values.ContainsKey(RGValue_Ct))
								{
									cc.Values.Add(RGValue_Ct, item.Value[point.Position]);
								}
							}
							break;
						}
					}
				}

				foreach (var item in fluorescenceByChannels)
				{
					foreach (var channel in channels)
					{
						if (item.Key.Contains(channel))
						{
							foreach (var point in result.Points)
							{
								ChannelContext cc;
								if (!point.PointResults.Channels.ContainsKey(channel))
								{
									cc = new ChannelContext();
									point.PointResults.Channels.Add(channel, cc);
								}
								else
								{
									cc = point.PointResults.Channels[channel];
								}

								// As with Ct, a curve already stored for this channel is kept; the
								// list is copied to an array before storing.
								if (item.Value.ContainsKey(point.Position) &&
									!cc.Values.ContainsKey(RGValue_FluorescenceValues))
								{
									cc.Values.Add(RGValue_FluorescenceValues,
												  item.Value[point.Position].ToArray());
								}
							}
							break;
						}
					}
				}
			}

			#endregion
			else
			{
				GetPointsFromExperimentWithFValues(experiment, result.Points);
			}

			return result;
		}

		protected void GetPointsFromExperimentWithFValues(Experiment experiment, List<PointInfo> points)
		{
			points.Clear();
			if (experiment.Samples.Pages.Count > 0)
			{
				var readingBuffers = new Dictionary<string, List<Reading>.Enumerator>();
				var currentChannels = new List<string>();
				foreach (var rawChannel in experiment.RawChannels)
				{
					// The channel name is the text after a leading '[' up to the first ']', e.g.
					// "[Green]" gives "Green"; closePos > 0 rejects an empty name, and channels
					// the device does not list are skipped.
					var channelName = rawChannel.ChannelTypeRef.TrimStart('[');
					int closePos = channelName.IndexOf(']');
					if (closePos > 0)
					{
						channelName = channelName.Substring(0, closePos);
						if (base.Channels.Contains(channelName))
						{
							readingBuffers.Add(channelName, rawChannel.Readings.GetEnumerator());
							currentChannels.Add(channelName);
						}
					}
				}

				// Readings are handed out in sample order: the nth non-empty sample on the first
				// page gets the nth reading of each channel, and empty samples consume none.
				foreach (var srcPoint in experiment.Samples.Pages[0].Samples)
				{
					if (srcPoint.Type == E_SampleType.Empty)
						continue;
					var result = new PointInfo();
					result.Position = srcPoint.TubePosition;
					result.Name = srcPoint.Name;
					result.PointType = srcPoint.Type == E_SampleType.Sample ? E_PointType.Sample : E_PointType.Control;
					if (srcPoint.Color.HasValue)
						result.Color = ConvertColorFromRotorGeneFormat(srcPoint.Color.Value);
					result.PointResults = new PointContext();
					foreach (var channelName in currentChannels)
					{
						var cha = new ChannelContext();
						var readingBuffer = readingBuffers[channelName];
						// When a channel has fewer readings than samples, later samples get an
						// empty ChannelContext for it.
						if (readingBuffer.MoveNext())
						{
							if (readingBuffer.Current != null)
							{
								cha.Values.Add(RGValue_FluorescenceValues,
											   readingBuffer.Current.Values.ToArray());
							}
						}
						// List<T>.Enumerator is a struct, so the advanced copy must be written
						// back or the next sample would read the same reading again.
						readingBuffers[channelName] = readingBuffer;
						result.PointResults.Channels.Add(channelName, cha);
					}
					points.Add(result);
				}
			}
		}

		/// <summary>
		/// Same sample-to-point mapping as GetPointsFromExperimentWithFValues, but no channel
		/// values are filled.
		/// </summary>
		protected static void GetPointsFromExperiment(Experiment experiment, List<PointInfo> points)
		{
			points.Clear();
			if (experiment.Samples.Pages.Count > 0)
			{
				foreach (var srcPoint in experiment.Samples.Pages[0].Samples)
				{
					if (srcPoint.Type == E_SampleType.Empty)
						continue;
					var result = new PointInfo();
					result.Position = srcPoint.TubePosition;
					result.Name = srcPoint.Name;
					result.PointType = srcPoint.Type == E_SampleType.Sample ? E_PointType.Sample : E_PointType.Control;
					result.PointResults = new PointContext();
					if (srcPoint.Color.HasValue)
						result.Color = ConvertColorFromRotorGeneFormat(srcPoint.Color.Value);
					points.Add(result);
				}
			}
		}

		public override ICalculationSettings CreateSettingsViewModel()
		{
			return new vmSettings();
		}

		public override bool StartRun(RunInfo info, int unitIndex, int totalPositionCount, string analisysTemplatePath,
									  string pathToResults)
		{
			try
			{
				// The template is loaded and saved under the "ExperimentTemplate" root; the filled
				// copy lives in a temporary file only until the driver call returns.
				var exp = Experiment.LoadFrom(analisysTemplatePath, "ExperimentTemplate");
				FillData(exp, info, unitIndex, totalPositionCount);
				string experimentFile = Path.GetTempFileName();
				exp.Save(experimentFile, "ExperimentTemplate");
				RotorGene6000LowerDriver.StartRun(experimentFile,
												  pathToResults, unitIndex);
				File.Delete(experimentFile);

				if (RotorGene6000LowerDriver.IsVirtualMode)
				{
					// pathToResults must contain a backslash; results.rex in that folder is copied
					// over the target, and a failure here reports Error.
					File.Copy(Path.Combine(pathToResults.Remove(pathToResults.LastIndexOf("\\")), "results.rex"),
					          pathToResults, true);
				}

				// The result goes to listeners through RaiseRunFinished; the method itself returns
				// true whether the run completed or failed.
				RaiseRunFinished(info, DeviceResultStatus.Completed);
			}
			catch (Exception)
			{
				RaiseRunFinished(info, DeviceResultStatus.Error);
			}
			return true;
		}

		public override void OpenRun(object context, string pathToResults)
		{
			var d = new RotorGene6000LowerDriver();
			d.Context = context;
			// The context records the results file's last write time now, so it must be built
			// before the external editor can touch the file.
			var cntx = new OpenedRunContext(d, pathToResults);

			d.OpenRun(pathToResults);
			RaiseExternalEditPrepared();
			// Blocks until the external process exits.
			d.Process.WaitForExit();

			// An unchanged write-time hash reports no edit with null; any change reports the
			// driver's context.
			if (cntx.Hash == File.GetLastWriteTime(cntx.ResultsFile).GetHashCode())
			{
				RaiseExternalEditFinished(null);
			}
			else
			{
				RaiseExternalEditFinished(cntx.Driver.Context);
			}
		}

		private class OpenedRunContext
		{
			#region Properties

			private RotorGene6000LowerDriver driver;
			public RotorGene6000LowerDriver Driver
			{
				get { return driver; }
				private set { driver = value; }
			}

			private string resultsFile;
			public string ResultsFile
			{
				get { return resultsFile; }
				private set { resultsFile = value; }
			}

			/// <summary>
			/// Hash of the results file's last write time taken at construction, compared after the
			/// editor closes.
			/// </summary>
			private int hash;
			public int Hash
			{
				get { return hash; }
				private set { hash = value; }
			}

			#endregion

			#region Constructors

			public OpenedRunContext(RotorGene6000LowerDriver driver, string resultsFile)
			{
				Driver = driver;
				ResultsFile = resultsFile;
				Hash = File.GetLastWriteTime(resultsFile).GetHashCode();
			}

			#endregion
		}

		private static void FillData(Experiment exp, RunInfo info, int unitIndex, int totalPositionCount)
		{
			// A file without samples gets one empty page so page 0 always exists below.
			if (exp.Samples == null)
			{
				exp.Samples = new SamplesDescription();
				exp.Samples.Pages.Add(new PageDescription());
			}

			// The first page is rebuilt from scratch: positions 1 to totalPositionCount, each an
			// unselected Empty sample named by its number unless info has a point there.
			exp.Samples.Pages[0].Samples.Clear();

			for (int i = 1; i <= totalPositionCount; i++)
			{
				int positionNum = i;
				var point = new Sample
				{
					ID = positionNum,
					Name = Convert.ToString(i),
					Type = E_SampleType.Empty,
					GivenConc = 0,
					Selected = false,
					TubePosition = positionNum,
					LinePattern = 0
				};
				var td = info.Points.FirstOrDefault(o => o.Position == positionNum);
				if (td != null)
				{
					point.Color = ConvertHexColorToRotorGeneColor(td.Color);
					point.Selected = true;
					point.Name = td.Name;
					// Sample and NegativeControl both become Sample; every other point type
					// becomes PositiveControl.
					if (td.PointType == E_PointType.Sample)
					{
						point.Type = E_SampleType.Sample;
					}
					else if (td.PointType == E_PointType.NegativeControl)
					{
						point.Type = E_SampleType.Sample;
					}
					else
					{
						point.Type = E_SampleType.PositiveControl;
					}
				}
				exp.Samples.Pages[0].Samples.Add(point);
			}

			// Each calibration entry maps a channel name to a tube position; it sets the AutoGain
			// channel whose bracketed name equals the key, and channels without both brackets are
			// skipped.
			foreach (var item in info.CalibrationPositions)
			{
				if (exp.AutoGain == null)
				{
					exp.AutoGain = new AutoGain();
				}
				foreach (var channel in exp.AutoGain.AutoGainChannels)
				{
					int open = channel.ChannelTypeRef.IndexOf('[');
					if (open == -1)
						continue;
					int close = channel.ChannelTypeRef.IndexOf(']');
					if (close == -1)
						continue;
					var channelStr = channel.ChannelTypeRef.Substring(open + 1, close - open - 1);
					if (channelStr == item.Key)
					{
						channel.TubePosition = item.Value;
						break;
					}
				}
			}

			// Rotor number is unitIndex plus two, so unitIndex 0 gives 2 and unitIndex 3 gives 5.
			exp.Rotor = unitIndex + 2;
		}

		public override void UpdateSavedRunInfo(RunInfo newInfo, int unitIndex, int totalPositionCount,
												string savedRunInfoPath)
		{
			// Rewrites the saved file's sample layout in place with the same FillData rules used
			// to start a run.
			var exp = Experiment.LoadFrom(savedRunInfoPath);
			FillData(exp, newInfo, unitIndex, totalPositionCount);
			exp.Save(savedRunInfoPath);
		}

		private static int ConvertHexColorToRotorGeneColor(Color color)
		{
			// WPF's Color.ToString gives "#AARRGGBB", so characters 3, 5 and 7 start the red,
			// green and blue pairs. They are joined as blue, green, red with leading zero parts
			// dropped, which equals B<<16 | G<<8 | R. Example: R=0x12, G=0x34, B=0x56 gives
			// "563412"; only G=0x34 gives "3400"; black gives "0".
			string str = color.ToString();
			string result = String.Empty;
			if (color.B != 0)
			{
				result += str.Substring(7, 2);
			}
			if (color.G != 0)
			{
				result += str.Substring(5, 2);
			}
			else if (color.B != 0)
			{
				result += "00";
			}
			if (color.R != 0)
			{
				result += str.Substring(3, 2);
			}
			else if (color.B != 0 || color.G != 0)
			{
				result += "00";
			}
			if (String.IsNullOrEmpty(result))
			{
				result = "0";
			}
			return int.Parse(result, NumberStyles.HexNumber);
		}

		/// <summary>
		/// Inverse of ConvertHexColorToRotorGeneColor: the low byte is red, then green, then blue,
		/// so 0x563412 gives R=0x12, G=0x34, B=0x56, with full alpha from FromRgb.
		/// </summary>
		private static Color ConvertColorFromRotorGeneFormat(int color)
		{
			return Color.FromRgb((byte)color,
								 (byte)(color >> 8),
								 (byte)(color >> 16));
		}

		#endregion

		#region DisposedOverride implementation

		public override void Dispose()
		{
			try
			{
				// Shuts down the static driver shared by all instances; a failure goes to
				// UnknownException and is not rethrown.
				RotorGene6000LowerDriver.Shutdown();
			}
			catch (Exception ex) { new UnknownException(ex); }
		}

		#endregion
	}
}
