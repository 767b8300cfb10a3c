/*
 * Reads a methodic archive back into the database as a new methodic. The description XML is
 * deserialized, and its id-only links are turned into object references. Each referenced record
 * (biomaterials, available values, groups, analysis template, filter function) is then matched to
 * an existing row by name or value, or created, and the local ids are written back into the
 * description. Files are extracted to a temporary folder made for each call and stored as
 * resources before SaveMethodic writes the methodic. The dialog overload wraps the path overload
 * in a progress bar and passes any failure to UnknownException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using DataAccess.Entities;
using DataAccess.Providers;
using ICSharpCode.SharpZipLib.Zip;
using ControlLibrary.Popups;
using DataAccess.MethodicExportImport;
using MethodicDescriptionLib;
using System.Xml.Serialization;
using CommonLib;
using DataAccess.Enums;

namespace MethodicCreationLib.MethodicExchange
{
    /// <summary>
    /// Reads back a methodic file (.mca) written by MethodicExport and saves it as a new methodic.
    /// </summary>
    public class MethodicImport
    {
        public static void ImportMethodic()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog()
            {
                DefaultExt = ".mca",
                Filter = "Файлы методик|*.mca"
            };

            Nullable<bool> result = dlg.ShowDialog();
            if (result == true)
            {
                try
                {
                    ProgressBarDialog.Show();
                    // The id of the new methodic returned here is not used.
                    ImportMethodic(dlg.FileName);
                    ProgressBarDialog.Hide();
                }
                catch (Exception e)
                {
                    ProgressBarDialog.Hide();
                    new UnknownException(e);
                }
            }
        }

        /// <summary>
        /// Сохраняет методику из файла в базу данных как новую.
        /// Группы, шаблон анализа, функция фильтрации, биоматериалы и допустимые значения тестов
        /// ищутся в базе по имени и создаются, если их нет.
        /// </summary>
        /// <returns>id новой методики</returns>
        public static long ImportMethodic(string filePath)
        {
            // A random folder name keeps the extracted files of one import apart from those of any
            // other. The finally block removes the folder with all its contents whether or not the
            // import succeeds.
            string tempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempFolder);
            try
            {
                using (ZipFile archive = new ZipFile(filePath))
                {
                    // The description is the first entry that the export writes.
                    MethodicDescription md;
                    using (Stream stream = archive.GetInputStream(archive[0]))
                    {
                        md = (MethodicDescription)new XmlSerializer(typeof(MethodicDescription)).Deserialize(stream);
                    }

                    // Links are restored while the ids are still those of the exported methodic.
                    LinkDescriptions(md);

                    // Order matters here. LinkDescriptions has already tied references by exported
                    // id, so the steps below can overwrite ids (for example evd.Id) and every
                    // linked reference sees the new value. The filter function step also needs the
                    // exported IdFilterFunction as a nested entry name before it replaces it.
                    ImportBiomaterials(archive, md);
                    ImportAvailableValues(md);
                    ImportGroups(archive, tempFolder, md);
                    ImportFilterFunction(archive, tempFolder, md);

                    // Both files are optional: SaveResource returns null when the name is empty or
                    // the archive lacks the entry.
                    long? idPrintTemplateRes = SaveResource(archive, tempFolder, md.PrintTemplateFileName);
                    long? idResultCalculationFunctionRes = (md.ResultCalculationFunction != null)
                        ? SaveResource(archive, tempFolder, md.ResultCalculationFunction.FileName)
                        : null;

                    // An exception from this call or any step above propagates to the caller after
                    // the temporary folder is deleted.
                    return MethodicExportImport.SaveMethodic(md, idPrintTemplateRes, idResultCalculationFunctionRes, true);
                }
            }
            finally
            {
                Directory.Delete(tempFolder, true);
            }
        }

        /// <summary>
        /// Returns the first item whose id equals id, or null when the list or the id is null or
        /// nothing matches, so with duplicate ids the earliest wins. Example: id 5 over items with
        /// ids 3, 5, 5 returns the second item.
        /// </summary>
        private static T ById<T>(IEnumerable<T> items, long? id, Func<T, long> getId) where T : class
        {
            if (items == null || id == null) return null;
            return items.FirstOrDefault(o => getId(o) == id.Value);
        }

        /// <summary>
        /// Restores the object links that the XML holds only as ids.
        /// </summary>
        private static void LinkDescriptions(MethodicDescription md)
        {
            // Channels from all reaction mixes and values from all tests are pooled, so a clause
            // column or matrix value finds its target by id alone, whichever mix or test holds it.
            List<ChannelDescription> channels = md.ReactionMixes.SelectMany(o => o.Channels).ToList();
            List<EnumerableValueDescription> values = md.Tests.SelectMany(o => o.AvailableValues).ToList();
            // Stays null when there is no result calculation function, and ById then leaves every
            // result-parameter link null.
            IEnumerable<ResultCalculationFunctionResultDescription> results = null;

            if (md.ResultCalculationFunction != null)
            {
                results = md.ResultCalculationFunction.CalculatedResults;
                var calculatedTests = md.ResultCalculationFunction.CalculatedTests;
                for (int i = 0; i < calculatedTests.Count; i++)
                {
                    // Each calculated test is swapped for the instance in md.Tests with the same
                    // id, so both lists share one object. When none matches, the deserialized copy
                    // is kept.
                    calculatedTests[i] = ById(md.Tests, calculatedTests[i].Id, o => o.Id) ?? calculatedTests[i];
                }
            }

            foreach (ResultInterpretationMatrixDescription matrix in md.Matrixes)
            {
                foreach (ResultIntepretationMatrixSourceDescription source in matrix.SourceData)
                {
                    source.Test = ById(md.Tests, source.IdTest, o => o.Id);
                    source.ResultFunctionParameter = ById(results, source.IdResultFunctionParameter, o => o.Id);
                }

                foreach (ResultInterpretationMatrixClauseColumnDescription column in matrix.ClauseColumns)
                {
                    // The source is searched only within this matrix's own source data, not across
                    // matrices.
                    column.MatrixSource = ById(matrix.SourceData, column.IdMatrixSource, o => o.Id);
                    column.ReactionMix = ById(md.ReactionMixes, column.IdReactionMix, o => o.Id);
                    column.Channel = ById(channels, column.IdChannel, o => o.Id);
                    // Both thresholds get the same links, and a missing threshold is skipped.
                    foreach (ThreasholdValueDescription threashold in new[] { column.NegativeThreasholdValue, column.PositiveThreasholdValue })
                    {
                        if (threashold == null) continue;
                        threashold.ConfigurableParameter = ById(md.ConfigurableParameters, threashold.IdConfigurableParameter, o => o.Id);
                        threashold.ResultFunctionParameter = ById(results, threashold.IdResultFunctionParameter, o => o.Id);
                    }
                }

                foreach (ResultInterpretationMatrixResultColumnDescription column in matrix.ResultColumns)
                {
                    column.Test = ById(md.Tests, column.IdTest, o => o.Id);
                    column.Reagent = ById(md.Reagents, column.IdReagent, o => o.Id);
                }

                foreach (ResultInterpretationMatrixRecordDescription record in matrix.Records)
                {
                    foreach (ResultInterpretationMatrixClauseValueDescription clauseValue in record.RecordClauseValues)
                    {
                        // Clause and result columns are searched only in the current matrix.
                        clauseValue.MatrixClauseColumn = ById(matrix.ClauseColumns, clauseValue.IdMatrixClauseColumn, o => o.Id);
                        clauseValue.AvailableValue = ById(values, clauseValue.IdAvailableValue, o => o.Id);
                    }

                    foreach (ResultInterpretationMatrixResultValueDescription resultValue in record.RecordResultValues)
                    {
                        resultValue.MatrixResultColumn = ById(matrix.ResultColumns, resultValue.IdMatrixResultColumn, o => o.Id);
                        resultValue.AvailableValue = ById(values, resultValue.IdAvailableValue, o => o.Id);
                    }
                }

                foreach (MatrixBiomaterialTestDescription biomaterialTest in matrix.BiomaterialTests)
                {
                    biomaterialTest.Test = ById(md.Tests, biomaterialTest.IdTest, o => o.Id);
                    // The link row is looked up by its id before it is written, so the exported id
                    // must not point at a row of this database.
                    biomaterialTest.Id = 0;
                }
            }
        }

        /// <summary>
        /// Points the methodic and its matrices at this database's biomaterials, found by designation
        /// or created from Biomaterials.xml.
        /// </summary>
        private static void ImportBiomaterials(ZipFile archive, MethodicDescription md)
        {
            // When the archive has no biomaterial list, every biomaterial id stays as exported.
            ZipEntry entry = archive.GetEntry("Biomaterials.xml");
            if (entry == null) return;

            List<BiomaterialDescription> biomaterials;
            using (Stream stream = archive.GetInputStream(entry))
            {
                biomaterials = (List<BiomaterialDescription>)new XmlSerializer(typeof(List<BiomaterialDescription>)).Deserialize(stream);
            }

            Dictionary<long, long> ids = new Dictionary<long, long>();
            // Maps an exported biomaterial id to a local one and caches the result, so each
            // biomaterial is looked up or created once. An id absent from the list comes back
            // unchanged and is not cached. Example: exported id 7 with designation D, where the
            // database holds D as id 12, maps to 12, and a second 7 is answered from the cache.
            Func<long, long> localId = id =>
            {
                if (!ids.ContainsKey(id))
                {
                    BiomaterialDescription bd = ById(biomaterials, id, o => o.Id);
                    if (bd == null) return id;

                    // Matched on designation only; the names are used only when a new row has to
                    // be made.
                    Biomaterial biomaterial = Biomaterial.Find(o => o.Designation == bd.Designation).FirstOrDefault();
                    if (biomaterial == null)
                    {
                        biomaterial = new Biomaterial()
                        {
                            Name1 = bd.Name1,
                            Name2 = bd.Name2,
                            Designation = bd.Designation,
                            SystemType = (int)bd.SystemType
                        };
                        biomaterial.Save();
                    }
                    ids[id] = biomaterial.Id;
                }
                return ids[id];
            };

            // ToList runs the mapping before Clear, because Select over md.BiomaterialIds is lazy
            // and would otherwise read the cleared list. The ids then go back into the same
            // collection object.
            List<long> biomaterialIds = md.BiomaterialIds.Select(localId).ToList();
            md.BiomaterialIds.Clear();
            foreach (long id in biomaterialIds)
                md.BiomaterialIds.Add(id);

            foreach (ResultInterpretationMatrixDescription matrix in md.Matrixes)
                foreach (MatrixBiomaterialTestDescription biomaterialTest in matrix.BiomaterialTests)
                    if (biomaterialTest.IdBiomaterial.HasValue)
                        biomaterialTest.IdBiomaterial = localId(biomaterialTest.IdBiomaterial.Value);
        }

        /// <summary>
        /// Points the tests' available values at this database's values, found by text or created.
        /// </summary>
        private static void ImportAvailableValues(MethodicDescription md)
        {
            foreach (TestDescription test in md.Tests)
            {
                foreach (EnumerableValueDescription evd in test.AvailableValues)
                {
                    // Matched on the Value1 and Value2 pair, with Designation used only for a new
                    // row. The local id is written into the description object, which is the same
                    // object LinkDescriptions attached to clause and result values.
                    EnumerableValue value = EnumerableValue.Find(o => o.Value1 == evd.Value1 && o.Value2 == evd.Value2).FirstOrDefault();
                    if (value == null)
                    {
                        value = new EnumerableValue() { Value1 = evd.Value1, Value2 = evd.Value2, Designation = evd.Designation };
                        value.Save();
                    }
                    evd.Id = value.Id;
                }
            }
        }

        /// <summary>
        /// Finds the methodic group and compatibility group by name (the compatibility group's
        /// analysis template by name and device) and creates the missing ones.
        /// </summary>
        private static void ImportGroups(ZipFile archive, string tempFolder, MethodicDescription md)
        {
            if (md.MethodicGroup != null)
            {
                MethodicGroupDescription mgd = md.MethodicGroup;
                // Matched on Name1 only, so an existing group keeps its own Name2 and Description.
                MethodicGroup methodicGroup = MethodicGroup.Find(o => o.Name1 == mgd.Name1).FirstOrDefault();
                if (methodicGroup == null)
                {
                    methodicGroup = new MethodicGroup() { Name1 = mgd.Name1, Name2 = mgd.Name2, Description = mgd.Description };
                    methodicGroup.Save();
                }
                mgd.Id = methodicGroup.Id;
            }

            if (md.MethodicCmptGroup != null)
            {
                MethodicCompatibilityDescription mcd = md.MethodicCmptGroup;
                // An existing compatibility group is used as it stands. The archive's analysis
                // template is considered only when the group has to be created.
                MethodicCmptGroup methodicCmptGroup = MethodicCmptGroup.Find(o => o.Name1 == mcd.Name1).FirstOrDefault();
                if (methodicCmptGroup == null)
                {
                    methodicCmptGroup = new MethodicCmptGroup() { Name1 = mcd.Name1, Name2 = mcd.Name2, Description = mcd.Description };

                    AnalisysTemplateDescription atd = mcd.AnalisysTemplate;
                    // A template without a name is not linked, and the new group is saved with no
                    // template id.
                    if (atd != null && !String.IsNullOrEmpty(atd.Name))
                    {
                        AnalisysTemplate template = AnalisysTemplate.Find(o => o.Name == atd.Name && o.DeviceModelName == atd.DeviceModelName).FirstOrDefault();
                        if (template == null)
                        {
                            template = new AnalisysTemplate() { Name = atd.Name, DeviceModelName = atd.DeviceModelName };
                            // The file is extracted only for a newly created template. If the
                            // entry is missing, the template is saved without a file.
                            string templatePath = ExtractEntry(archive, tempFolder, atd.FileName);
                            if (templatePath != null) ResourceProvider.SaveFile(template, templatePath);
                            template.Save();
                        }
                        methodicCmptGroup.IdAnalisysTemplate = template.Id;
                    }

                    methodicCmptGroup.Save();
                }
                mcd.Id = methodicCmptGroup.Id;
            }
        }

        /// <summary>
        /// Finds the filter function by name and device or creates it (with its parameters and
        /// file) from FilterFunctions.mca, and points the parameter values at its parameters.
        /// </summary>
        private static void ImportFilterFunction(ZipFile archive, string tempFolder, MethodicDescription md)
        {
            ZipEntry entry = archive.GetEntry("FilterFunctions.mca");
            // Nothing happens when the methodic has no filter function or the archive holds no
            // FilterFunctions.mca; IdFilterFunction then keeps its exported value.
            if (md.IdFilterFunction == null || entry == null) return;

            // The nested archive is copied into memory because ZipFile needs a seekable stream,
            // which an entry's input stream is not.
            MemoryStream ffArchiveStream = new MemoryStream();
            using (Stream stream = archive.GetInputStream(entry))
            {
                stream.CopyTo(ffArchiveStream);
            }

            using (ZipFile ffArchive = new ZipFile(ffArchiveStream))
            {
                // The exported filter function id names both nested entries, for example 15.xml
                // and 15.
                string idName = md.IdFilterFunction.Value.ToString();
                FilterFunctionDescription ffd;
                using (Stream stream = ffArchive.GetInputStream(ffArchive.GetEntry(idName + ".xml")))
                {
                    ffd = (FilterFunctionDescription)new XmlSerializer(typeof(FilterFunctionDescription)).Deserialize(stream);
                }

                // An existing function with the same name and device is reused with its own file
                // and parameters, and the archive's copies are ignored.
                FilterFunction filterFunction = FilterFunction.Find(o => o.Name == ffd.Name && o.DeviceModelName == ffd.DeviceModelName).FirstOrDefault();
                if (filterFunction == null)
                {
                    filterFunction = new FilterFunction()
                    {
                        Name = ffd.Name,
                        Description = ffd.Description,
                        DeviceModelName = ffd.DeviceModelName,
                        ClassPath = ffd.ClassPath,
                        ExePath = ffd.ExePath
                    };

                    // The entry holds the function's files as the file server stores them (one pack), so it goes back as it is.
                    string filePath = Path.Combine(tempFolder, String.IsNullOrEmpty(ffd.ExePath) ? idName : ffd.ExePath);
                    // The raw entry is copied into the temporary folder under ExePath or, when
                    // that is empty, under the id, such as 15.
                    using (Stream src = ffArchive.GetInputStream(ffArchive.GetEntry(idName)))
                    using (FileStream dst = new FileStream(filePath, FileMode.Create))
                    {
                        src.CopyTo(dst);
                    }
                    ResourceProvider.SaveFile(filterFunction, filePath);
                    // The resource keeps the list of the function's files that the export carried.
                    Resource resource = filterFunction.Resource;
                    resource.Name = ffd.FilePath;
                    resource.Save();
                    filterFunction.Save();

                    // Parameters are written only for a newly created function, after it is saved,
                    // and refer to filterFunction.Id.
                    foreach (FilterFunctionParameterDescription pd in ffd.Parameters)
                    {
                        new FilterFunctionParameter() { IdFilterFunction = filterFunction.Id, Name = pd.Name, Designation = pd.Designation }.Save();
                    }
                }

                md.IdFilterFunction = filterFunction.Id;

                // Parameter values are remapped by name. The exported parameter id leads to that
                // parameter's name in the description, and then to the local parameter of the same
                // name. Example: a value with IdParameter 40, where description 40 is named Gain
                // and local Gain has id 3, gets IdParameter 3. A value with no match keeps its
                // exported id.
                List<FilterFunctionParameter> parameters = filterFunction.FilterFunctionParameters.ToList();
                foreach (FilterFunctionParameterValueDescription value in md.FilterFunctionParameterValues)
                {
                    FilterFunctionParameterDescription pd = ById(ffd.Parameters, value.IdParameter, o => o.Id);
                    FilterFunctionParameter parameter = (pd == null) ? null : parameters.FirstOrDefault(o => o.Name == pd.Name);
                    if (parameter != null) value.IdParameter = parameter.Id;
                }
            }
        }

        /// <summary>
        /// Writes the archive entry of the given name to the folder; null when there is none.
        /// </summary>
        private static string ExtractEntry(ZipFile archive, string folder, string fileName)
        {
            // A null or empty name returns null without touching the archive.
            if (String.IsNullOrEmpty(fileName)) return null;

            // Only the file name part is matched, so Templates\form.xml looks up the entry
            // form.xml.
            ZipEntry entry = archive.GetEntry(Path.GetFileName(fileName));
            if (entry == null) return null;

            // FileMode.Create overwrites a file of the same name already extracted to the folder.
            string path = Path.Combine(folder, entry.Name);
            using (Stream src = archive.GetInputStream(entry))
            using (FileStream dst = new FileStream(path, FileMode.Create))
            {
                src.CopyTo(dst);
            }
            return path;
        }

        /// <summary>
        /// Stores the archive entry of the given name on the file server; returns the resource id.
        /// </summary>
        private static long? SaveResource(ZipFile archive, string tempFolder, string fileName)
        {
            string path = ExtractEntry(archive, tempFolder, fileName);
            if (path == null) return null;

            // The resource is named with the extracted file's full temporary path, and the id
            // returned by SaveFilesFromResource becomes the result.
            return ResourceProvider.SaveFilesFromResource(new Resource() { Name = path });
        }
    }
}
