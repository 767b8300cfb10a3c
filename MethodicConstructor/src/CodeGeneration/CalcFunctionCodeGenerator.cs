/*
 * Turns a methodic description and a biomaterial list into two VB.NET source files that together
 * form the Partial class Calculator. Calculator.vb holds the data classes and an ExecuteCalculate
 * stub meant for hand-written code. Calculator.generated.vb holds a Calculate method that loads a
 * CalculationContext into those classes, calls ExecuteCalculate and maps the returned
 * EndResultsData into a ResultContext. GenerateCode first builds one
 * CalcFunctionCodeGenerationContext of Prop lists, where a null list means that VB class or member
 * is skipped. Both file builders then read this shared context, and since each builds the
 * ExecuteCalculate argument list separately, their order must match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using MethodicDescriptionLib;
using System.Collections.ObjectModel;
using DataAccess.Entities;
using DeviceDriverLib;
using CommonLib;
using System.IO;

namespace MethodicConstructor.CodeGeneration
{
	/// <summary>
	/// Calculate function code generator.
	/// </summary>
	public class CalcFunctionCodeGenerator
	{
		#region Context

		/// <summary>
		/// Get generation context from methodic description
		/// </summary>
		/// <param name="methodic">Methodic</param>
		/// <param name="biomaterials">List of biomaterials</param>
		/// <returns>Generation context</returns>
		protected static CalcFunctionCodeGenerationContext GetGenerationContextFromMethodic(MethodicDescription methodic, ObservableCollection<Biomaterial> biomaterials)
		{
			// Builds the context in stages: parameters, per-point measured data, reagents, run
			// data, the run-results and end-results wrappers, calculated tests, graphs, then
			// additional results. Later stages test lists filled by earlier ones, so the order of
			// these blocks matters. Lists are created lazily, so a list stays null when nothing
			// feeds it, and the file generators read null as "do not generate this class or
			// member".
			CalcFunctionCodeGenerationContext context = new CalcFunctionCodeGenerationContext();

			// The biomaterial enumeration is always created, even for an empty collection, because
			// GenerateCalculatorFile emits it unconditionally and GenerateRunResultsAssignment
			// walks its values. The biomaterials collection itself must not be null, or the
			// foreach below throws.
			context.Biomaterials = new EnumDescr();
			context.Biomaterials.EnumValues = new List<EnumValue>();
			context.Biomaterials.EnumName = "E_Biomaterials";
			foreach (Biomaterial biomaterial in biomaterials)
			{
				// Each biomaterial becomes one enum member named by its Designation, with Name1 as
				// its trailing comment. The same designations are matched as strings against
				// sample.Biomaterial in the generated code.
				context.Biomaterials.EnumValues.Add(new EnumValue(biomaterial.Designation, biomaterial.Name1));
			}

			// Serie data
			foreach (ConfigurableParameterDescription cpd in methodic.ConfigurableParameters)
				if (cpd.IsSerieValue)
				{
					// Each configurable parameter goes to exactly one of two lists. Serie values
					// are later fed from context.SerieValues and constants from
					// context.ConstantValues in the generated Calculate.
					if (context.SerieData == null)
						context.SerieData = new List<Prop>();
					context.SerieData.Add(new Prop(cpd));
				}
				else
				{
					if (context.ConstData == null)
						context.ConstData = new List<Prop>();
					context.ConstData.Add(new Prop(cpd));
				}

			// Measured data
			if ((methodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForPoint.Count > 0) && (methodic.ReactionMixes.Count > 0))
			{
				// The channel, point and measure lists are built together, and only when the
				// device measures values per point and the methodic has reaction mixes.
				// GenerateMeasureDataAssignment relies on all three being non-null whenever
				// MeasureData is non-null.
				context.ChannelData = new List<Prop>();
				context.PointData = new List<Prop>();
				context.MeasureData = new List<Prop>();

				foreach (DeviceMeasuredValueDescription dmvd in methodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForPoint)
				{
					DeviceMeasuredValueDescription v = dmvd;
					// ChannelData holds one member per value the device measures for a point. It
					// is the innermost level of the measured-data hierarchy MeasureData, then
					// PointData, then ChannelData.
					context.ChannelData.Add(new Prop(v));
				}

				// Point members are named after channels, and several mixes may share a channel.
				// This dictionary keeps only the first occurrence of each channel name, so
				// PointData gets no duplicate members. Example: mix M1 with channels A, B and mix
				// M2 with B, C give PointData members A, B, C.
				Dictionary<string, ChannelDescription> allChannels = new Dictionary<string, ChannelDescription>();
				foreach (ReactionMixDescription mix in methodic.ReactionMixes)
				{
					ReactionMixDescription m = mix;
					// Each reaction mix becomes one MeasureData member of type PointData.
					// Generated code therefore reaches a value as
					// <measure>.<mix>.<channel>.<value>.
					context.MeasureData.Add(new Prop(m.Designation, "PointData", m.Name1));

					foreach (ChannelDescription channel in m.Channels)
					{
						if (!allChannels.ContainsKey(channel.Name))
						{
							// A point member uses the channel name as both its name and its
							// comment, and ChannelData as its type, so every point carries the
							// full set of channel values.
							context.PointData.Add(new Prop(channel.Name, "ChannelData", channel.Name));
							allChannels.Add(channel.Name, channel);
						}
					}
				}

				// Reagents
				if (methodic.Reagents.Count > 0)
				{
					// Reagent lists exist only inside the per-point block, so a methodic with
					// reagents but no per-point measurements gets no reagent classes. Each reagent
					// adds one MeasureData-typed member to ReagentsData and one
					// EndResultData-typed member to ReagentsEndResultsData, both under its
					// designation.
					context.ReagentsData = new List<Prop>();
					context.ReagentsEndResultsData = new List<Prop>();
					foreach (ReagentDescription reagent in methodic.Reagents)
					{
						context.ReagentsData.Add(new Prop(reagent.Designation, "MeasureData", reagent.Name1));
						context.ReagentsEndResultsData.Add(new Prop(reagent.Designation, "EndResultData", reagent.Name1));

						// Calibrators get an extra member in OldCalibratorsData only when the
						// methodic allows calibration reuse. Otherwise the list stays null, which
						// drops OldCalibratorResults from RunResultsData and skips the
						// old-calibrator copy fragments.
						if (methodic.IsAllowReuseCalibration && (reagent.Type == E_ReagentType.Calibrator))
						{
							if (context.OldCalibratorsData == null)
								context.OldCalibratorsData = new List<Prop>();
							context.OldCalibratorsData.Add(new Prop(reagent.Designation, "MeasureData", reagent.Name1));
						}
					}
				}
			}

			// Run measured values
			if (methodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForRun.Count > 0)
			{
				// Values measured once for the whole run form the RunData class. That class is
				// then exposed as the RunValues member of RunResultsData.
				context.RunData = new List<Prop>();
				foreach (DeviceMeasuredValueDescription dmvd in methodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForRun)
				{
					DeviceMeasuredValueDescription v = dmvd;
					context.RunData.Add(new Prop(v));
				}
			}

			// Run results and end results exist only if something is measured, either per run or
			// per point. The Samples member, when its class is generated, is put first, so it
			// becomes the first member of both classes.
			if ((context.RunData != null) || (context.MeasureData != null))
			{
				// RunResultsData is the type of the three run-result arguments of
				// ExecuteCalculate. Its members are appended in the fixed order Samples, Reagents,
				// OldCalibratorResults, RunValues, each only when the list behind it exists.
				context.RunResultsData = new List<Prop>();
				context.EndResultsData = new List<Prop>();

				// Run results
				if (context.MeasureData != null)
					context.RunResultsData.Add(new Prop("Samples", "SampleMeasureData()", "Samples results"));

				if (context.ReagentsData != null)
				{
					// The Reagents member is typed by the ReagentsData class, whose own members
					// are one MeasureData per reagent.
					context.RunResultsData.Add(new Prop("Reagents", "ReagentsData", "Reagents results"));
				}

				if (context.OldCalibratorsData != null)
				{
					context.RunResultsData.Add(new Prop("OldCalibratorResults", "OldCalibratorsData", "Results of previous calibrators"));
				}

				if (context.ReagentsEndResultsData != null)
				{
					// EndResultsData gets its Reagents member here. The member is removed again
					// near the end of this method if no EndResultData class is produced.
					context.EndResultsData.Add(new Prop("Reagents", "ReagentsEndResultsData", "Reagents end results"));
				}

				if (context.RunData != null)
				{
					context.RunResultsData.Add(new Prop("RunValues", "RunData", "Values measured for whole run"));
				}
			}

			if ((methodic.ResultCalculationFunction != null) && (methodic.ResultCalculationFunction.CalculatedTests.Count > 0))
			{
				// Each calculated test becomes a member of EndResultData, the result class used
				// for every sample and every reagent.
				context.EndResultData = new List<Prop>();

				foreach (TestDescription test in methodic.ResultCalculationFunction.CalculatedTests)
				{
					Prop endResult = new Prop(test);
					context.EndResultData.Add(endResult);

					// An enumerated test needs two extra generated types: an enum named
					// <Designation>AvailableValues and a class <Designation>TestResult, whose
					// Result field has that enum type. The end-result member's type is switched to
					// that class. Example: test Hbs with values Pos and Neg gives the enum
					// HbsAvailableValues with members Pos and Neg, and the member type
					// HbsTestResult.
					if (test.TestType == E_ValueType.Enum)
					{
						if (context.EnumTestResultsData == null)
							context.EnumTestResultsData = new List<Prop>();
						if (context.TestAvailableValues == null)
							context.TestAvailableValues = new Dictionary<string, EnumDescr>();

						EnumDescr enumDescr = new EnumDescr();
						enumDescr.EnumName = String.Format("{0}AvailableValues", test.Designation);
						endResult.PropType = String.Format("{0}TestResult", test.Designation);
						// The pair is stored with the class name as PropName and the enum name as
						// PropType. GenerateCalculatorFile reads it back in that form to write the
						// class.
						context.EnumTestResultsData.Add(new Prop(endResult.PropType, enumDescr.EnumName, ""));
						enumDescr.EnumValues = new List<EnumValue>();
						foreach (EnumerableValueDescription availableValue in test.AvailableValues)
						{
							enumDescr.EnumValues.Add(new EnumValue()
							{
								ValName = availableValue.Designation,
								ValComment = availableValue.Value1
							});
						}
						// Keyed by the member's PropName, because the generated-file builder
						// recognises enum tests by the <PropName>TestResult type pattern and then
						// looks up their values here. A second test with the same PropName makes
						// Dictionary.Add throw.
						context.TestAvailableValues.Add(endResult.PropName, enumDescr);
					}
				}
			}
			// EndResultsData is the return type of ExecuteCalculate, so it must exist for every
			// methodic. RunStatus and both comments are always appended because the generated
			// Calculate copies them into the ResultContext unconditionally.
			if (context.EndResultsData == null)
				context.EndResultsData = new List<Prop>();
			context.EndResultsData.Add(new Prop("RunStatus", "E_RunStatus", "Run stauts"));
			context.EndResultsData.Add(new Prop("RunComment1", "String", "Run comment in main language"));
			context.EndResultsData.Add(new Prop("RunComment2", "String", "Run comment in addditional language"));
			// Graphs form three levels: an EndResultsData.Graphs member of type GraphsData, one
			// GraphsData member per graph typed <Designation>Data, and one class per graph with
			// one member per component.
			if (methodic.Graphs.Count > 0)
			{
				context.EndResultsData.Add(new Prop("Graphs", "GraphsData", "Graphs data"));

				// graphType is declared outside both loops. A component whose type matches none of
				// the four cases therefore keeps the type of the previous component, or the empty
				// string if it is the first one.
				string graphType = "";
				foreach (GraphDescription gd in methodic.Graphs)
				{
					if (context.Graphs == null)
						context.Graphs = new Dictionary<string, List<Prop>>();

					if (context.GraphData == null)
						context.GraphData = new List<Prop>();

					string graphClassName = String.Format("{0}Data", gd.Designation);

					// GraphsData gets one member per graph, named by its designation and typed by
					// that graph's own class.
					context.GraphData.Add(new Prop(gd.Designation, graphClassName, gd.Name1));

					List<Prop> graphPropDescrs = new List<Prop>();
					// The graph class name is the dictionary key, so two graphs with the same
					// designation make Add throw. GenerateCalculatorGeneratedFile later finds each
					// graph's components by looking up the GraphData PropType in this dictionary.
					context.Graphs.Add(graphClassName, graphPropDescrs);

					foreach (GraphComponentDescription gcd in gd.Components)
					{
						switch (gcd.Type)
						{
							case E_GraphComponentType.Point:
								graphType = "GraphPoint";
								break;

							case E_GraphComponentType.Line:
								graphType = "GraphLine";
								break;

							case E_GraphComponentType.Polygone:
								graphType = "GraphPolyline";
								break;

							case E_GraphComponentType.Points:
								graphType = "GraphPoints";
								break;
						}
						// Each component becomes a member of its graph class. The generated
						// Calculate reads it back as endResults.Graphs.<graph>.<component>.
						graphPropDescrs.Add(new Prop(gcd.Designation, graphType, gcd.Name1));
					}
				}
			}

			// Calculated results are sorted by three flags into eight lists: per sample or per
			// run, per point (mix) or not, and per channel or not. Example: IsForEachSample true,
			// IsForEachPoint false and IsForEachChannel true sends a result to
			// SampleChannelAdditionalResultData.
			if ((methodic.ResultCalculationFunction != null) && (methodic.ResultCalculationFunction.CalculatedResults.Count > 0))
			{
				foreach (ResultCalculationFunctionResultDescription r in methodic.ResultCalculationFunction.CalculatedResults)
				{
					if (r.IsForEachSample)
					{
						if (r.IsForEachPoint)
						{
							if (r.IsForEachChannel)
							{
								if (context.SampleChannelForMixAdditionalResultData == null)
									context.SampleChannelForMixAdditionalResultData = new List<Prop>();
								context.SampleChannelForMixAdditionalResultData.Add(new Prop(r));
							}
							else
							{
								if (context.SampleMixAdditionalResultData == null)
									context.SampleMixAdditionalResultData = new List<Prop>();
								context.SampleMixAdditionalResultData.Add(new Prop(r));
							}
						}
						else
						{
							if (r.IsForEachChannel)
							{
								if (context.SampleChannelAdditionalResultData == null)
									context.SampleChannelAdditionalResultData = new List<Prop>();
								context.SampleChannelAdditionalResultData.Add(new Prop(r));
							}
							else
							{
								if (context.SampleAdditionalResultData == null)
									context.SampleAdditionalResultData = new List<Prop>();
								context.SampleAdditionalResultData.Add(new Prop(r));
							}
						}
					}
					else
					{
						// The run-level side mirrors the sample-level branches, using the same
						// split by point and channel.
						if (r.IsForEachPoint)
						{
							if (r.IsForEachChannel)
							{
								if (context.ChannelForMixAdditionalResultData == null)
									context.ChannelForMixAdditionalResultData = new List<Prop>();
								context.ChannelForMixAdditionalResultData.Add(new Prop(r));
							}
							else
							{
								if (context.MixAdditionalResultData == null)
									context.MixAdditionalResultData = new List<Prop>();
								context.MixAdditionalResultData.Add(new Prop(r));
							}
						}
						else
						{
							if (r.IsForEachChannel)
							{
								if (context.ChannelAdditionalResultData == null)
									context.ChannelAdditionalResultData = new List<Prop>();
								context.ChannelAdditionalResultData.Add(new Prop(r));
							}
							else
							{
								if (context.RunAdditionalResultData == null)
									context.RunAdditionalResultData = new List<Prop>();
								context.RunAdditionalResultData.Add(new Prop(r));
							}
						}
					}
				}

				// The lists are now nested from the innermost outward, and the order of these
				// blocks is required. Channel-for-mix results are wrapped first, so the mix list
				// they create or extend exists when the mix block runs. Mix and channel lists are
				// wrapped before the sample list is attached to EndResultData. Each wrapper adds a
				// member named Channels or Mixes whose class has one member per channel setting or
				// per reaction mix.
				if (context.SampleChannelForMixAdditionalResultData != null)
				{
					if (context.SampleMixAdditionalResultData == null)
						context.SampleMixAdditionalResultData = new List<Prop>();
					if (context.SampleChannelsForMixAdditionalResultData == null)
						context.SampleChannelsForMixAdditionalResultData = new List<Prop>();

					// SampleMixAdditionalResultData is created here if no result was per sample
					// and per mix without channels. This gives per-channel mix results a mix level
					// to sit in.
					context.SampleMixAdditionalResultData.Add(new Prop("Channels", "SampleChannelsForMixAdditionalResultData", "Additional results for channels for mixes"));

					foreach (ChannelSettingsDescription channel in methodic.ChannelsSettings)
					{
						ChannelSettingsDescription c = channel;
						// One member per configured channel name, each typed by the per-channel
						// class. With channel settings A and B, the generated paths end in
						// ...Mixes.<mix>.Channels.A and ...Channels.B.
						context.SampleChannelsForMixAdditionalResultData.Add(new Prop(c.ChannelName, "SampleChannelForMixAdditionalResultData", String.Format("Additional results for channel {0}", c.ChannelName)));
					}
				}

				if (context.SampleMixAdditionalResultData != null)
				{
					if (context.SampleAdditionalResultData == null)
						context.SampleAdditionalResultData = new List<Prop>();
					if (context.SampleMixesAdditionalResultData == null)
						context.SampleMixesAdditionalResultData = new List<Prop>();

					context.SampleAdditionalResultData.Add(new Prop("Mixes", "SampleMixesAdditionalResultData", "Additional results for mixes"));

					foreach (ReactionMixDescription mix in methodic.ReactionMixes)
					{
						ReactionMixDescription m = mix;
						// The Mixes wrapper lists every reaction mix by designation, each typed
						// SampleMixAdditionalResultData.
						context.SampleMixesAdditionalResultData.Add(new Prop(m.Designation, "SampleMixAdditionalResultData", String.Format("Additional results for mix {0}", m.Designation)));
					}
				}

				if (context.SampleChannelAdditionalResultData != null)
				{
					if (context.SampleAdditionalResultData == null)
						context.SampleAdditionalResultData = new List<Prop>();
					if (context.SampleChannelsAdditionalResultData == null)
						context.SampleChannelsAdditionalResultData = new List<Prop>();

					// SampleAdditionalResultData may hold both a Channels and a Mixes member. The
					// generated-file builder recognises them only by these exact names, so any
					// calculated result whose PropName equals Channels or Mixes is treated the
					// same way.
					context.SampleAdditionalResultData.Add(new Prop("Channels", "SampleChannelsAdditionalResultData", "Additional results for channels"));

					foreach (ChannelSettingsDescription channel in methodic.ChannelsSettings)
					{
						ChannelSettingsDescription c = channel;
						context.SampleChannelsAdditionalResultData.Add(new Prop(c.ChannelName, "SampleChannelAdditionalResultData", String.Format("Additional results for channel {0}", c.ChannelName)));
					}
				}

				if (context.SampleAdditionalResultData != null)
				{
					if (context.EndResultData == null)
						context.EndResultData = new List<Prop>();

					// Per-sample additional results hang off EndResultData, which is created here
					// if no calculated test made it. Samples and reagents then get an
					// AdditionalResults member even when there are no calculated tests.
					context.EndResultData.Add(new Prop("AdditionalResults", "SampleAdditionalResultData", "Additional results"));
				}

				if (context.ChannelForMixAdditionalResultData != null)
				{
					if (context.MixAdditionalResultData == null)
						context.MixAdditionalResultData = new List<Prop>();
					if (context.ChannelsForMixAdditionalResultData == null)
						context.ChannelsForMixAdditionalResultData = new List<Prop>();

					// The run-level nesting repeats the sample-level steps in the same
					// inner-to-outer order. It ends in RunAdditionalResultData, which is attached
					// to EndResultsData rather than to the per-sample class.
					context.MixAdditionalResultData.Add(new Prop("Channels", "ChannelsForMixAdditionalResultData", "Additional results for channels for mixes"));

					foreach (ChannelSettingsDescription channel in methodic.ChannelsSettings)
					{
						ChannelSettingsDescription c = channel;
						context.ChannelsForMixAdditionalResultData.Add(new Prop(c.ChannelName, "ChannelForMixAdditionalResultData", String.Format("Additional results for channel {0}", c.ChannelName)));
					}
				}

				if (context.MixAdditionalResultData != null)
				{
					if (context.RunAdditionalResultData == null)
						context.RunAdditionalResultData = new List<Prop>();
					if (context.MixesAdditionalResultData == null)
						context.MixesAdditionalResultData = new List<Prop>();

					// MixAdditionalResultData is wrapped into RunAdditionalResultData with one
					// member per reaction mix. RunAdditionalResultData is created here if no
					// result was purely run-level.
					context.RunAdditionalResultData.Add(new Prop("Mixes", "MixesAdditionalResultData", "Additional results for mixes"));

					foreach (ReactionMixDescription mix in methodic.ReactionMixes)
					{
						ReactionMixDescription m = mix;
						context.MixesAdditionalResultData.Add(new Prop(m.Designation, "MixAdditionalResultData", String.Format("Additional results for mix {0}", m.Designation)));
					}
				}

				if (context.ChannelAdditionalResultData != null)
				{
					if (context.RunAdditionalResultData == null)
						context.RunAdditionalResultData = new List<Prop>();
					if (context.ChannelsAdditionalResultData == null)
						context.ChannelsAdditionalResultData = new List<Prop>();

					context.RunAdditionalResultData.Add(new Prop("Channels", "ChannelsAdditionalResultData", "Additional results for channels"));

					foreach (ChannelSettingsDescription channel in methodic.ChannelsSettings)
					{
						ChannelSettingsDescription c = channel;
						context.ChannelsAdditionalResultData.Add(new Prop(c.ChannelName, "ChannelAdditionalResultData", String.Format("Additional results for channel {0}", c.ChannelName)));
					}
				}

				if (context.RunAdditionalResultData != null)
				{
					if (context.EndResultsData == null)
						context.EndResultsData = new List<Prop>();
					// Run-level additional results become EndResultsData.AdditionalResults. The
					// generated Calculate unpacks them into resContext.AdditionalResults and its
					// channel and mix maps.
					context.EndResultsData.Add(new Prop("AdditionalResults", "RunAdditionalResultData", "Additional results for run"));
				}
			}

			// Samples is inserted at index 0, so it comes before every other EndResultsData
			// member. It is an array of EndResultData, added only when the per-sample class exists
			// and something is measured.
			if ((context.EndResultData != null) && ((context.RunData != null) || (context.MeasureData != null)))
				context.EndResultsData.Insert(0, new Prop("Samples", "EndResultData()", "Samples end results"));
			// Reagent end results are of the EndResultData class too, so they go with it.
			if ((context.EndResultData == null) && (context.ReagentsEndResultsData != null))
			{
				// Clearing the list keeps the ReagentsEndResultsData class from being generated.
				// Removing the member keeps EndResultsData from referring to it.
				context.ReagentsEndResultsData = null;
				context.EndResultsData.RemoveAll(o => o.PropName == "Reagents");
			}

			return context;
		}

		#endregion Context

		#region Utilities

		/// <summary>
		/// Generate class for data.
		/// </summary>
		/// <param name="sb">String builder for code text.</param>
		/// <param name="prefix">Comment prefix</param>
		/// <param name="className">Class name</param>
		/// <param name="comment">Comment</param>
		/// <param name="data">Data</param>
		protected static void GenerateClassForData(StringBuilder sb, string prefix, string className, string comment, List<Prop> data)
		{
			// A null list means the class is not needed, so nothing is written; an empty list
			// still yields a class with no members. The comment is written as a VB ' comment
			// before the declaration. Each member line comes from
			// CodeGenerationUtils.MakeDimString with four extra spaces of indentation. End Class
			// is written at a fixed four-space indent rather than with prefix.
			if (data != null)
			{
				sb.AppendLine(String.Format("{0}'{1}", prefix, comment));
				sb.AppendLine(String.Format("{0}Public Class {1}", prefix, className));
				sb.AppendLine();
				string dimPrefix = String.Format("    {0}", prefix);
				foreach (Prop p in data)
				{
					sb.AppendLine(CodeGenerationUtils.MakeDimString(dimPrefix, p.PropComment, p));
				}
				sb.AppendLine();
				sb.AppendLine("    End Class");
				sb.AppendLine();
			}
		}

		/// <summary>
		/// Generate enumeration
		/// </summary>
		/// <param name="sb">String builder for code text.</param>
		/// <param name="prefix">Comment prefix</param>
		/// <param name="enumDescr">Description of enumeration</param>
		protected static void GenerateEnum(StringBuilder sb, string prefix, EnumDescr enumDescr)
		{
			// Writes Public Enum with one member per value, each followed by its comment after a
			// VB ' marker. Example: prefix of four spaces and a value with name Blood and comment
			// Whole blood gives the line "        Blood 'Whole blood". There is no null check, so
			// enumDescr and its EnumValues must be non-null.
			sb.AppendLine(String.Format("{0}Public Enum {1}", prefix, enumDescr.EnumName));
			foreach (EnumValue enumValue in enumDescr.EnumValues)
			{
				sb.AppendLine(String.Format("    {0}{1} '{2}", prefix,  enumValue.ValName, enumValue.ValComment));
			}
			sb.AppendLine(String.Format("{0}End Enum", prefix));
		}

		#endregion Utilities

		#region Calculator generation

		/// <summary>
		/// Generate Calculator file
		/// </summary>
		/// <param name="calculatorVbB">String builder for code text.</param>
		/// <param name="codeGenerationContext">Generation context</param>
		/// <param name="methodicName">Methodic name</param>
		protected static void GenerateCalculatorFile(StringBuilder calculatorVbB, CalcFunctionCodeGenerationContext codeGenerationContext, string methodicName)
		{
			// Writes the editable half of the partial class: header comments, imports, every data
			// type the context asks for, then the ExecuteCalculate stub that the generated
			// Calculate calls.
			calculatorVbB.AppendLine(String.Format("'This file was generated automatically by MethodicCreator for methodic \"{0}\"", methodicName));
			calculatorVbB.AppendLine("'!!! YOU CAN MAKE ANY CHANGES IN CalculateExecute function body !!!");
			calculatorVbB.AppendLine();
			calculatorVbB.AppendLine("Imports CalculationLib");
			calculatorVbB.AppendLine("Imports CalculationLib.GraphComponents");
			calculatorVbB.AppendLine();
			calculatorVbB.AppendLine("Partial Public Class Calculator");
			calculatorVbB.AppendLine("    Implements ICalculator");
			calculatorVbB.AppendLine();

			// The biomaterial enum is always emitted, because SampleMeasureData below declares a
			// field of type E_Biomaterials.
			GenerateEnum(calculatorVbB, "    ", codeGenerationContext.Biomaterials);

			// Each GenerateClassForData call writes nothing when its list is null, so only the
			// classes set up by GetGenerationContextFromMethodic appear in the file.
			GenerateClassForData(calculatorVbB, "    ", "SerieData", "Class, that contains values of serie parameters", codeGenerationContext.SerieData);
			GenerateClassForData(calculatorVbB, "    ", "ConstData", "Class, that contains values of constant parameters not depended on serie", codeGenerationContext.ConstData);
			GenerateClassForData(calculatorVbB, "    ", "ChannelData", "Class, that contains values, measured by device for one point from one channel", codeGenerationContext.ChannelData);
			GenerateClassForData(calculatorVbB, "    ", "PointData", "Class, that contains values, measured by device for one point", codeGenerationContext.PointData);
			GenerateClassForData(calculatorVbB, "    ", "MeasureData", "Class, that contains values, measured by device for reagent or sample", codeGenerationContext.MeasureData);
			if (codeGenerationContext.MeasureData != null)
			{
				// SampleMeasureData extends MeasureData with the patient fields that
				// GenerateRunResultsAssignment fills for each sample. RunResultsData.Samples is
				// typed as an array of this class.
				calculatorVbB.AppendLine("    Public Class SampleMeasureData");
				calculatorVbB.AppendLine("        Inherits MeasureData");
				calculatorVbB.AppendLine("        Public Biomaterial As E_Biomaterials");
				calculatorVbB.AppendLine("        Public Age As Double");
				calculatorVbB.AppendLine("        Public Sex As E_Sex");
				calculatorVbB.AppendLine("    End Class");
				calculatorVbB.AppendLine();
			}

			GenerateClassForData(calculatorVbB, "    ", "ReagentsData", "Class, that contains values, measured by device for reagents", codeGenerationContext.ReagentsData);
			GenerateClassForData(calculatorVbB, "    ", "OldCalibratorsData", "Class, that contains values, measured by device for reagents", codeGenerationContext.OldCalibratorsData);
			GenerateClassForData(calculatorVbB, "    ", "RunData", "Class, that contains values, measured by device for whole run", codeGenerationContext.RunData);
			GenerateClassForData(calculatorVbB, "    ", "RunResultsData", "Class, that contains values, measured by device for reagent or sample", codeGenerationContext.RunResultsData);
			GenerateClassForData(calculatorVbB, "    ", "ReagentsEndResultsData", "Class, that contains end results for reagents", codeGenerationContext.ReagentsEndResultsData);

			// For enum tests, each <Test>AvailableValues enum is written first. Then a
			// <Test>TestResult class follows, with a Result field of that enum type, using the
			// class and enum names stored in EnumTestResultsData.
			if (codeGenerationContext.TestAvailableValues != null)
			{
				foreach (EnumDescr enumDescr in codeGenerationContext.TestAvailableValues.Values)
				{
					GenerateEnum(calculatorVbB, "    ", enumDescr);
				}
			}
			calculatorVbB.AppendLine();
			if (codeGenerationContext.EnumTestResultsData != null)
			{
				foreach (Prop p in codeGenerationContext.EnumTestResultsData)
				{
					calculatorVbB.AppendLine(String.Format("    Public Class {0}", p.PropName));
					calculatorVbB.AppendLine("        Inherits TestResult");
					calculatorVbB.AppendLine(String.Format("        Public Result As {0}", p.PropType));
					calculatorVbB.AppendLine("    End Class");
				}
			}



			GenerateClassForData(calculatorVbB, "    ", "SampleChannelForMixAdditionalResultData", "Class, that contains additional result values for channel for mix for sample or reagent", codeGenerationContext.SampleChannelForMixAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "SampleChannelsForMixAdditionalResultData", "Class, that contains additional result values for channels for mix for sample or reagent", codeGenerationContext.SampleChannelsForMixAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "SampleMixAdditionalResultData", "Class, that contains additional result values for mix for sample or reagent", codeGenerationContext.SampleMixAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "SampleMixesAdditionalResultData", "Class, that contains additional result values for mixes for sample or reagent", codeGenerationContext.SampleMixesAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "SampleChannelAdditionalResultData", "Class, that contains additional result values for channel for sample or reagent", codeGenerationContext.SampleChannelAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "SampleChannelsAdditionalResultData", "Class, that contains additional result values for channels for sample or reagent", codeGenerationContext.SampleChannelsAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "SampleAdditionalResultData", "Class, that contains additional result values for sample or reagent", codeGenerationContext.SampleAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "ChannelForMixAdditionalResultData", "Class, that contains additional result values for channel for mix", codeGenerationContext.ChannelForMixAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "ChannelsForMixAdditionalResultData", "Class, that contains additional result values for channels for mix", codeGenerationContext.ChannelsForMixAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "MixAdditionalResultData", "Class, that contains additional result values for mix", codeGenerationContext.MixAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "MixesAdditionalResultData", "Class, that contains additional result values for mixes", codeGenerationContext.MixesAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "ChannelAdditionalResultData", "Class, that contains additional result values for channel", codeGenerationContext.ChannelAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "ChannelsAdditionalResultData", "Class, that contains additional result values for channel", codeGenerationContext.ChannelsAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "AdditionalResultData", "Class, that contains additional result values", codeGenerationContext.RunAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "RunAdditionalResultData", "Class, that contains end result values for run", codeGenerationContext.RunAdditionalResultData);
			GenerateClassForData(calculatorVbB, "    ", "EndResultData", "Class, that contains end result values for sample and reagent", codeGenerationContext.EndResultData);
			// Graph classes are written only when GraphData exists. Graphs is filled in the same
			// loop as GraphData, so the dictionary is non-null here. Each per-graph class is
			// written before GraphsData, which refers to them.
			if (codeGenerationContext.GraphData != null)
			{
				foreach (KeyValuePair<string, List<Prop>> entry in codeGenerationContext.Graphs)
				{
					GenerateClassForData(calculatorVbB, "    ", entry.Key, "Class, that contains data for graph", entry.Value);
				}
				GenerateClassForData(calculatorVbB, "    ", "GraphsData", "Class, that contains data for all graphs", codeGenerationContext.GraphData);
			}
			// EndResultsData is never null by this point, so this class is always written. It is
			// the return type of ExecuteCalculate.
			GenerateClassForData(calculatorVbB, "    ", "EndResultsData", "Class, that contains end result values for samples and reagents", codeGenerationContext.EndResultsData);


			// Parameters are added in the fixed order serie values, constants, then the three
			// run-result sets. This order must match the argument list built in
			// GenerateCalculatorGeneratedFile, because that file calls this function positionally.
			StringBuilder args = new StringBuilder();

			if (codeGenerationContext.SerieData != null)
			{
				args.Append("ByVal SerieValues As SerieData, ");
			}

			if (codeGenerationContext.ConstData != null)
			{
				args.Append("ByVal ConstValues As ConstData, ");
			}

			if (codeGenerationContext.RunResultsData != null)
			{
				args.Append("ByVal SrcRunResults As RunResultsData, ");
				args.Append("ByVal ProcessedRunResults As RunResultsData, ");
				args.Append("ByVal FilteredRunResults As RunResultsData, ");
			}

			// Strips the trailing ", " left by the last Append. Example: with only SerieData
			// present, "ByVal SerieValues As SerieData, " becomes "ByVal SerieValues As
			// SerieData". With nothing present the builder is empty and the signature becomes
			// ExecuteCalculate().
			if (args.Length > 1)
				args.Remove(args.Length - 2, 2);

            calculatorVbB.AppendLine("    'WRITE YOUR CODE IN THIS FUNCTION");
			// The generated Calculate reads RunStatus, the two run comments, Samples, Reagents,
			// AdditionalResults and Graphs from the returned value, so the return type has to stay
			// EndResultsData.
			calculatorVbB.AppendLine(String.Format("    Public Function ExecuteCalculate({0}) As EndResultsData", args.ToString()));
			calculatorVbB.AppendLine();
			calculatorVbB.AppendLine("    Dim resultsData = New EndResultsData");
			calculatorVbB.AppendLine();
			calculatorVbB.AppendLine("        'WRITE YOUR CODE HERE");
			calculatorVbB.AppendLine();
			calculatorVbB.AppendLine("    Return resultsData");
			calculatorVbB.AppendLine("    End Function");
			calculatorVbB.AppendLine("End Class");
		}

		#endregion Calculator generation

		#region Calculator generated generation

		/// <summary>
		/// Generate enum result assignment
		/// </summary>
		/// <param name="calculatorGeneratedVbB">String builder for code text.</param>
		/// <param name="prefix">Prefix for comment</param>
		/// <param name="srcVarName">Source variable name</param>
		/// <param name="dstVarName">Destination variable name</param>
		/// <param name="tempVarName">Temp variable name</param>
		/// <param name="testName">Test name</param>
		/// <param name="enumDescr">Availabl values description</param>
		protected static void GenerateEnumResultAssignment(StringBuilder calculatorGeneratedVbB, string prefix, string srcVarName, string dstVarName, string tempVarName, string testName, EnumDescr enumDescr)
		{
			// Emits VB that reuses the EnumTestResult already stored under testName in
			// dst.TestResults, or stores the new one. Either way, the assignments that follow land
			// in the object held by the dictionary. The fragment then copies ErrorMessage and
			// IsError and turns the enum Result into its member name as a string.
			calculatorGeneratedVbB.AppendLine(String.Format("{0}{1} = New EnumTestResult", prefix, tempVarName));
			calculatorGeneratedVbB.AppendLine(String.Format("{0}If {1}.TestResults.ContainsKey(\"{2}\") Then", prefix, dstVarName, testName));
			calculatorGeneratedVbB.AppendLine(String.Format("{0}    {1} = {2}.TestResults(\"{3}\")", prefix, tempVarName, dstVarName, testName));
			calculatorGeneratedVbB.AppendLine(String.Format("{0}Else", prefix));
			calculatorGeneratedVbB.AppendLine(String.Format("{0}    {1}.TestResults.Add(\"{2}\", {3})", prefix, dstVarName, testName, tempVarName));
			calculatorGeneratedVbB.AppendLine(String.Format("{0}End If", prefix));
			calculatorGeneratedVbB.AppendLine();
			calculatorGeneratedVbB.AppendLine(String.Format("{0}{1}.ErrorMessage = {2}.{3}.ErrorMessage", prefix, tempVarName, srcVarName, testName));
			calculatorGeneratedVbB.AppendLine(String.Format("{0}{1}.IsError = {2}.{3}.IsError", prefix, tempVarName, srcVarName, testName));
			// One Case per allowed value maps the enum member to its own name. Example:
			// HbsAvailableValues with Pos and Neg gives Case HbsAvailableValues.Pos setting Result
			// to "Pos", and the same for Neg. A value not in the list matches no Case and leaves
			// Result unchanged.
			calculatorGeneratedVbB.AppendLine(String.Format("{0}Select Case {1}.{2}.Result", prefix, srcVarName, testName));
			foreach (EnumValue enumValue in enumDescr.EnumValues)
			{
				calculatorGeneratedVbB.AppendLine(String.Format("{0}    Case {1}.{2}", prefix, enumDescr.EnumName, enumValue.ValName));
				calculatorGeneratedVbB.AppendLine(String.Format("{0}        {1}.Result = \"{2}\"", prefix, tempVarName, enumValue.ValName));
			}
			calculatorGeneratedVbB.AppendLine(String.Format("{0}End Select", prefix));
			calculatorGeneratedVbB.AppendLine();
		}

		/// <summary>
		/// Generate Calculator_generated file.
		/// </summary>
		/// <param name="calculatorGeneratedVbB">String builder for code text.</param>
		/// <param name="codeGenerationContext">GenerationContext</param>
		/// <param name="methodicName">Methodic name</param>
		protected static void GenerateCalculatorGeneratedFile(StringBuilder calculatorGeneratedVbB, CalcFunctionCodeGenerationContext codeGenerationContext, string methodicName)
		{
			// Writes the fixed half of the partial class: the ICalculator.Calculate entry point.
			// It loads the CalculationContext into the data classes, calls ExecuteCalculate and
			// maps the returned EndResultsData into a ResultContext.
			calculatorGeneratedVbB.AppendLine(String.Format("'This file was generated automatically by MethodicCreator for methodic \"{0}\"", methodicName));
			calculatorGeneratedVbB.AppendLine("'!!! DON'T MAKE ANY CHANGES HERE !!!");
			calculatorGeneratedVbB.AppendLine();
			calculatorGeneratedVbB.AppendLine("Imports CalculationLib");

			calculatorGeneratedVbB.AppendLine();
			calculatorGeneratedVbB.AppendLine("Partial Public Class Calculator");
			calculatorGeneratedVbB.AppendLine("    Implements CalculationLib.ICalculator");
			calculatorGeneratedVbB.AppendLine();

			calculatorGeneratedVbB.AppendLine("    Public Function Calculate(ByVal context As CalculationContext) As ResultContext Implements CalculationLib.ICalculator.Calculate");
			calculatorGeneratedVbB.AppendLine();

			// Argument names are collected in the same order as the ExecuteCalculate parameters in
			// GenerateCalculatorFile, and trimmed the same way.
			StringBuilder args = new StringBuilder();

			if (codeGenerationContext.SerieData != null)
			{
				args.Append("serieValues, ");
				calculatorGeneratedVbB.AppendLine("        Dim serieValues = New SerieData");
				calculatorGeneratedVbB.AppendLine();
				foreach (Prop p in codeGenerationContext.SerieData)
				{
					Prop v = p;
					// Each serie parameter is copied from context.SerieValues into the new
					// SerieData instance by CodeGenerationUtils.GeneratePropAssignment. Constants
					// follow the same pattern from context.ConstantValues.
					CodeGenerationUtils.GeneratePropAssignment(calculatorGeneratedVbB, "        ", "serieValues", "context.SerieValues", v);
				}
			}

			if (codeGenerationContext.ConstData != null)
			{
				args.Append("constValues, ");
				calculatorGeneratedVbB.AppendLine("        Dim constValues = New ConstData");
				calculatorGeneratedVbB.AppendLine();
				foreach (Prop p in codeGenerationContext.ConstData)
				{
					Prop v = p;
					CodeGenerationUtils.GeneratePropAssignment(calculatorGeneratedVbB, "        ", "constValues", "context.ConstantValues", v);
				}
			}

			if (codeGenerationContext.RunResultsData != null)
			{
				args.Append("srcRunResults, ");
				args.Append("processedRunResults, ");
				args.Append("filteredRunResults, ");
				// One loop counter i is declared here and reused by all three
				// GenerateRunResultsAssignment fragments. Each fragment resets it to zero before
				// its own sample loop.
				calculatorGeneratedVbB.AppendLine("        Dim i As Integer");
				// The three run-result variables are filled from the source, processed and
				// filtered measured values of the context. Their names match srcRunResults,
				// processedRunResults and filteredRunResults in the argument list.
				GenerateRunResultsAssignment(codeGenerationContext, calculatorGeneratedVbB, "        ", "srcRunResults", "SourceMeasuredValues");
				GenerateRunResultsAssignment(codeGenerationContext, calculatorGeneratedVbB, "        ", "processedRunResults", "ProcessedMeasuredValues");
				GenerateRunResultsAssignment(codeGenerationContext, calculatorGeneratedVbB, "        ", "filteredRunResults", "FilteredMeasuredValues");
			}
			
			if (args.Length > 1)
				args.Remove(args.Length - 2, 2);

			// Calls the hand-written function in Calculator.vb with the positional argument list
			// built above.
			calculatorGeneratedVbB.AppendLine(String.Format("        Dim endResults = ExecuteCalculate({0})", args.ToString()));
			calculatorGeneratedVbB.AppendLine();

			calculatorGeneratedVbB.AppendLine("        Dim resContext = New ResultContext");
			calculatorGeneratedVbB.AppendLine("        resContext.RunStatus = endResults.RunStatus");
			calculatorGeneratedVbB.AppendLine("        resContext.ErrorMessage1 = endResults.RunComment1");
			calculatorGeneratedVbB.AppendLine("        resContext.ErrorMessage2 = endResults.RunComment2");
			// enumTestResult is declared once and reused by every GenerateEnumResultAssignment
			// fragment below.
			calculatorGeneratedVbB.AppendLine("        Dim enumTestResult As EnumTestResult");
			calculatorGeneratedVbB.AppendLine();
			// Reagent, sample and run-level additional-result copying all sit inside this block.
			// They are emitted only when reagents exist and an EndResultData class was built;
			// EndResultsData is always non-null by now.
			if (codeGenerationContext.ReagentsData != null && codeGenerationContext.EndResultData != null && codeGenerationContext.EndResultsData != null)
			{
				calculatorGeneratedVbB.AppendLine("        Dim reagentResult As EndResult");
				calculatorGeneratedVbB.AppendLine("        Dim reagentChannelAdditionalResult As AdditionalResultForChannel");
				calculatorGeneratedVbB.AppendLine("        Dim reagentMixAdditionalResult As AdditionalResultForMix");
				calculatorGeneratedVbB.AppendLine("        Dim reagentChannelForMixAdditionalResult As AdditionalResultForChannel");
				// For each reagent, a new EndResult is stored in resContext.ReagentResults under
				// the reagent's designation. Each EndResultData member is then copied from
				// endResults.Reagents.<reagent>. Enum tests go through
				// GenerateEnumResultAssignment, the AdditionalResults member is unpacked through
				// its Channels and Mixes wrappers, and every other member goes to TestResults.
				foreach (Prop reagentData in codeGenerationContext.ReagentsData)
				{
					calculatorGeneratedVbB.AppendLine("        reagentResult = New EndResult");
					calculatorGeneratedVbB.AppendLine(String.Format("        resContext.ReagentResults.Add(\"{0}\", reagentResult)", reagentData.PropName));
					foreach (Prop endResultData in codeGenerationContext.EndResultData)
					{
						Prop p1 = endResultData;
						// Enum tests are recognised by the type name set for them in
						// GetGenerationContextFromMethodic, <PropName>TestResult. Their allowed
						// values are then fetched from TestAvailableValues by PropName.
						if (p1.PropType == String.Format("{0}TestResult", p1.PropName))
						{
							if (codeGenerationContext.TestAvailableValues.ContainsKey(p1.PropName))
							{
								GenerateEnumResultAssignment(calculatorGeneratedVbB, "        ", String.Format("endResults.Reagents.{0}", reagentData.PropName), "reagentResult", "enumTestResult", p1.PropName, codeGenerationContext.TestAvailableValues[p1.PropName]);
							}
						}
						else
						{
							// AdditionalResults is a wrapper member, so its contents are unpacked
							// one by one rather than copied as a single value.
							if (p1.PropName == "AdditionalResults")
							{
								if (codeGenerationContext.SampleAdditionalResultData != null)
								{
									foreach (Prop srp in codeGenerationContext.SampleAdditionalResultData)
									{
										Prop p2 = srp;
										// A Channels member produces one
										// AdditionalResultForChannel per channel setting,
										// registered in AdditionalChannelResults. Every
										// per-channel result is copied into it from
										// ...AdditionalResults.Channels.<channel>.
										if (p2.PropName == "Channels")
										{
											if (codeGenerationContext.SampleChannelsAdditionalResultData != null && codeGenerationContext.SampleChannelAdditionalResultData != null)
											{
												foreach (Prop ccp in codeGenerationContext.SampleChannelsAdditionalResultData)
												{
													Prop p3 = ccp;
													calculatorGeneratedVbB.AppendLine("        reagentChannelAdditionalResult = New AdditionalResultForChannel");
													calculatorGeneratedVbB.AppendLine(String.Format("        reagentResult.AdditionalChannelResults.Add(\"{0}\", reagentChannelAdditionalResult)", p3.PropName));

													foreach (Prop scp in codeGenerationContext.SampleChannelAdditionalResultData)
													{
														Prop p4 = scp;
														CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "        ", String.Format("endResults.Reagents.{0}.AdditionalResults.Channels.{1}", reagentData.PropName, p3.PropName), "reagentChannelAdditionalResult.Results", p4);
													}
													calculatorGeneratedVbB.AppendLine();
												}
											}
										}
										else
										{
											// A Mixes member produces one AdditionalResultForMix
											// per reaction mix. Inside it, a nested Channels
											// member fills ChannelResults per channel setting, and
											// any other member is copied into ResultsForMix.
											if (p2.PropName == "Mixes")
											{
												if (codeGenerationContext.SampleMixesAdditionalResultData != null && codeGenerationContext.SampleMixAdditionalResultData != null)
												{
													foreach (Prop mda in codeGenerationContext.SampleMixesAdditionalResultData)
													{
														Prop p3 = mda;
														calculatorGeneratedVbB.AppendLine("        reagentMixAdditionalResult = New AdditionalResultForMix");
														calculatorGeneratedVbB.AppendLine(String.Format("        reagentResult.AdditionalMixResults.Add(\"{0}\", reagentMixAdditionalResult)", p3.PropName));

														foreach (Prop sda in codeGenerationContext.SampleMixAdditionalResultData)
														{
															Prop p4 = sda;
															if (p4.PropName == "Channels")
															{
																if (codeGenerationContext.SampleChannelsForMixAdditionalResultData != null && codeGenerationContext.SampleChannelForMixAdditionalResultData != null)
																{
																	foreach (Prop msa in codeGenerationContext.SampleChannelsForMixAdditionalResultData)
																	{
																		Prop p5 = msa;
																		calculatorGeneratedVbB.AppendLine("        reagentChannelForMixAdditionalResult = New AdditionalResultForChannel");
																		calculatorGeneratedVbB.AppendLine(String.Format("        reagentMixAdditionalResult.ChannelResults.Add(\"{0}\", reagentChannelForMixAdditionalResult)", p5.PropName));

																		foreach (Prop c in codeGenerationContext.SampleChannelForMixAdditionalResultData)
																		{
																			Prop cmp = c;
																			CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "        ", String.Format("endResults.Reagents.{0}.AdditionalResults.Mixes.{1}.Channels.{2}", reagentData.PropName, p3.PropName, p5.PropName), "reagentChannelForMixAdditionalResult.Results", cmp);
																		}
																		calculatorGeneratedVbB.AppendLine();
																	}
																}

															}
															else
															{
																CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "        ", String.Format("endResults.Reagents.{0}.AdditionalResults.Mixes.{1}", reagentData.PropName, p3.PropName), "reagentMixAdditionalResult.ResultsForMix", p4);
															}
														}
														calculatorGeneratedVbB.AppendLine();
													}
												}
											}
											else
											{
												// Plain per-reagent additional results go straight
												// into reagentResult.AdditionalResults.
												CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "        ", String.Format("endResults.Reagents.{0}.AdditionalResults", reagentData.PropName), "reagentResult.AdditionalResults", p2);
											}
										}
									}
								}
							}
							else
							{
								// Any remaining EndResultData member is a non-enum test result,
								// copied into reagentResult.TestResults.
								CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "        ", String.Format("endResults.Reagents.{0}", reagentData.PropName), "reagentResult.TestResults", p1);
							}
						}
					}
				}

				// The same mapping is then repeated for samples. Each index takes
				// endResults.Samples(j) as its source and appends a new EndResult to
				// resContext.SamplesResults.
				calculatorGeneratedVbB.AppendLine("        Dim sampleResult As EndResult");
				calculatorGeneratedVbB.AppendLine("        Dim sampleChannelAdditionalResult As AdditionalResultForChannel");
				calculatorGeneratedVbB.AppendLine("        Dim sampleMixAdditionalResult As AdditionalResultForMix");
				calculatorGeneratedVbB.AppendLine("        Dim sampleChannelForMixAdditionalResult As AdditionalResultForChannel");
				calculatorGeneratedVbB.AppendLine();
				// The loop stops at Length - 2. In VB, ReDim X(n) creates n + 1 elements. If
				// Samples is sized the way GenerateRunResultsAssignment sizes
				// RunResultsData.Samples, Length - 2 equals the sample count minus one. Example: 3
				// samples give 4 slots, and j runs over 0, 1, 2.
				calculatorGeneratedVbB.AppendLine("        For j As Integer = 0 To endResults.Samples.Length - 2 Step 1");
				calculatorGeneratedVbB.AppendLine();

				calculatorGeneratedVbB.AppendLine("            sampleResult = New EndResult");
				calculatorGeneratedVbB.AppendLine("            resContext.SamplesResults.Add(sampleResult)");

				foreach (Prop p1 in codeGenerationContext.EndResultData)
				{
					if (p1.PropType == String.Format("{0}TestResult", p1.PropName))
					{
						if (codeGenerationContext.TestAvailableValues.ContainsKey(p1.PropName))
						{
							// Enum tests are direct members of each sample's EndResultData, so the
							// source path is just the sample element.
							GenerateEnumResultAssignment(calculatorGeneratedVbB, "            ", String.Format("endResults.Samples(j)", p1.PropName), "sampleResult", "enumTestResult", p1.PropName, codeGenerationContext.TestAvailableValues[p1.PropName]);
						}
					}
					else
					{
						if (p1.PropName == "AdditionalResults")
						{
							if (codeGenerationContext.SampleAdditionalResultData != null)
							{
								foreach (Prop sdp in codeGenerationContext.SampleAdditionalResultData)
								{
									Prop p2 = sdp;
									if (p2.PropName == "Channels")
									{
										if (codeGenerationContext.SampleChannelsAdditionalResultData != null && codeGenerationContext.SampleChannelAdditionalResultData != null)
										{
											foreach (Prop scp in codeGenerationContext.SampleChannelsAdditionalResultData)
											{
												Prop p3 = scp;
												calculatorGeneratedVbB.AppendLine("            sampleChannelAdditionalResult = New AdditionalResultForChannel");
												calculatorGeneratedVbB.AppendLine(String.Format("            sampleResult.AdditionalChannelResults.Add(\"{0}\", sampleChannelAdditionalResult)", p3.PropName));

												foreach (Prop scp1 in codeGenerationContext.SampleChannelAdditionalResultData)
												{
													Prop p4 = scp1;
													CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "            ", String.Format("endResults.Samples(j).AdditionalResults.Channels.{0}", p3.PropName), "sampleChannelAdditionalResult.Results", p4);
												}
												calculatorGeneratedVbB.AppendLine();
											}
										}
									}
									else
									{
										if (p2.PropName == "Mixes")
										{
											if (codeGenerationContext.SampleMixesAdditionalResultData != null && codeGenerationContext.SampleMixAdditionalResultData != null)
											{
												foreach (Prop mda in codeGenerationContext.SampleMixesAdditionalResultData)
												{
													Prop p3 = mda;
													calculatorGeneratedVbB.AppendLine("            sampleMixAdditionalResult = New AdditionalResultForMix");
													calculatorGeneratedVbB.AppendLine(String.Format("            sampleResult.AdditionalMixResults.Add(\"{0}\", sampleMixAdditionalResult)", p3.PropName));

													foreach (Prop sma in codeGenerationContext.SampleMixAdditionalResultData)
													{
														Prop p4 = sma;
														if (p4.PropName == "Channels")
														{
															if (codeGenerationContext.SampleChannelsForMixAdditionalResultData != null && codeGenerationContext.SampleChannelForMixAdditionalResultData != null)
															{
																foreach (Prop sfm in codeGenerationContext.SampleChannelsForMixAdditionalResultData)
																{
																	Prop p5 = sfm;
																	calculatorGeneratedVbB.AppendLine("            sampleChannelForMixAdditionalResult = New AdditionalResultForChannel");
																	calculatorGeneratedVbB.AppendLine(String.Format("            sampleMixAdditionalResult.ChannelResults.Add(\"{0}\", sampleChannelForMixAdditionalResult)", p5.PropName));

																	foreach (Prop scp in codeGenerationContext.SampleChannelForMixAdditionalResultData)
																	{
																		Prop p6 = scp;
																		CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "            ", String.Format("endResults.Samples(j).AdditionalResults.Mixes.{0}.Channels.{1}", p3.PropName, p5.PropName), "sampleChannelForMixAdditionalResult.Results", p6);
																	}
																	calculatorGeneratedVbB.AppendLine();
																}
															}

														}
														else
														{
															CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "            ", String.Format("endResults.Samples(j).AdditionalResults.Mixes.{0}", p3.PropName), "sampleMixAdditionalResult.ResultsForMix", p4);
														}
													}
													calculatorGeneratedVbB.AppendLine();
												}
											}
										}
										else
										{
											// Plain per-sample additional results go straight into
											// sampleResult.AdditionalResults, and non-enum tests
											// into sampleResult.TestResults below.
											CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "            ", "endResults.Samples(j).AdditionalResults", "sampleResult.AdditionalResults", p2);
										}
									}
								}
							}
						}
						else
						{
							CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "            ", String.Format("endResults.Samples(j)"), "sampleResult.TestResults", p1);
						}
					}
				}
				calculatorGeneratedVbB.AppendLine("        Next j");

				// Run-level additional results use the same wrapper unpacking as the per-sample
				// ones, but write into resContext directly: AdditionalChannelResults,
				// AdditionalMixResults and AdditionalResults.
				if (codeGenerationContext.RunAdditionalResultData != null)
				{
					calculatorGeneratedVbB.AppendLine("        Dim channelAdditionalResult As AdditionalResultForChannel");
					calculatorGeneratedVbB.AppendLine("        Dim mixAdditionalResult As AdditionalResultForMix");
					calculatorGeneratedVbB.AppendLine("        Dim channelForMixAdditionalResult As AdditionalResultForChannel");
					calculatorGeneratedVbB.AppendLine();
					foreach (Prop ard in codeGenerationContext.RunAdditionalResultData)
					{
						Prop p1 = ard;
						if (p1.PropName == "Channels")
						{
							if (codeGenerationContext.ChannelsAdditionalResultData != null && codeGenerationContext.ChannelAdditionalResultData != null)
							{
								foreach (Prop cad in codeGenerationContext.ChannelsAdditionalResultData)
								{
									Prop p2 = cad;
									calculatorGeneratedVbB.AppendLine("        channelAdditionalResult = New AdditionalResultForChannel");
									calculatorGeneratedVbB.AppendLine(String.Format("        resContext.AdditionalChannelResults.Add(\"{0}\", channelAdditionalResult)", p2.PropName));

									foreach (Prop ca in codeGenerationContext.ChannelAdditionalResultData)
									{
										Prop cmpc = ca;
										CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "        ", String.Format("endResults.AdditionalResults.Channels.{0}", p2.PropName), "channelAdditionalResult.Results", cmpc);
									}
									calculatorGeneratedVbB.AppendLine();
								}
							}
						}
						else
						{
							if (p1.PropName == "Mixes")
							{
								if (codeGenerationContext.MixesAdditionalResultData != null && codeGenerationContext.MixAdditionalResultData != null)
								{
									foreach (Prop ma in codeGenerationContext.MixesAdditionalResultData)
									{
										Prop p2 = ma;
										calculatorGeneratedVbB.AppendLine("        mixAdditionalResult = New AdditionalResultForMix");
										calculatorGeneratedVbB.AppendLine(String.Format("        resContext.AdditionalMixResults.Add(\"{0}\", mixAdditionalResult)", p2.PropName));

										foreach (Prop ma1 in codeGenerationContext.MixAdditionalResultData)
										{
											Prop p3 = ma1;
											if (p3.PropName == "Channels")
											{
												if (codeGenerationContext.ChannelsForMixAdditionalResultData != null && codeGenerationContext.ChannelForMixAdditionalResultData != null)
												{
													foreach (Prop c4 in codeGenerationContext.ChannelsForMixAdditionalResultData)
													{
														Prop p4 = c4;
														calculatorGeneratedVbB.AppendLine("        channelForMixAdditionalResult = New AdditionalResultForChannel");
														calculatorGeneratedVbB.AppendLine(String.Format("        mixAdditionalResult.ChannelResults.Add(\"{0}\", channelForMixAdditionalResult)", p4.PropName));

														foreach (Prop c in codeGenerationContext.ChannelForMixAdditionalResultData)
														{
															Prop cmp = c;
															CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "        ", String.Format("endResults.AdditionalResults.Mixes.{0}.Channels.{1}", p2.PropName, p4.PropName), "channelForMixAdditionalResult.Results", cmp);
														}
														calculatorGeneratedVbB.AppendLine();
													}
												}
											}
											else
											{
												CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "        ", String.Format("endResults.AdditionalResults.Mixes.{0}", p2.PropName), "mixAdditionalResult.ResultsForMix", p3);
											}
										}
										calculatorGeneratedVbB.AppendLine();
									}
								}
							}
							else
							{
								CodeGenerationUtils.GenerateInvPropAssignment(calculatorGeneratedVbB, "        ", "endResults.AdditionalResults", "resContext.AdditionalResults", p1);
							}
						}
					}
				}
			}

			calculatorGeneratedVbB.AppendLine();

			// Each graph becomes a GraphContext in resContext.Graphs, keyed by its designation.
			// Each component is added under its own designation, read from
			// endResults.Graphs.<graph>.<component>. The component list is found by using
			// GraphData's PropType, the <Designation>Data class name, as the key into Graphs.
			if (codeGenerationContext.GraphData != null)
			{
				foreach (Prop gd in codeGenerationContext.GraphData)
				{
					if (codeGenerationContext.Graphs.ContainsKey(gd.PropType))
					{
						List<Prop> gcd = codeGenerationContext.Graphs[gd.PropType];
						calculatorGeneratedVbB.AppendLine(String.Format("        resContext.Graphs.Add(\"{0}\", New GraphContext)", gd.PropName));
						foreach (Prop gc in gcd)
						{
							calculatorGeneratedVbB.AppendLine(String.Format("        resContext.Graphs(\"{0}\").Components.Add(\"{1}\", endResults.Graphs.{2}.{3})", gd.PropName, gc.PropName, gd.PropName, gc.PropName));
						}
						calculatorGeneratedVbB.AppendLine();
					}
				}
			}

			calculatorGeneratedVbB.AppendLine();
			calculatorGeneratedVbB.AppendLine("        Return resContext");
			calculatorGeneratedVbB.AppendLine();
			calculatorGeneratedVbB.AppendLine("    End Function");
			calculatorGeneratedVbB.AppendLine("End Class");
		}

        #endregion Calculator generated generation

		/// <summary>
		/// Emits VB that copies one measure context into a MeasureData-typed target. For each mix
		/// present in Points, and each channel name present in that point's Channels, every
		/// ChannelData value is assigned via GeneratePropAssignment. The ContainsKey guards leave
		/// fields of a missing mix or channel unassigned. MeasureData, PointData and ChannelData
		/// must all be non-null, which holds whenever MeasureData is. Example: mix M1 and channel A
		/// assign varName.M1.A from measureContextPath.Points("M1").Channels("A").Values.
		/// </summary>
		protected static void GenerateMeasureDataAssignment(StringBuilder sb, string prefix, string varName, string measureContextPath, CalcFunctionCodeGenerationContext codeGenerationContext)
		{
			foreach (Prop mp in codeGenerationContext.MeasureData)
			{
				sb.AppendLine(String.Format("{0}If ({1}.Points.ContainsKey(\"{2}\")) Then", prefix, measureContextPath, mp.PropName));
				foreach (Prop pp in codeGenerationContext.PointData)
				{
					sb.AppendLine(String.Format("{0}    If ({1}.Points(\"{2}\").Channels.ContainsKey(\"{3}\")) Then", prefix, measureContextPath, mp.PropName, pp.PropName));
					foreach (Prop v in codeGenerationContext.ChannelData)
					{
						CodeGenerationUtils.GeneratePropAssignment(sb, String.Format("{0}        ", prefix), String.Format("{0}.{1}.{2}", varName, mp.PropName, pp.PropName), String.Format("{0}.Points(\"{1}\").Channels(\"{2}\").Values", measureContextPath, mp.PropName, pp.PropName), v);
					}
					sb.AppendLine(String.Format("{0}    End If", prefix));
				}
				sb.AppendLine(String.Format("{0}End If", prefix));
				sb.AppendLine();
			}
			sb.AppendLine();
		}

		/// <summary>
		/// Emits VB that declares a RunResultsData variable and fills it from the run context named
		/// by runContextName. It copies run values first, then each reagent and old calibrator
		/// present by key, then one SampleMeasureData per sample. Nothing is written when
		/// RunResultsData is null, and the sample part uses a VB variable i that the caller must
		/// declare beforehand.
		/// </summary>
		protected static void GenerateRunResultsAssignment(CalcFunctionCodeGenerationContext codeGenerationContext, StringBuilder sb, string prefix, string name, string runContextName)
		{
			if (codeGenerationContext.RunResultsData != null)
			{
				sb.AppendLine(String.Format("{0}Dim {1} As RunResultsData = New RunResultsData", prefix, name));
				sb.AppendLine();

				if (codeGenerationContext.RunData != null)
				{
					foreach (Prop rp in codeGenerationContext.RunData)
					{
						Prop p = rp;
						// Run values are indented by eight extra spaces and the measured parts
						// below by four. This affects only the layout of the generated text.
						CodeGenerationUtils.GeneratePropAssignment(sb, String.Format("{0}        ", prefix), String.Format("{0}.RunValues", name), "context.RunData", p);
					}
					sb.AppendLine();
				}

				if (codeGenerationContext.MeasureData != null)
				{
					if (codeGenerationContext.ReagentsData != null)
					{
						foreach (Prop r in codeGenerationContext.ReagentsData)
						{
							Prop p = r;
							// Each reagent copy is wrapped in a ContainsKey test, so a reagent
							// absent from this run's ReagentValues is skipped in the generated
							// code.
							sb.AppendLine(String.Format("{0}    If context.{1}.ReagentValues.ContainsKey(\"{2}\") Then", prefix, runContextName, p.PropName));
							GenerateMeasureDataAssignment(sb, String.Format("{0}    ", prefix), String.Format("{0}.Reagents.{1}", name, p.PropName), String.Format("context.{0}.ReagentValues(\"{1}\")", runContextName, p.PropName), codeGenerationContext);
							sb.AppendLine(String.Format("{0}    End If", prefix));
							sb.AppendLine();
						}
					}

					if (codeGenerationContext.OldCalibratorsData != null)
					{
						foreach (Prop oc in codeGenerationContext.OldCalibratorsData)
						{
							Prop p = oc;
							sb.AppendLine(String.Format("{0}    If context.{1}.OldCalibratorValues.ContainsKey(\"{2}\") Then", prefix, runContextName, p.PropName));
							GenerateMeasureDataAssignment(sb, String.Format("{0}    ", prefix), String.Format("{0}.OldCalibratorResults.{1}", name, p.PropName), String.Format("context.{0}.OldCalibratorValues(\"{1}\")", runContextName, p.PropName), codeGenerationContext);
							sb.AppendLine(String.Format("{0}    End If", prefix));
							sb.AppendLine();
						}
					}

					// In VB, ReDim X(n) gives indices 0 to n, so the array gets one slot more than
					// the sample count. i only reaches count - 1, so the last slot is never
					// assigned. Example: 3 samples give Samples(0) to Samples(3), with Samples(3)
					// left as Nothing.
					sb.AppendLine(String.Format("{0}    ReDim {1}.Samples(context.{2}.Samples.Count())", prefix, name, runContextName));
					sb.AppendLine(String.Format("{0}    i = 0", prefix));
					sb.AppendLine(String.Format("{0}    For Each sample As MeasureContext In context.{1}.Samples", prefix, runContextName));
					sb.AppendLine(String.Format("{0}        {1}.Samples(i) = New SampleMeasureData", prefix, name));
					sb.AppendLine(String.Format("{0}        {1}.Samples(i).Age = sample.Age", prefix, name));
					sb.AppendLine(String.Format("{0}        {1}.Samples(i).Sex = sample.Sex", prefix, name));
					// Builds an If / Else If chain over all biomaterial designations, comparing
					// sample.Biomaterial as a string and setting the enum member of the same name.
					// Example: designations B, P, S give If "B", Else If "P", Else If "S", then
					// End If once j reaches 3. With no biomaterials no chain is emitted at all,
					// and a string that matches no designation leaves Biomaterial unassigned.
					int j = 0;
					foreach (EnumValue enp in codeGenerationContext.Biomaterials.EnumValues)
					{
						EnumValue ep = enp;
						if (j == 0)
						{
							sb.AppendLine(String.Format("{0}        If sample.Biomaterial = \"{1}\" Then", prefix, ep.ValName));
						}
						else
						{
							sb.AppendLine(String.Format("{0}        Else If sample.Biomaterial = \"{1}\" Then", prefix, ep.ValName));
						}
						sb.AppendLine(String.Format("{0}            {1}.Samples(i).Biomaterial = E_Biomaterials.{2}", prefix, name, ep.ValName));
						j++;
						if (j == codeGenerationContext.Biomaterials.EnumValues.Count)
							sb.AppendLine(String.Format("{0}        End If", prefix));
					}
					// The sample's measured values are copied last, with the loop variable sample
					// as the source context and Samples(i) as the target.
					GenerateMeasureDataAssignment(sb, String.Format("{0}        ", prefix), String.Format("{0}.Samples(i)", name), "sample", codeGenerationContext);
					sb.AppendLine(String.Format("{0}        i = i + 1", prefix));
					sb.AppendLine(String.Format("{0}    Next sample", prefix));
				}
				sb.AppendLine();
			}
		}

		/// <summary>
		/// Generate code text.
		/// </summary>
		/// <param name="methodic">Methodic description</param>
		/// <param name="biomaterials">List of biomaterials</param>
		/// <param name="folderName">Folder name for generation file</param>
		/// <returns>Always null</returns>
		public static string GenerateCode(MethodicDescription methodic, ObservableCollection<Biomaterial> biomaterials, string folderName)
		{
			// Only methodic and folderName are checked, and this is the one error thrown to the
			// caller. A null biomaterials collection fails inside GetGenerationContextFromMethodic
			// and is caught by the outer catch.
			if (methodic == null || folderName == null) throw new CommonLib.SystemException("Parameter methodic and folderName can't be null.");

			try
			{
				StringBuilder calculatorGeneratedVbB = new StringBuilder();
				StringBuilder calculatorVbB = new StringBuilder();

				// Both file texts are built fully in memory from one shared context before
				// anything is written, so an error during generation leaves the files on disk as
				// they were.
				CalcFunctionCodeGenerationContext codeGenerationContext = GetGenerationContextFromMethodic(methodic, biomaterials);

				GenerateCalculatorFile(calculatorVbB, codeGenerationContext, methodic.Name1);
				GenerateCalculatorGeneratedFile(calculatorGeneratedVbB, codeGenerationContext, methodic.Name1);

				FileStream fs = null;
				StreamWriter sw;
				string fileName;
				try
				{
					// The path is joined with a backslash. An existing file is opened with
					// FileMode.Truncate so its old content is cleared; otherwise FileMode.Create
					// makes a new one.
					fileName = String.Format("{0}\\Calculator.vb", folderName);
					if (File.Exists(fileName))
						fs = new FileStream(fileName, FileMode.Truncate);
					else
						fs = new FileStream(fileName, FileMode.Create);
					sw = new StreamWriter(fs, Encoding.UTF8);
					// Disposing the StreamWriter at the end of the using block flushes the UTF-8
					// text into the stream. The finally block also closes fs, which covers a
					// failure before the writer was created.
					using (sw)
						sw.Write(calculatorVbB.ToString());
				}
				catch (Exception ex)
				{
					// On a write error, an UnknownException is constructed from the caught
					// exception and the method returns null. Calculator.generated.vb is then not
					// written at all when Calculator.vb fails.
					new UnknownException(ex);
					return (null);
				}
				finally
				{
					if (fs != null)
						fs.Close();
				}

				try
				{
					// The second file is written the same way. fs is reused, and the first finally
					// block has already closed the earlier stream.
					fileName = String.Format("{0}\\Calculator.generated.vb", folderName);
					if (File.Exists(fileName))
						fs = new FileStream(fileName, FileMode.Truncate);
					else
						fs = new FileStream(fileName, FileMode.Create);
					sw = new StreamWriter(fs, Encoding.UTF8);
					using (sw)
						sw.Write(calculatorGeneratedVbB.ToString());
				}
				catch (Exception ex)
				{
					new UnknownException(ex);
					return null;
				}
				finally
				{
					if (fs != null)
						fs.Close();
				}
			}
			catch (Exception ex)
			{
				new UnknownException(ex);
			}

			// The method returns null after success and after every caught failure. Only the
			// argument check above throws back to the caller.
			return (null);
		}

	}
}
