/*
 * Produces VB.NET source for a partial FilterFunction class from a device model and a map of
 * parameter names to descriptions, and writes it into a folder as two files. The editable file
 * declares three typed holders: ChannelData with IsFiltered plus one field per measured value,
 * PointData with one ChannelData field per channel, and ParametersData with one Double per
 * parameter. It also holds a CheckValue stub for hand-written logic. The generated file implements
 * IFilterFunction.CheckValue: it copies PointContext values into those holders, calls the stub,
 * and copies the stub's result into a new PointContext. Both files take member names from the same
 * model lists, so they compile together.
 */
using DeviceDriverLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using CommonLib;

namespace MethodicConstructor.CodeGeneration
{
    public class FilterFunctionCodeGenerator
    {
        /// <summary>
        /// Emits the editable half of the class. It only appends to the given builder and writes
        /// nothing to disk.
        /// </summary>
        protected static void GenerateFilterFunctionFile(StringBuilder filterFunctionVbB, DeviceModel deviceModel, Dictionary<String, String> parametersDict)
        {
            filterFunctionVbB.AppendLine(String.Format("'This file was generated automatically by MethodicCreator for device model \"{0}\"", deviceModel.Name));
            filterFunctionVbB.AppendLine("'!!! YOU CAN MAKE ANY CHANGES IN FilterValues function body !!!");
            filterFunctionVbB.AppendLine();

            filterFunctionVbB.AppendLine("Imports CalculationLib.FilterFunctions");
            filterFunctionVbB.AppendLine();

            filterFunctionVbB.AppendLine("Partial Public Class FilterFunction");
            filterFunctionVbB.AppendLine("    Implements IFilterFunction");
            filterFunctionVbB.AppendLine();

            filterFunctionVbB.AppendLine("    Public Class ChannelData");

            // IsFiltered comes first in every ChannelData, and the generated half copies it into
            // ChannelContext.IsError.
            filterFunctionVbB.AppendLine(CodeGenerationUtils.MakeDimString("        ", "IsFiltered", "Filter flag", "Boolean"));
            filterFunctionVbB.AppendLine();

            // Every channel shares this one ChannelData shape, so each measured value exists on
            // every channel.
            foreach (DeviceMeasuredValueDescription mValueInfo in deviceModel.MeasuredValuesForPoint) {

                Prop prop = new Prop(mValueInfo);

                filterFunctionVbB.AppendLine(CodeGenerationUtils.MakeDimString("        ", prop.PropComment, prop));
            }
            filterFunctionVbB.AppendLine("    End Class");
            filterFunctionVbB.AppendLine();

            filterFunctionVbB.AppendLine("    Public Class PointData");

            // Each designation becomes a field name, and the generated half refers to it as
            // filteredPointData.<designation>, so designations have to be valid VB identifiers.
            foreach (String channelDesignation in deviceModel.Channels) {
                filterFunctionVbB.AppendLine(CodeGenerationUtils.MakeDimString("        ", channelDesignation, String.Format("Results for channel \"{0}\"", channelDesignation), "ChannelData"));
            }

            filterFunctionVbB.AppendLine("    End Class");
            filterFunctionVbB.AppendLine();

            filterFunctionVbB.AppendLine("    Public Class ParametersData");
            // The key becomes a Double field and the value becomes its comment text. An empty map
            // yields an empty ParametersData.
            foreach (KeyValuePair<string, string> kvp in parametersDict) {
                filterFunctionVbB.AppendLine(CodeGenerationUtils.MakeDimString("        ", kvp.Key, kvp.Value, "Double"));
            }
            filterFunctionVbB.AppendLine("    End Class");
            filterFunctionVbB.AppendLine();

            filterFunctionVbB.AppendLine();
            filterFunctionVbB.AppendLine("    'WRITE YOUR CODE IN THIS FUNCTION");

            // This overload takes the typed holders. The generated half's CheckValue takes
            // PointContext instead, so VB tells the two apart by their parameter types.
            filterFunctionVbB.AppendLine("    Public Function CheckValue(ByVal srcPointResults As PointData, ByVal processedPointResults As PointData, ByVal parameters As ParametersData) As PointData");
            filterFunctionVbB.AppendLine();
            // The stub returns a PointData with every channel left Nothing. The generated code
            // then adds no channels and returns an empty PointContext.
            filterFunctionVbB.AppendLine("        Dim filteredPointResults As PointData = New PointData");
            filterFunctionVbB.AppendLine();
            filterFunctionVbB.AppendLine("        'WRITE YOUR CODE HERE");
            filterFunctionVbB.AppendLine();
            filterFunctionVbB.AppendLine("        Return filteredPointResults");
            filterFunctionVbB.AppendLine();
            filterFunctionVbB.AppendLine("    End Function");

            filterFunctionVbB.AppendLine("End Class");

        }

        /// <summary>
        /// Emits VB that fills a PointData variable from a PointContext variable, with one If block
        /// per channel. For example, with a prefix of eight spaces, dst srcPointData, src
        /// srcPointContext and channel A, it writes If srcPointContext.Channels.ContainsKey("A")
        /// Then, followed by srcPointData.A = New ChannelData. A channel missing from the context
        /// stays Nothing in the PointData.
        /// </summary>
        protected static void GeneratePointDataAssignment(StringBuilder sb, string prefix, string dstVarName, string srcVarName, DeviceModel deviceModel)
        {
            
            foreach (String channelDesignation in deviceModel.Channels) {


                sb.AppendLine(String.Format("{0}If {1}.Channels.ContainsKey(\"{2}\") Then", prefix, srcVarName, channelDesignation));
                sb.AppendLine(String.Format("{0}    {1}.{2} = New ChannelData", prefix, dstVarName, channelDesignation));
                sb.AppendLine();

                foreach (DeviceMeasuredValueDescription mValueInfo in deviceModel.MeasuredValuesForPoint) {
                    // The prefix gets four more spaces so each value assignment nests inside the
                    // If. The source expression is that channel's Values collection in the
                    // context.
                    CodeGenerationUtils.GeneratePropAssignment(sb, String.Format("    {0}", prefix), String.Format("{0}.{1}", dstVarName, channelDesignation), String.Format("{0}.Channels(\"{1}\").Values", srcVarName, channelDesignation), new Prop(mValueInfo));
                    sb.AppendLine();
                }

                sb.AppendLine(String.Format("{0}End If", prefix));
                sb.AppendLine();
            }
        }

        /// <summary>
        /// Emits the half that implements the interface. It declares the holders, fills both
        /// inputs, copies the parameters, calls the stub and maps the stub's PointData back to a
        /// PointContext.
        /// </summary>
        protected static void GenerateFilterFunctionGeneratedFile(StringBuilder filterFunctionGeneratedVbB, DeviceModel deviceModel, Dictionary<String, String> parametersDict)
        {
            filterFunctionGeneratedVbB.AppendLine(String.Format("'This file was generated automatically by MethodicCreator for device model \"{0}\"", deviceModel.Name));
            filterFunctionGeneratedVbB.AppendLine("'!!! DON'T MAKE ANY CHANGES HERE !!!");
            filterFunctionGeneratedVbB.AppendLine();

            filterFunctionGeneratedVbB.AppendLine("Imports CalculationLib");
            filterFunctionGeneratedVbB.AppendLine();

            filterFunctionGeneratedVbB.AppendLine("Partial Public Class FilterFunction");
            filterFunctionGeneratedVbB.AppendLine("    Implements FilterFunctions.IFilterFunction");
            filterFunctionGeneratedVbB.AppendLine();

            filterFunctionGeneratedVbB.AppendLine("    Public Function CheckValue(ByVal srcPointContext As PointContext, ByVal processedPointContext As PointContext, parameterValues As Dictionary(Of String, Double)) As PointContext Implements FilterFunctions.IFilterFunction.CheckValue");
            filterFunctionGeneratedVbB.AppendLine();
            filterFunctionGeneratedVbB.AppendLine("        Dim srcPointData As PointData = New PointData");
            filterFunctionGeneratedVbB.AppendLine("        Dim processedPointData As PointData = New PointData");
            filterFunctionGeneratedVbB.AppendLine("        Dim parameters As ParametersData = New ParametersData");
            filterFunctionGeneratedVbB.AppendLine("        Dim filteredPointContext As PointContext = New PointContext");
            filterFunctionGeneratedVbB.AppendLine();

            // Source and processed results are filled by the same helper, so each holder gets
            // exactly the channels present in its own context.
            GeneratePointDataAssignment(filterFunctionGeneratedVbB, "        ", "srcPointData", "srcPointContext", deviceModel);
            GeneratePointDataAssignment(filterFunctionGeneratedVbB, "        ", "processedPointData", "processedPointContext", deviceModel);

            filterFunctionGeneratedVbB.AppendLine();


            // A parameter is copied only when the incoming dictionary has its key. A missing key
            // leaves the field as ParametersData initializes it.
            foreach (KeyValuePair<string, string> kvp in parametersDict) {

                filterFunctionGeneratedVbB.AppendLine(String.Format("        If (parameterValues.ContainsKey(\"{0}\")) Then", kvp.Key));
                filterFunctionGeneratedVbB.AppendLine(String.Format("            parameters.{0} = parameterValues(\"{1}\")", kvp.Key, kvp.Key));
                filterFunctionGeneratedVbB.AppendLine("        End If");
                filterFunctionGeneratedVbB.AppendLine();
            }

            filterFunctionGeneratedVbB.AppendLine();
            filterFunctionGeneratedVbB.AppendLine("        Dim filteredPointData As PointData = CheckValue(srcPointData, processedPointData, parameters)");
            filterFunctionGeneratedVbB.AppendLine();
            // If the stub returns Nothing, the still-empty filteredPointContext is returned.
            filterFunctionGeneratedVbB.AppendLine("        If Not (filteredPointData Is Nothing) Then");
            filterFunctionGeneratedVbB.AppendLine();

            foreach (String channelDesignation in deviceModel.Channels) {
                filterFunctionGeneratedVbB.AppendLine(String.Format("            If Not(filteredPointData.{0} Is Nothing) Then", channelDesignation));
                filterFunctionGeneratedVbB.AppendLine("                Dim channelContext As ChannelContext = New ChannelContext");
                filterFunctionGeneratedVbB.AppendLine();
                // The channel context is added before its values, because the following lines look
                // it up again by designation in filteredPointContext.Channels.
                filterFunctionGeneratedVbB.AppendLine(String.Format("                filteredPointContext.Channels.Add(\"{0}\", channelContext)", channelDesignation));
                filterFunctionGeneratedVbB.AppendLine();
                filterFunctionGeneratedVbB.AppendLine(String.Format("                channelContext.IsError = filteredPointData.{0}.IsFiltered", channelDesignation));
                filterFunctionGeneratedVbB.AppendLine();

                foreach (DeviceMeasuredValueDescription mValueInfo in deviceModel.MeasuredValuesForPoint) {
                    
                    // Single numeric values are added without a Nothing check. Every other
                    // dimension or type is added only when it is not Nothing, so absent values
                    // leave no key.
                    if (mValueInfo.ValueDimension == E_ValueDimension.SingleValue && mValueInfo.ValueType == E_ValueType.Numeric) {
                        filterFunctionGeneratedVbB.AppendLine(String.Format("                filteredPointContext.Channels(\"{0}\").Values.Add(\"{1}\", filteredPointData.{2}.{3})", channelDesignation, mValueInfo.Designation, channelDesignation, mValueInfo.Designation));
                    } else {
                        filterFunctionGeneratedVbB.AppendLine(String.Format("                If Not(filteredPointData.{0}.{1} Is Nothing) Then", channelDesignation, mValueInfo.Designation));
                        filterFunctionGeneratedVbB.AppendLine();
                        filterFunctionGeneratedVbB.AppendLine(String.Format("                    filteredPointContext.Channels(\"{0}\").Values.Add(\"{1}\", filteredPointData.{2}.{3})", channelDesignation, mValueInfo.Designation, channelDesignation, mValueInfo.Designation));
                        filterFunctionGeneratedVbB.AppendLine();
                        filterFunctionGeneratedVbB.AppendLine("                End If");
                    }

                    filterFunctionGeneratedVbB.AppendLine();
                }

                filterFunctionGeneratedVbB.AppendLine("            End If");
                filterFunctionGeneratedVbB.AppendLine();
            }
            
            filterFunctionGeneratedVbB.AppendLine();
            filterFunctionGeneratedVbB.AppendLine("        End If");
            filterFunctionGeneratedVbB.AppendLine();
            filterFunctionGeneratedVbB.AppendLine("        Return filteredPointContext");
            filterFunctionGeneratedVbB.AppendLine();
            filterFunctionGeneratedVbB.AppendLine("    End Function");

            filterFunctionGeneratedVbB.AppendLine("End Class");

        }

        /// <summary>
        /// Builds both texts, then writes FilterFunction.vb and FilterFunction.generated.vb into
        /// folderName with UTF-8 encoding. A null deviceModel or folderName throws before any work.
        /// A null parametersDict fails inside generation and lands in the outer catch. Other
        /// exceptions are wrapped in UnknownException rather than rethrown.
        /// </summary>
        public static String GenerateCode(DeviceModel deviceModel, Dictionary<String, String> parametersDict, String folderName)
        {
            if (deviceModel == null || folderName == null)
                throw new CommonLib.SystemException("Parameter deviceModel and folderName can't be null.");

            try {

                FileStream stream = null;
                StreamWriter wr;
                String fileName;

                StringBuilder filterFunctionGeneratedVbB = new StringBuilder();
                StringBuilder filterFunctionVbB = new StringBuilder();

                // Both texts are built in memory first, so an exception here happens before either
                // file is opened.
                GenerateFilterFunctionFile(filterFunctionVbB, deviceModel, parametersDict);

                GenerateFilterFunctionGeneratedFile(filterFunctionGeneratedVbB, deviceModel, parametersDict);

                try {
                    fileName = String.Format(@"{0}\FilterFunction.vb", folderName);

                    // An existing file is truncated and a missing one is created, so in both cases
                    // the old content is fully replaced.
                    if (File.Exists(fileName)) stream = new FileStream(fileName, FileMode.Truncate); else stream = new FileStream(fileName, FileMode.Create);
                    wr = new StreamWriter(stream, Encoding.UTF8);
                    // Disposing the writer flushes the text. The finally block then closes the
                    // stream as well.
                    using (wr) wr.Write(filterFunctionVbB.ToString());
                } catch (Exception e) {
                    UnknownException ex = new UnknownException(e);
                    return null;
                } finally {
                    if (stream != null) stream.Close();
                }

                try {
                    // Reached only after the editable file was written successfully.
                    fileName = String.Format(@"{0}\FilterFunction.generated.vb", folderName);

                    if (File.Exists(fileName)) stream = new FileStream(fileName, FileMode.Truncate); else stream = new FileStream(fileName, FileMode.Create);
                    wr = new StreamWriter(stream, Encoding.UTF8);
                    using (wr) wr.Write(filterFunctionGeneratedVbB.ToString());
                } catch (Exception e) {
                    UnknownException ex = new UnknownException(e);
                    return null;
                } finally {
                    if (stream != null) stream.Close();
                }

            } catch (Exception e) {
                UnknownException ex = new UnknownException(e);
            }
            return null;

        }

    }

}
