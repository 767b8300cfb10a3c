/*
 * Integration tests for methodic jobs against the live services. Build creates a full methodic
 * description on fresh reference rows. The tests save, load, edit and copy it through the
 * export-import store, comparing the serialized XML and the resolved links. They remove parts or
 * the whole methodic and count the dependent rows left in each table with direct SQL. They also
 * check that the list providers filter, sort and page methodics by status. The assembly attribute
 * turns off parallel runs for every test class in the assembly, not only this one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Media;
using System.Xml.Serialization;
using ControlLibrary.DataGridExtensions.DataGridFilters.CollectionFilters;
using ControlLibrary.DataGridExtensions.DataGridFilters.Filters;
using ControlLibrary.DataGridExtensions.DataGridFilters.Filters.TextFilter;
using DataAccess.Entities;
using DataAccess.Enums;
using DataAccess.Managers;
using DataAccess.Providers;
using DeviceDriverLib;
using MethodicDescriptionLib;
using MySqlConnector;
using Utilities.DataVirtualization;
using Xunit;
using Store = DataAccess.MethodicExportImport.MethodicExportImport;

// The program builds its entities on one thread: the generated table registration
// (MethodicConstructorDB.Init) is not made for several at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataAccess.Tests
{
    /// <summary>The methodic jobs of the data layer against the services of scripts/services.sh.</summary>
    public class MethodicTests
    {
        static string Marker()
        {
            // Gives "m" plus 12 hex digits from a GUID. It serves as the name, code or prefix that
            // later queries and cleanups filter on.
            return "m" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>A description with two items in every collection, on fresh reference rows.</summary>
        static MethodicDescription Build(string tag)
        {
            // Two EnumerableValue rows, tag+"+" and tag+"-", are saved first so the descriptions
            // carry real ids.
            var values = new[] { "+", "-" }.Select(v =>
            {
                var ev = new EnumerableValue { Value1 = tag + v, Designation = v };
                ev.Save();
                return new EnumerableValueDescription { Id = ev.Id, Value1 = ev.Value1, Designation = v };
            }).ToArray();
            // The template and compatibility group are real rows. The group is then loaded through
            // the store so that it carries the DeviceInfo whose measured values the matrices
            // reference.
            var template = new AnalisysTemplate { Name = tag, DeviceModelName = "Rotor-Gene 6000" };
            template.Save();
            var group = new MethodicCmptGroup { Name1 = tag, IdAnalisysTemplate = template.Id };
            group.Save();

            var md = new MethodicDescription { Name1 = tag, ShortName1 = tag, Code = tag, MethodicCmptGroup = Store.LoadMethodicCmptGroup(group.Id) };
            var function = new ResultCalculationFunctionDescription();
            md.ResultCalculationFunction = function;
            // Each pass adds item i to every collection, so each collection ends with exactly two
            // entries named with suffixes 0 and 1.
            for (int i = 0; i < 2; i++)
            {
                var bio = new Biomaterial { Name1 = tag + i, Designation = "b" + i };
                bio.Save();
                md.BiomaterialIds.Add(bio.Id);
                md.Biomaterials.Add(Store.LoadBionaterial(bio));
                md.ConfigurableParameters.Add(new ConfigurableParameterDescription { Name1 = "cp" + i, Designation = "cp" + i, Value = "1" + i });
                md.Reagents.Add(new ReagentDescription { Name1 = "r" + i, Designation = "r" + i });
                var mix = new ReactionMixDescription { Name1 = "mix" + i, Designation = "mix" + i };
                mix.Channels.Add(new ChannelDescription { Name = "Green", CalibrationPriority = 1 });
                // Channels[1] of each mix is this Yellow channel, which the clause columns below
                // link to.
                mix.Channels.Add(new ChannelDescription { Name = "Yellow", IsVKO = true });
                md.ReactionMixes.Add(mix);
                // Both tests offer the same two values.
                var test = new TestDescription { Name1 = "t" + i, Designation = "t" + i, TestType = E_ValueType.Enum };
                test.AvailableValues.Add(values[0]);
                test.AvailableValues.Add(values[1]);
                md.Tests.Add(test);
                md.ChannelsSettings.Add(new ChannelSettingsDescription { ChannelName = "Green" + i, CalculationSettings = "<s" + i + "/>" });
                // This gives parameter ids 1 and 2 with values 0.5 and 1.5. IdParameter is
                // deliberately kept in the XML comparison.
                md.FilterFunctionParameterValues.Add(new FilterFunctionParameterValueDescription { IdParameter = i + 1, ParameterValue = i + 0.5 });
                var graph = new GraphDescription { Name1 = "g" + i, Designation = "g" + i };
                graph.Components.Add(new GraphComponentDescription { Name1 = "line" + i, Designation = "l" + i, Type = E_GraphComponentType.Line });
                // A semi-transparent color, with alpha 128 and green 100 or 101, checks that
                // colors survive the round trip.
                graph.Components.Add(new GraphComponentDescription { Name1 = "dots" + i, Designation = "d" + i, Type = E_GraphComponentType.Points, StrokeColor = Color.FromArgb(128, 0, (byte)(100 + i), 255) });
                md.Graphs.Add(graph);
                function.CalculatedResults.Add(new ResultCalculationFunctionResultDescription { Name1 = "p" + i, Designation = "p" + i, IsForEachPoint = i == 0 });
            }
            // This is the same object as md.Tests[1], so after a load the function's calculated
            // test must still resolve to that test.
            function.CalculatedTests.Add(md.Tests[1]);

            // Both matrices read Tests[0] as their first source. The second source is a device
            // measured value in matrix 0 and a calculated result in matrix 1, so three kinds of
            // source are stored.
            for (int m = 0; m < 2; m++)
            {
                var matrix = new ResultInterpretationMatrixDescription { Name = "matrix" + m };
                matrix.SourceData.Add(new ResultIntepretationMatrixSourceDescription { Test = md.Tests[0] });
                if (m == 0)
                    matrix.SourceData.Add(new ResultIntepretationMatrixSourceDescription { DeviceValue = md.MethodicCmptGroup.DeviceInfo.MeasuredValuesForPoint[0] });
                else
                    matrix.SourceData.Add(new ResultIntepretationMatrixSourceDescription { ResultFunctionParameter = function.CalculatedResults[0] });
                for (int i = 0; i < 2; i++)
                {
                    // Clause column i links source i, mix i with its Yellow channel, a numeric
                    // positive threshold of 30+i, and configurable parameter i as its negative
                    // threshold.
                    matrix.ClauseColumns.Add(new ResultInterpretationMatrixClauseColumnDescription
                    {
                        MatrixSource = matrix.SourceData[i], ReactionMix = md.ReactionMixes[i], Channel = md.ReactionMixes[i].Channels[1], ChannelName = "Yellow",
                        PositiveThreasholdValue = new ThreasholdValueDescription { ThreasholdValue = 30 + i },
                        NegativeThreasholdValue = new ThreasholdValueDescription { ConfigurableParameter = md.ConfigurableParameters[i] }
                    });
                    matrix.ResultColumns.Add(new ResultInterpretationMatrixResultColumnDescription { Test = md.Tests[i], Reagent = md.Reagents[i] });
                    matrix.BiomaterialTests.Add(new MatrixBiomaterialTestDescription { Test = md.Tests[i], Biomaterial = md.Biomaterials[i] });
                }
                // Record r uses values[r] for both clause values, while its result values use
                // values[0] and values[1] by column. Record 1 is marked as an error.
                for (int r = 0; r < 2; r++)
                {
                    var record = new ResultInterpretationMatrixRecordDescription();
                    for (int i = 0; i < 2; i++)
                    {
                        record.RecordClauseValues.Add(new ResultInterpretationMatrixClauseValueDescription { MatrixClauseColumn = matrix.ClauseColumns[i], ClauseValue = "c" + r + i, AvailableValue = values[r] });
                        record.RecordResultValues.Add(new ResultInterpretationMatrixResultValueDescription { MatrixResultColumn = matrix.ResultColumns[i], AvailableValue = values[i], TestValue1 = "v" + r + i, IsError = r == 1, ErrorComment1 = "e" + r });
                    }
                    matrix.Records.Add(record);
                }
                md.Matrixes.Add(matrix);
            }
            return md;
        }

        /// <summary>The description's XML without the ids it keeps beside its links (set when linked, before a save).</summary>
        static string Xml(MethodicDescription md)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(MethodicDescription)).Serialize(writer, md);
            // Removes elements named Id plus more word characters whose content is digits or
            // empty, such as <IdTest>7</IdTest>. The lookahead keeps <IdParameter>. Plain <Id>
            // elements do not match, because \w+ needs a character after "Id", so row ids must
            // match on both sides.
            return Regex.Replace(writer.ToString(), @"<Id(?!Parameter>)\w+>\d*</Id\w+>", "");
        }

        /// <summary>What every link of the description points at.</summary>
        static IEnumerable<string> Links(MethodicDescription md)
        {
            // Each link becomes the names of its targets, and record values become their column's
            // index plus the chosen value. Equal lists mean that every link resolves to an
            // equivalent object in the same order.
            return md.Matrixes.SelectMany(m =>
                m.ClauseColumns.Select(c => c.MatrixSource.Name + c.ReactionMix.Name1 + c.Channel.Name + c.NegativeThreasholdValue.ConfigurableParameter.Name1)
                .Concat(m.ResultColumns.Select(c => c.Test.Name1 + c.Reagent.Name1))
                .Concat(m.BiomaterialTests.Select(b => b.Test.Name1 + b.Biomaterial.Name1))
                .Concat(m.Records.SelectMany(r => r.RecordClauseValues.Select(v => m.ClauseColumns.IndexOf(v.MatrixClauseColumn) + v.AvailableValue.Value1)
                    .Concat(r.RecordResultValues.Select(v => m.ResultColumns.IndexOf(v.MatrixResultColumn) + v.AvailableValue.Value1)))))
                .Concat(md.ResultCalculationFunction.CalculatedTests.Select(t => t.Name1)).ToList();
        }

        [Fact]
        public void MethodicIsSavedLoadedAndEditedWithoutLosingLinks()
        {
            string tag = Marker();
            MethodicDescription md = Build(tag);
            // The print template is a real temp file. SaveFilesFromResource uploads it from the
            // path held in Name.
            string templatePath = Path.Combine(Path.GetTempPath(), tag + ".dot");
            File.WriteAllText(templatePath, "шаблон");
            var template = new Resource { Name = templatePath };
            ResourceProvider.SaveFilesFromResource(template);
            var code = new Resource { Name = tag + ".dll" };
            // The code resource is only a row, and the description refers to it by name.
            code.Save();
            md.PrintTemplateFileName = template.Name;
            md.ResultCalculationFunction.FileName = code.Name;

            // The last argument, false, saves in place; the return value is the methodic's id.
            long id = Store.SaveMethodic(md, template.Id, code.Id, false);
            MethodicDescription loaded = Store.LoadMethodic(id);
            Assert.Equal(Xml(md), Xml(loaded));
            Assert.Equal(Links(md), Links(loaded));

            // An edit that uploads no file, moves a source from a test to a device value, drops a channel and a graph component.
            loaded.Name2 = "изменена";
            loaded.ResultCalculationFunction.FileName = code.Name;
            // Setting DeviceValue and clearing Test moves the first source of matrix 0 from a test
            // to another measured value.
            loaded.Matrixes[0].SourceData[0].DeviceValue = loaded.MethodicCmptGroup.DeviceInfo.MeasuredValuesForPoint[1];
            loaded.Matrixes[0].SourceData[0].Test = null;
            loaded.ReactionMixes[0].Channels.RemoveAt(0);
            loaded.Graphs[0].Components.RemoveAt(0);
            // Passing null for both resource ids saves the edit without a new print template or
            // code file.
            Store.SaveMethodic(loaded, null, null, false);

            MethodicDescription edited = Store.LoadMethodic(id);
            Assert.Equal(Xml(loaded), Xml(edited));
            Assert.Equal(Links(loaded), Links(edited));

            // Save as a copy: every row again, under the copy's id, with its own copy of the print template as the editor makes it.
            long copy = Store.SaveMethodic(edited, ResourceProvider.CopyResource(template).Id, null, true);
            Assert.NotEqual(id, copy);
            Assert.Equal(Links(edited), Links(Store.LoadMethodic(copy)));

            // Replacing the original's print template leaves the copy's as it was.
            File.WriteAllText(templatePath, "другой шаблон");
            // As at the first upload, Name must hold the local path that is read.
            template.Name = templatePath;
            ResourceProvider.SaveFilesFromResource(template);
            var copied = new MemoryStream();
            ResourceProvider.GetFile(copied, Methodic.SingleOrDefault(o => o.Id == copy));
            // The copy still returns the first content, so replacing the original's file did not
            // touch the copy's resource.
            Assert.Equal("шаблон", Encoding.UTF8.GetString(copied.ToArray()));

            MethodicManager.Remove(Methodic.SingleOrDefault(o => o.Id == id));
            MethodicManager.Remove(Methodic.SingleOrDefault(o => o.Id == copy));
        }

        /// <summary>Rows of every table that hang off the saved description.</summary>
        static Dictionary<string, long> Rows(MethodicDescription md)
        {
            // Maps "Table.Column" to the ids that column should hold for this description. For
            // example, "Channel.IdReactionMix" maps to the ids of both mixes.
            var matrices = md.Matrixes;
            var checks = new[] { "ConfigurableParameter", "Reagent", "ReactionMix", "Test", "ChannelSettings", "Graph", "ResultInterpretationMatrix",
                "ResultCalculationFunction", "MethodicBiomaterial", "FilterFunctionParameterValue" }.ToDictionary(t => t + ".IdMethodic", t => new[] { md.Id }.AsEnumerable());
            checks["Methodic.Id"] = new[] { md.Id };
            checks["Channel.IdReactionMix"] = md.ReactionMixes.Select(o => o.Id);
            checks["TestAvailableValue.IdTest"] = md.Tests.Select(o => o.Id);
            checks["GraphComponent.IdGraph"] = md.Graphs.Select(o => o.Id);
            // When there is no calculation function, a new description's default Id stands in for
            // it.
            checks["ResultFunctionParameter.IdResultCalculationFunction"] = new[] { (md.ResultCalculationFunction ?? new ResultCalculationFunctionDescription()).Id };
            foreach (string table in new[] { "MatrixRecord", "MatrixSource", "MatrixResultColumn", "MatrixBiomaterial" })
                checks[table + ".IdMatrix"] = matrices.Select(o => o.Id);
            // Clause values and result values both hang off matrix records, so they share one id
            // list.
            checks["MatrixClauseValue.IdMatrixRecord"] = checks["MatrixResultValue.IdMatrixRecord"] = matrices.SelectMany(o => o.Records).Select(o => o.Id);
            checks["MatrixClauseColumn.IdMatrixSource"] = matrices.SelectMany(o => o.SourceData).Select(o => o.Id);
            // Threshold rows are found by their own ids, two per clause column.
            checks["MatrixClauseColumnThreasholdValue.Id"] = matrices.SelectMany(o => o.ClauseColumns)
                .SelectMany(o => new[] { o.PositiveThreasholdValue.Id, o.NegativeThreasholdValue.Id });
            var rows = new Dictionary<string, long>();
            using (var connection = new MySqlConnection(new MethodicConstructorDB().Provider.ConnectionString))
            {
                connection.Open();
                foreach (var check in checks)
                {
                    string[] name = check.Key.Split('.');
                    // DefaultIfEmpty(-1) turns an empty list into IN (-1), because IN () is not
                    // valid SQL. Table and column names come only from the fixed keys above.
                    var sql = string.Format("SELECT COUNT(*) FROM `{0}` WHERE `{1}` IN ({2})", name[0], name[1], string.Join(",", check.Value.DefaultIfEmpty(-1)));
                    rows[check.Key] = Convert.ToInt64(new MySqlCommand(sql, connection).ExecuteScalar());
                }
            }
            return rows;
        }

        [Fact]
        public void RemovedMethodicLeavesNoDependentRows()
        {
            MethodicDescription md = Build(Marker());
            Store.SaveMethodic(md, null, null, false);
            // Right after the save, every dependent table holds at least one row.
            Assert.DoesNotContain(Rows(md), kv => kv.Value == 0);

            // Removed in the editor, deleted on save by the managers of matrices, tests, reaction mixes and graphs.
            var removed = new MethodicDescription { Id = -1 };
            foreach (var matrix in md.Matrixes) removed.Matrixes.Add(matrix);
            removed.Tests.Add(md.Tests[0]);
            removed.ReactionMixes.Add(md.ReactionMixes[0]);
            removed.Graphs.Add(md.Graphs[0]);
            md.Matrixes.Clear();
            md.Tests.RemoveAt(0);
            md.ReactionMixes.RemoveAt(0);
            md.Graphs.RemoveAt(0);
            Store.SaveMethodic(md, null, null, false);
            // Rows(removed) counts only the dropped parts, and none of them may remain after the
            // save.
            Assert.Equal(new string[0], Rows(removed).Where(kv => kv.Value > 0).Select(kv => kv.Key));
            var kept = Rows(md);
            // The remaining test keeps its 2 available values, one graph stays with its 2
            // components, and the remaining mix keeps its 2 channels.
            Assert.Equal(new long[] { 2, 1, 2, 2 }, new[] { kept["TestAvailableValue.IdTest"], kept["Graph.IdMethodic"], kept["GraphComponent.IdGraph"], kept["Channel.IdReactionMix"] });

            MethodicManager.Remove(Methodic.SingleOrDefault(o => o.Id == md.Id));

            // After MethodicManager.Remove, no table keeps a row tied to the description.
            Assert.Equal(new string[0], Rows(md).Where(kv => kv.Value > 0).Select(kv => kv.Key));
        }

        /// <summary>Methodics named tag0..tag{n-1}, with the given statuses, for the list providers.</summary>
        static void SaveMethodics(string tag, params E_MethodicStatus[] statuses)
        {
            // Methodic i is named tag+i and gets statuses[i]. Code is set to the tag so
            // Methodic.Delete can remove them all.
            for (int i = 0; i < statuses.Length; i++)
                new Methodic { Name1 = tag + i, Code = tag, Status = (int)statuses[i], LastStatusChangeDate = DateTime.Now }.Save();
        }

        /// <summary>
        /// Filters on Name1 starting with the tag and sorts the given field in descending order. It
        /// returns the same provider so calls can chain.
        /// </summary>
        static T Filtered<T>(T provider, string tag, string sortField) where T : IFilteredItemsProvider, IBasicSortableItemsProvider
        {
            provider.FilterData = new BasicFilterValue[] { new TextFilterValue { PropertyName = "Name1", Text = tag, Mode = TextFilterMode.StartsWith } };
            provider.UntypedSortField = sortField;
            provider.SortDirection = ListSortDirection.Descending;
            return provider;
        }

        [Fact]
        public void ListProvidersPageCountSortAndFilterTheirRecords()
        {
            string tag = Marker();
            // One methodic per status the programs store, named by its value.
            SaveMethodics(tag, (E_MethodicStatus[])Enum.GetValues(typeof(E_MethodicStatus)));

            // More matching rows than a page: each page holds its own rows. The developer's statuses
            // are Draft, Complete, AtPublication and Repair.
            var forDev = new VirtualizingCollection<Methodic>(Filtered(new MethodicForDevItemsProvider(), tag, "Name1"), 2);
            // Four developer methodics over a page size of 2 fill two pages. The single-digit
            // suffixes sort as 5, 2, 1, 0.
            Assert.Equal(new[] { "5", "2", "1", "0" }, Enumerable.Range(0, forDev.Count).Select(i => forDev[i].Name1.Substring(tag.Length)));

            // The publisher's: Analysing, Publicate, Repair, Publicated and Archive.
            var forPublication = Filtered(new MethodicsForPublicationItemsProvider(), tag, "Name1");
            // Asking for ten rows returns only the five that match.
            Assert.Equal(new[] { "7", "6", "5", "4", "3" }, forPublication.FetchRange(0, 10).Select(o => o.Name1.Substring(tag.Length)));
            Assert.Equal(2, Filtered(new MethodicsForSerieRegistration(), tag, "Name1").FetchCount());

            // The user's Login is the marker, so the Contains filter matches this user alone.
            var user = new User { Login = tag, Password = "p", Rights = 1, UserSystem = (int)E_UserSystem.MethodicPublicator };
            user.Save();
            var byLogin = new BasicFilterValue[] { new TextFilterValue { PropertyName = "Login", Text = tag, Mode = TextFilterMode.Contains } };
            Assert.Equal(new[] { user.Id }, new UsersProvider(E_UserSystem.MethodicPublicator) { FilterData = byLogin }.FetchRange(0, 10).Select(o => o.Id));
            // A provider for another user system sees none of it.
            Assert.Equal(0, new UsersProvider(E_UserSystem.MethodicConstructor) { FilterData = byLogin }.FetchCount());
            user.Delete();
            Methodic.Delete(o => o.Code == tag);
        }

        [Fact]
        public void UnknownSortFieldIsIgnored()
        {
            string tag = Marker();
            // Only Draft and AtPublication fall in the developer's list, so two rows are expected.
            SaveMethodics(tag, E_MethodicStatus.Draft, E_MethodicStatus.AtPublication, E_MethodicStatus.Publicated);

            var provider = Filtered(new MethodicForDevItemsProvider(), tag, "NoSuchColumn");

            // An unknown sort field must not stop the count or the page fetch; both return the two
            // rows.
            Assert.Equal(2, provider.FetchCount());
            Assert.Equal(2, provider.FetchRange(0, 10).Count);
            Methodic.Delete(o => o.Code == tag);
        }
    }
}
