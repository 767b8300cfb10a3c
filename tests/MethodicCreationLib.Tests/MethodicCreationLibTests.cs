/*
 * Integration tests that write methodic data to the database through the entity classes, then
 * check it through a view model and through the export and import path. Each test makes its rows
 * unique with a random marker, so repeated runs against one database don't collide on names. The
 * first test builds a mix with channels, wraps it in a calibration-priority row and checks what
 * saving writes back. The second builds a full methodic description and saves it. It then exports
 * it to a .mca file, renames the source filter function and imports the file. Last, it compares
 * what comes back, including files held by the resource provider.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DataAccess.Entities;
using DataAccess.Providers;
using DeviceDriverLib;
using MethodicCreationLib.MethodicExchange;
using MethodicDescriptionLib;
using Export = DataAccess.MethodicExportImport.MethodicExportImport;
using MethodicCreationLib.ViewModel.MethodicCompatibility;
using Wintellect.PowerCollections;
using Xunit;

namespace MethodicCreationLib.Tests
{
    /// <summary>Needs the services of scripts/services.sh (see App.config).</summary>
    public class MethodicCreationLibTests
    {
        /// <summary>
        /// Returns "t" plus the first 12 hex digits of a fresh GUID, 13 characters in all; the "N"
        /// format has no dashes, so the marker is letters and digits only and differs on each call.
        /// </summary>
        static string Marker()
        {
            return "t" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>
        /// Saves an otherwise empty methodic under a unique name; the tests use its Id as the
        /// foreign key of child rows right after Save.
        /// </summary>
        static Methodic NewMethodic()
        {
            var methodic = new Methodic { Name1 = Marker(), LastStatusChangeDate = DateTime.Now };
            methodic.Save();
            return methodic;
        }

        /// <summary>A compatibility-group row takes the mix's channels of the device model and saves their priorities.</summary>
        [Fact]
        public void CalibrationPriorityRowSavesTheChannelsOfTheModel()
        {
            Methodic methodic = NewMethodic();
            var mix = new ReactionMix { IdMethodic = methodic.Id, Name1 = "mix", Designation = "M" };
            mix.Save();
            // Channel A is in the model set passed below and X is not; both start at priority 1,
            // so the final asserts can tell which rows the row's Save touched.
            new Channel { IdReactionMix = mix.Id, Name = "A", CalibrationPriority = 1 }.Save();
            new Channel { IdReactionMix = mix.Id, Name = "X", CalibrationPriority = 1 }.Save();

            // The set holds the device model's channel names. A exists in the mix and is marked in
            // use. B has no mix channel, so it shows as unused. X, absent from the set, gets no
            // entry at all.
            var row = new vmMethodicMixCalibrationPriority(methodic, mix, new Set<string> { "A", "B" });
            Assert.True(row.Channels["A"].IsUse);
            Assert.False(row.Channels["B"].IsUse);
            Assert.False(row.Channels.ContainsKey("X"));

            // Only A is edited through the row; the last assert checks X still reads 1 from the
            // database after Save.
            row.Channels["A"].Channel.CalibrationPriority = 5;
            row.Save();

            Assert.Equal(5, Channel.SingleOrDefault(o => o.IdReactionMix == mix.Id && o.Name == "A").CalibrationPriority);
            Assert.Equal(1, Channel.SingleOrDefault(o => o.IdReactionMix == mix.Id && o.Name == "X").CalibrationPriority);
        }

        /// <summary>A methodic with two tests, two matrices, a filter function and a print template goes to a .mca file and back into the database as a new methodic.</summary>
        [Fact]
        public void ExportedMethodicIsImportedAsANewMethodic()
        {
            // One marker names the group, the compatibility group, the enum value's Value2, the
            // temp files and the methodic, so each can be found again after import.
            string name = Marker();
            var group = new MethodicGroup { Name1 = name };
            group.Save();
            var cmptGroup = new MethodicCmptGroup { Name1 = name };
            cmptGroup.Save();
            // The enum value is saved first, so the available value of T2 below can carry its
            // database Id.
            var value = new EnumerableValue { Value1 = "Обнаружено", Value2 = name, Designation = "+" };
            value.Save();
            string templatePath = Path.Combine(Path.GetTempPath(), name + ".frx");
            File.WriteAllText(templatePath, "print template");
            // The print template is stored as a resource before the methodic; its id goes to
            // SaveMethodic, and the end of the test reads the same text back from the imported
            // methodic.
            long idTemplate = ResourceProvider.SaveFilesFromResource(new Resource { Name = templatePath });

            var channel = new ChannelDescription { Name = "A" };
            var mix = new ReactionMixDescription { Name1 = "mix", Designation = "M" };
            mix.Channels.Add(channel);
            var t1 = new TestDescription { Name1 = "T1", Designation = "T1", TestType = E_ValueType.Numeric };
            var t2 = new TestDescription { Name1 = "T2", Designation = "T2", TestType = E_ValueType.Enum };
            var available = new EnumerableValueDescription { Id = value.Id, Value1 = value.Value1, Value2 = value.Value2, Designation = "+" };
            t2.AvailableValues.Add(available);
            var md = new MethodicDescription { Name1 = name, MethodicGroup = Export.LoadMethodicGroup(group), MethodicCmptGroup = Export.LoadMethodicCmptGroup(cmptGroup) };
            // Both matrices share the same t1, t2, mix and channel objects; the loop after import
            // checks that each imported matrix still links to T1, channel A and T2.
            foreach (string matrixName in new[] { "matrix1", "matrix2" })
            {
                var source = new ResultIntepretationMatrixSourceDescription { Test = t1 };
                var clauseColumn = new ResultInterpretationMatrixClauseColumnDescription { MatrixSource = source, ReactionMix = mix, Channel = channel };
                var resultColumn = new ResultInterpretationMatrixResultColumnDescription { Test = t2 };
                var record = new ResultInterpretationMatrixRecordDescription();
                // The single record says that clause value "+" on channel A gives T2 the available
                // value "Обнаружено".
                record.RecordClauseValues.Add(new ResultInterpretationMatrixClauseValueDescription { MatrixClauseColumn = clauseColumn, ClauseValue = "+" });
                record.RecordResultValues.Add(new ResultInterpretationMatrixResultValueDescription { MatrixResultColumn = resultColumn, AvailableValue = available, TestValue1 = "Обнаружено" });
                var matrix = new ResultInterpretationMatrixDescription { Name = matrixName };
                matrix.SourceData.Add(source);
                matrix.ClauseColumns.Add(clauseColumn);
                matrix.ResultColumns.Add(resultColumn);
                matrix.Records.Add(record);
                md.Matrixes.Add(matrix);
            }
            // A filter function whose files are stored on the file server as the program stores them.
            var filterFunction = new FilterFunction { Name = name, DeviceModelName = "Rotor-Gene 6000", ExePath = name + ".dll", ClassPath = "F" };
            // Saved once so the parameter can take its Id, and again at the later Save after
            // SaveFiles, whose result the test reads back through Resource.
            filterFunction.Save();
            var parameter = new FilterFunctionParameter { IdFilterFunction = filterFunction.Id, Name = "p", Designation = "p" };
            parameter.Save();
            string dllPath = Path.Combine(Path.GetTempPath(), name + ".dll");
            File.WriteAllText(dllPath, "filter function");
            // The .cfg shares the dll's base name; the import asserts expect both file names
            // joined by a comma in Resource.Name.
            string cfgPath = Path.ChangeExtension(dllPath, ".cfg");
            File.WriteAllText(cfgPath, "settings");
            ResourceProvider.SaveFiles(filterFunction, new[] { dllPath, cfgPath });
            filterFunction.Save();
            md.IdFilterFunction = filterFunction.Id;
            md.FilterFunctionParameterValues.Add(new FilterFunctionParameterValueDescription { IdParameter = parameter.Id, ParameterValue = 1.5 });
            md.ReactionMixes.Add(mix);
            md.Tests.Add(t1);
            md.Tests.Add(t2);
            // The returned id picks the saved methodic out of the database for export.
            long id = Export.SaveMethodic(md, idTemplate, null, false);

            string file = Path.Combine(Path.GetTempPath(), name + ".mca");
            Assert.True(MethodicExport.ExportMethodic(Methodic.SingleOrDefault(o => o.Id == id), file));
            // After this rename no function keeps the original name, so the imported function can
            // get that name only from the exported file.
            filterFunction.Name = Marker();
            filterFunction.Save();
            long importedId = MethodicImport.ImportMethodic(file);

            // A different id shows the import made a new methodic instead of overwriting the
            // exported one.
            Assert.NotEqual(id, importedId);
            MethodicDescription imported = Export.LoadMethodic(importedId);
            Assert.Equal(name, imported.Name1);
            Assert.Equal(group.Id, imported.MethodicGroup.Id);
            Assert.Equal(new[] { "T1", "T2" }, imported.Tests.Select(o => o.Name1).OrderBy(o => o));
            // The imported tests carry new ids, so they are new rows rather than links to t1 and
            // t2.
            Assert.DoesNotContain(imported.Tests, o => o.Id == t1.Id || o.Id == t2.Id);
            Assert.Equal(new[] { "matrix1", "matrix2" }, imported.Matrixes.Select(o => o.Name).OrderBy(o => o));
            foreach (ResultInterpretationMatrixDescription importedMatrix in imported.Matrixes)
            {
                Assert.Equal("T1", importedMatrix.ClauseColumns.Single().MatrixSource.Test.Name1);
                Assert.Equal("A", importedMatrix.ClauseColumns.Single().Channel.Name);
                Assert.Equal("T2", importedMatrix.ResultColumns.Single().Test.Name1);
                Assert.Equal("+", importedMatrix.Records.Single().RecordClauseValues.Single().ClauseValue);
                Assert.Equal("Обнаружено", importedMatrix.Records.Single().RecordResultValues.Single().AvailableValue.Value1);
            }

            // The filter function, gone by its name from the database, comes back with its parameter value and files.
            FilterFunction importedFunction = FilterFunction.SingleOrDefault(o => o.Id == imported.IdFilterFunction.Value);
            Assert.Equal(name, importedFunction.Name);
            FilterFunctionParameter importedParameter = importedFunction.FilterFunctionParameters.ToList().Single();
            Assert.Equal(importedParameter.Id, imported.FilterFunctionParameterValues.Single().IdParameter);
            // A fresh folder is the target of GetFiles, so the dll text read below can only come
            // from the imported function's stored files.
            string folder = Path.Combine(Path.GetTempPath(), Marker());
            ResourceProvider.GetFiles(folder, importedFunction);
            Assert.Equal("filter function", File.ReadAllText(Path.Combine(folder, name + ".dll")));
            Assert.Equal(name + ".dll," + name + ".cfg", importedFunction.Resource.Name);

            // GetFile writes the template bytes into the stream; decoding them as UTF-8 must give
            // the text written at the start.
            var printTemplate = new MemoryStream();
            ResourceProvider.GetFile(printTemplate, Methodic.SingleOrDefault(o => o.Id == importedId));
            Assert.Equal("print template", Encoding.UTF8.GetString(printTemplate.ToArray()));
        }
    }
}
