/*
 * Converts a methodic and everything under it between database entity rows and the
 * MethodicDescription object tree, in both directions. Loading starts at LoadMethodic, which
 * builds each child description and fills lookups keyed by id (or, for device values, by name).
 * The result interpretation matrices, loaded last, use those lookups so that their references
 * point at the same description objects as the methodic's own collections, not at copies. Saving
 * starts at SaveMethodic and walks the tree from the top: each parent row is written first so that
 * its stored id can go into its children's rows. Each level either writes changed items and
 * deletes removed ones, or, when isSaveAsNew is set, inserts every item as a new row and deletes
 * nothing. Loaded descriptions are marked unchanged, so later edits show up in IsChanged,
 * ChangedItems and RemovedItems, which the savers read to choose what to write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using MethodicDescriptionLib;
using MethodicDescriptionLib.Enums;

using DataAccess.Entities;
using Utilities;
using DeviceDriverLib;

using DataAccess.Managers;

namespace DataAccess.MethodicExportImport
{
   /// <summary>
   /// All members are static. The only field is provider. The state shared during a load is the set
   /// of lookup dictionaries that LoadMethodic creates and passes down as parameters, so every
   /// loader that takes a dictionary both reads it and may add to it.
   /// </summary>
   public class MethodicExportImport
    {

        /// <summary>
        /// Initialised once, when the class is first used, from the Provider of a new
        /// MethodicConstructorDB.
        /// </summary>
        private static SubSonic.DataProviders.IDataProvider provider = new DataAccess.Entities.MethodicConstructorDB().Provider;

        #region Загрузка

        /// <summary>
        /// Fetches the row with this id and passes it to the entity overload, which does the whole
        /// load.
        /// </summary>
        public static MethodicDescription LoadMethodic(long id)
        {
            // Returns null when no methodic has this id.
            return LoadMethodic(Methodic.SingleOrDefault(o => o.Id == id));
        }

        /// <summary>
        /// Builds the full description tree from one Methodic row. The steps run in a fixed order:
        /// configurable parameters, reaction mixes with their channels, reagents, tests and the
        /// result calculation function all fill lookups before the matrices are loaded. Matrix
        /// references are resolved only through those lookups, so moving the matrix step earlier
        /// would leave every matrix reference null.
        /// </summary>
        public static MethodicDescription LoadMethodic(Methodic methodic)
        {
            if (methodic == null) return null;

            MethodicDescription methodicDescription = new MethodicDescription();
            methodicDescription.Id = methodic.Id;
            methodicDescription.Name1 = methodic.Name1;
            methodicDescription.Name2 = methodic.Name2;
            methodicDescription.ShortName1 = methodic.ShortName1;
            methodicDescription.ShortName2 = methodic.ShortName2;
            methodicDescription.Code = methodic.Code;
            // Status is stored as an int and cast straight to the enum. An int with no matching
            // enum member still passes through as that number.
            methodicDescription.Status = (E_MethodicStatus)methodic.Status;
            // Here only a stored 1 reads as true. For example, a stored 2 gives false, while
            // loaders such as LoadConfigurableParameter treat any non-zero value as true.
            methodicDescription.IsAllowReuseCalibration = methodic.IsAllowReuseCalibration == 1;
            methodicDescription.IdFilterFunction = methodic.IdFilterFunction;
            methodicDescription.IsUseIntermideateProcessing = methodic.IsUseIntermideateProcessing == 1;            
            // A missing group or compatibility group comes back as null. The device values lookup
            // below is only filled when a compatibility group with DeviceInfo exists.
            methodicDescription.MethodicGroup = LoadMethodicGroup(methodic.IdMethodicGroup);
            // Both group ids are plain longs. SaveMethodic stores 0 when no group is set, and the
            // lookup of 0 then finds no row, so the group loads back as null.
            methodicDescription.MethodicCmptGroup = LoadMethodicCmptGroup(methodic.IdMethodicCmptGroup);            
            
            // When the resource id is set, the linked Resource row is read and its Name becomes
            // the print template file name. Otherwise PrintTemplateFileName keeps its default.
            if (methodic.IdResource.HasValue)
            {
                methodicDescription.PrintTemplateFileName = methodic.Resource.Name;
            }


            // Device measured values are looked up by name when matrix sources are loaded.
            // Dictionary.Add throws if a run value and a point value share a name, or if a name
            // repeats within a list.
            Dictionary<String, DeviceMeasuredValueDescription> deviceValuesDict = new Dictionary<String, DeviceMeasuredValueDescription>();

            if ((methodicDescription.MethodicCmptGroup != null) && (methodicDescription.MethodicCmptGroup.DeviceInfo != null))
            {
                foreach (DeviceMeasuredValueDescription devValue in methodicDescription.MethodicCmptGroup.DeviceInfo.MeasuredValuesForRun)
                {
                    deviceValuesDict.Add(devValue.Name, devValue);
                }             
                foreach (DeviceMeasuredValueDescription devValue in methodicDescription.MethodicCmptGroup.DeviceInfo.MeasuredValuesForPoint)
                {
                    deviceValuesDict.Add(devValue.Name, devValue);
                }
            }

            //1. Конфигурируемые параметры
            methodicDescription.ConfigurableParameters.Clear();
            // Keyed by configurable parameter id. Threshold values in matrix clause columns
            // resolve their parameter through this lookup.
            Dictionary<long, ConfigurableParameterDescription> configurableParametersDict = new Dictionary<long, ConfigurableParameterDescription>();
            foreach (ConfigurableParameter cp in methodic.ConfigurableParameters)
            {
                ConfigurableParameterDescription cpd = LoadConfigurableParameter(cp);
                // LoadConfigurableParameter returns null only for a null entity, so a null here is
                // skipped instead of being added.
                if (cpd != null)
                {
                    // Parent points back to the owning methodic. Among the children loaded here,
                    // only configurable parameters get it set.
                    cpd.Parent = methodicDescription;
                    methodicDescription.ConfigurableParameters.Add(cpd);
                    // Add throws if two parameter rows share an id.
                    configurableParametersDict.Add(cpd.Id, cpd);
                }
            }

            //1.1 Смеси
            
            methodicDescription.ReactionMixes.Clear();
            // Keyed by mix id and read when clause columns resolve their ReactionMix.
            Dictionary<long, ReactionMixDescription> reactionMixesDict = new Dictionary<long, ReactionMixDescription>();
            // One lookup holds the channels of every mix. It starts empty here and is filled only
            // inside LoadReactionMix.
            Dictionary<long, ChannelDescription> channelsDict = new Dictionary<long, ChannelDescription>();

            // LoadReactionMix also adds every channel to channelsDict, which is how matrix clause
            // columns later find their channels.
            foreach (ReactionMix reactionMix in methodic.ReactionMixes)
            {
                ReactionMixDescription rmd = LoadReactionMix(reactionMix, channelsDict);

                if (rmd != null)
                {
                    reactionMixesDict.Add(rmd.Id, rmd);
                    methodicDescription.ReactionMixes.Add(rmd);
                }
            }

            //2. Реагенты
            methodicDescription.Reagents.Clear();
            // Keyed by reagent id. Of the matrix loaders, only the result columns use it.
            Dictionary<long, ReagentDescription> reagentsDict = new Dictionary<long, ReagentDescription>();
            foreach (Reagent reagent in methodic.Reagents)
            {
                ReagentDescription rd = LoadReagent(reagent);

                if (rd != null)
                {
                    reagentsDict.Add(rd.Id, rd);
                    methodicDescription.Reagents.Add(rd);
                }
                
            }

            //3. Определяемые тесты
            Dictionary<long, TestDescription> testsDict = new Dictionary<long, TestDescription>();
            // Keyed by enumerable value id rather than by test. Matrix clause values and result
            // values look up their AvailableValue here.
            Dictionary<long, EnumerableValueDescription> availableValuesDict = new Dictionary<long, EnumerableValueDescription>();
            
            
            // LoadTest also fills availableValuesDict.
            foreach (Test test in methodic.Tests)
            {
                // Each test goes into the lookup and the methodic list as the same object. Later
                // references from the function and the matrices therefore share it.
                TestDescription td = LoadTest(test, availableValuesDict);
                testsDict.Add(td.Id, td);
                methodicDescription.Tests.Add(td);                
            }

            // LoadResultCalculationFunction fills this lookup with the function's result
            // parameters. If the methodic has no function row, it stays empty and every matrix
            // reference to a function result stays null.
            Dictionary<long, ResultCalculationFunctionResultDescription> functionParametersDict = new Dictionary<long, ResultCalculationFunctionResultDescription>();
            //4. Функция обработки результатов - резугьтаты
            if (methodic.ResultCalculationFunctions.Count() > 0)
            {
                // Only the first function row is loaded, and testsDict must already be full so
                // that CalculatedTests can be linked.
                methodicDescription.ResultCalculationFunction = LoadResultCalculationFunction(methodic.ResultCalculationFunctions.First(), testsDict, functionParametersDict);
            }

            //5. Графики
            methodicDescription.Graphs.Clear();
            // Graphs come in stored order, each with its components. Nothing later refers to them
            // by id, so no lookup is built.
            foreach (Graph graph in methodic.Graphs)
            {
                methodicDescription.Graphs.Add(LoadGraph(graph));
            }

            //6. Группы каналов
            methodicDescription.ChannelsSettings.Clear();
            // Channel settings are copied one by one. Nothing else refers to them.
            foreach (ChannelSetting cs in methodic.ChannelSettings)
            {
                methodicDescription.ChannelsSettings.Add(LoadChannelSettings(cs));
            }

            //7. Биоматериалы
            methodicDescription.BiomaterialIds.Clear();
            // Keyed by biomaterial id and read by the matrix biomaterial-test links.
            Dictionary<long, BiomaterialDescription> biomaterialsDict = new Dictionary<long, BiomaterialDescription>();
            foreach (MethodicBiomaterial mb in methodic.MethodicBiomaterials)
            {
                // Ids and descriptions are both kept: BiomaterialIds is what SaveMethodic tracks
                // for link rows, and biomaterialsDict serves the matrix links.
                methodicDescription.BiomaterialIds.Add(mb.IdBiomaterial);

                // The biomaterial row comes through the link's navigation property and must be
                // present, because LoadBionaterial reads its fields without a null check.
                BiomaterialDescription bd = LoadBionaterial(mb.Biomaterial);
                methodicDescription.Biomaterials.Add(bd);
                // Add throws if the same biomaterial is linked to the methodic twice.
                biomaterialsDict.Add(bd.Id, bd);
            }
            
            //8. матрицы расчета результатов
            methodicDescription.Matrixes.Clear();
            // Every lookup built above is passed in. The matrices are loaded last for that reason.
            foreach (ResultInterpretationMatrix matrix in methodic.ResultInterpretationMatrices)
            {
                // References in a matrix to ids not found in these lookups are left null instead
                // of failing.
                ResultInterpretationMatrixDescription rimd = LoadResultInterpretationMatrix(matrix, testsDict, functionParametersDict, deviceValuesDict, reactionMixesDict, reagentsDict, configurableParametersDict, availableValuesDict, channelsDict, biomaterialsDict);                
                methodicDescription.Matrixes.Add(rimd);
            }
            //9. Параметры функции фильтрации
            methodicDescription.FilterFunctionParameterValues.Clear();
            // Filter function parameter values are loaded last. They keep only a raw parameter id
            // and need no lookup.
            foreach (FilterFunctionParameterValue ffpv in methodic.FilterFunctionParameterValues)
            {
                methodicDescription.FilterFunctionParameterValues.Add(LoadFilterFunctionParameterValue(ffpv));
            }

            // The freshly loaded state is marked as unchanged, so a save right after loading
            // writes nothing but the child checks.
            methodicDescription.ResetToNonChanged();

            // The result is the root of a tree whose cross-references are shared objects. Editing
            // a test description, for example, changes what every matrix column pointing at it
            // sees.
            return methodicDescription;
        }        

        /// <summary>
        /// b must be non-null. Its fields are copied, SystemType is cast from the stored int, and
        /// the description is marked unchanged.
        /// </summary>
        public static BiomaterialDescription LoadBionaterial(Biomaterial b)
        {
            BiomaterialDescription bd = new BiomaterialDescription();
            bd.Id = b.Id;
            bd.Name1 = b.Name1;
            bd.Name2 = b.Name2;
            bd.Designation = b.Designation;
            // An int that matches no enum member still passes through as that number.
            bd.SystemType = (E_BiomaterialSystemType)b.SystemType;

            bd.ResetToNonChanged();
            return bd;
        }

        /// <summary>
        /// g must be non-null. The graph's fields are copied, and then each component is loaded in
        /// the order the entity returns them.
        /// </summary>
        public static GraphDescription LoadGraph(Graph g)
        {
            GraphDescription gd = new GraphDescription();
            gd.Id = g.Id;
            gd.Name1 = g.Name1;
            gd.Name2 = g.Name2;
            gd.Designation = g.Designation;

            gd.Id = g.Id;

            // The component list is cleared before filling, so only the stored components end up
            // in it.
            gd.Components.Clear();

            foreach (GraphComponent gc in g.GraphComponents)
            {
                gd.Components.Add(LoadGraphComponent(gc));
            }

            gd.ResetToNonChanged();

            return gd;
        }

        /// <summary>
        /// gc must be non-null. Type, Thickness and DashType are stored as ints and cast to their
        /// enums, and Thickness becomes ThicknessType.
        /// </summary>
        public static GraphComponentDescription LoadGraphComponent(GraphComponent gc)
        {
            GraphComponentDescription gcd = new GraphComponentDescription();
            gcd.Name1 = gc.Name1;
            gcd.Name2 = gc.Name2;
            gcd.Designation = gc.Designation;
            gcd.Type = (E_GraphComponentType)gc.Type;
            gcd.ThicknessType = (E_GraphThicknessType)gc.Thickness;
            gcd.DashType = (E_GraphDashType)gc.DashType;

            gcd.Id = gc.Id;

            // The stored colour must have exactly four ';'-separated parts, each a byte from 0 to
            // 255, for example "255;0;128;0". Any other value leaves StrokeColor at its default.
            String[] colorComponents = gc.Color.Split(';');

            // Split on "255;0;128" gives three parts, so that value is skipped. Split on
            // "255;0;128;0;1" gives five, and it is skipped as well.
            if (colorComponents.Length == 4)
            {
                byte alpha;                
                byte red;
                byte green;
                byte blue;

                // The four parses are chained with &&, so the colour is set only if all succeed.
                // For example, "255;0;300;0" fails on 300, since a byte holds at most 255, and
                // StrokeColor stays unchanged.
                if ((byte.TryParse(colorComponents[0], out alpha)) &&
                    (byte.TryParse(colorComponents[1], out red)) &&
                    (byte.TryParse(colorComponents[2], out green)) &&
                    (byte.TryParse(colorComponents[3], out blue)))
                {
                    // FromArgb takes alpha first, which matches the stored order. "255;0;128;0"
                    // becomes A=255, R=0, G=128, B=0.
                    gcd.StrokeColor = Color.FromArgb(alpha, red, green, blue);
                }
            }
            gcd.ResetToNonChanged();
            return gcd;
        }

        /// <summary>
        /// Builds one matrix link between a biomaterial and a test. Both references are taken from
        /// the methodic-level lookups, so they are the same objects held in the methodic's
        /// Biomaterials and Tests.
        /// </summary>
        public static MatrixBiomaterialTestDescription LoadMatrixBiomaterialTest(MatrixBiomaterial mb,
            Dictionary<long, TestDescription> testsDict,
            Dictionary<long, BiomaterialDescription> biomaterialsDict)
        {
            // mb must be non-null: unlike several loaders below, this one has no null guard.
            MatrixBiomaterialTestDescription mbtd = new MatrixBiomaterialTestDescription();
            mbtd.Id = mb.Id;

            // A missing biomaterial or test id leaves that reference null.
            if ((mb.IdBiomaterial != null) && (biomaterialsDict.ContainsKey(mb.IdBiomaterial.Value)))
                mbtd.Biomaterial = biomaterialsDict[mb.IdBiomaterial.Value];

            // IdTest is not nullable here, so only the lookup decides whether Test is set.
            if (testsDict.ContainsKey(mb.IdTest))
                mbtd.Test = testsDict[mb.IdTest];

            // The link is marked unchanged, so SaveResultInterpretationMatrix writes it again only
            // if it is edited or copied.
            mbtd.ResetToNonChanged();

            return mbtd;
        }

        /// <summary>
        /// Загрузка матрицы интерпретации резльутатов
        /// </summary>
        /// <param name="matrix">матрица резульатов, выгруженная из БД</param>
        /// <param name="testsDict">Определяемые показатели по id</param>
        /// <param name="functionParametersDict">Параметры функции обработки результатов</param>
        /// <param name="deviceValuesDict">Показатели, определяемые прибором по именам</param>
        /// <param name="reactionMixesDict">Реакционные смеси по Id</param>
        /// <param name="reagentsDict">Реагенты по Id</param>
        /// <param name="configurableParametersDict">Конфигурируемые параметры по id</param>
        /// <param name="availableValuesDict">Допустимые значения по id</param>
        /// <param name="channelsDict">Каналы по id</param>
        /// <param name="biomaterialsDict">Биоматериалы по id</param>
        /// <returns>объект - загруженная матрица</returns>
        public static ResultInterpretationMatrixDescription LoadResultInterpretationMatrix(
            ResultInterpretationMatrix matrix, 
            Dictionary<long, TestDescription> testsDict, 
            Dictionary<long, ResultCalculationFunctionResultDescription> functionParametersDict,
            Dictionary<String, DeviceMeasuredValueDescription> deviceValuesDict,
            Dictionary<long, ReactionMixDescription> reactionMixesDict,
            Dictionary<long, ReagentDescription> reagentsDict,
            Dictionary<long, ConfigurableParameterDescription> configurableParametersDict,
            Dictionary<long, EnumerableValueDescription> availableValuesDict,
            Dictionary<long, ChannelDescription> channelsDict,
            Dictionary<long, BiomaterialDescription> biomaterialsDict)
        {
            // The matrix description starts empty. Its lists are filled in dependency order:
            // biomaterial links, sources with their clause columns, result columns, and then
            // records.
            ResultInterpretationMatrixDescription rimd = new ResultInterpretationMatrixDescription();

            rimd.Id = matrix.Id;
            rimd.Name = matrix.Name;
            // Any non-zero stored value reads as true. For example, 2 gives true, unlike the == 1
            // test used for methodic flags.
            rimd.IsForReagents = (matrix.IsForReagents == 0) ? false : true;
            
            //5. загрузка связей биоматериалов с тестами
            foreach (MatrixBiomaterial mb in matrix.MatricesBiomaterial)
            {
                // Each link resolves its biomaterial and test through the lookups passed in.
                rimd.BiomaterialTests.Add(LoadMatrixBiomaterialTest(mb, testsDict, biomaterialsDict));
            }

            //6. загрузка источников для задания столбцов матрицы условий
            Dictionary<long, ResultIntepretationMatrixSourceDescription> sourcesDict = new Dictionary<long, ResultIntepretationMatrixSourceDescription>();
            Dictionary<long, ResultInterpretationMatrixClauseColumnDescription> matrixClauseColumnsDict = new Dictionary<long, ResultInterpretationMatrixClauseColumnDescription>();

            // Clause columns are collected through their sources, so each column gets its
            // MatrixSource set. The column lookup is filled before the records that need it are
            // loaded.
            foreach (MatrixSource ms in matrix.MatricesSource)
            {
                List<ResultInterpretationMatrixClauseColumnDescription> clauseColumns;

                // LoadMatrixSource gives back the source and, through clauseColumns, the columns
                // attached to it. The matrix then owns those columns in ClauseColumns.
                ResultIntepretationMatrixSourceDescription msd = LoadMatrixSource(ms,
                    testsDict,
                    functionParametersDict,
                    deviceValuesDict,
                    reactionMixesDict,
                    configurableParametersDict,
                    channelsDict,
                    out clauseColumns);

                sourcesDict.Add(msd.Id, msd);                
                rimd.SourceData.Add(msd);


                // clauseColumns is null when a source has no columns.
                if (clauseColumns != null)
                {
                    foreach (ResultInterpretationMatrixClauseColumnDescription rimcd in clauseColumns)
                    {
                        // Add throws if two sources report the same clause column id.
                        matrixClauseColumnsDict.Add(rimcd.Id, rimcd);
                        // Columns are appended source by source. ClauseColumns keeps the order of
                        // the sources and, within each source, the order of its columns.
                        rimd.ClauseColumns.Add(rimcd);                        
                    }
                }
            }

            
            //7. загрузка столбцов результатов
            Dictionary<long, ResultInterpretationMatrixResultColumnDescription> matrixResultColumnsDict = new Dictionary<long, ResultInterpretationMatrixResultColumnDescription>();
            // Result columns are loaded before records, because the record result values resolve
            // their columns through matrixResultColumnsDict.
            foreach (MatrixResultColumn mrc in matrix.MatricesResultColumn)
            {
                // LoadMatrixResultColumn returns null only for a null entity. Such a column is
                // skipped and cannot be found by records.
                ResultInterpretationMatrixResultColumnDescription rimrcd = LoadMatrixResultColumn(mrc, reagentsDict, testsDict);
                if (rimrcd != null)
                {
                    // Add throws on a repeated result column id.
                    matrixResultColumnsDict.Add(rimrcd.Id, rimrcd);                    
                    rimd.ResultColumns.Add(rimrcd);
                }
            }

            //2. Загрузка записей
            foreach (MatrixRecord mr in matrix.MatricesRecord)
            {
                // Records are loaded last, because their clause and result values refer to columns
                // loaded above.
                rimd.Records.Add(LoadMatrixRecord(mr, matrixClauseColumnsDict, matrixResultColumnsDict, availableValuesDict));
            }


            rimd.ResetToNonChanged();
            return rimd;
        }

        /// <summary>
        /// Returns null for a null record. Otherwise it loads the record's clause values and result
        /// values in stored order.
        /// </summary>
        public static ResultInterpretationMatrixRecordDescription LoadMatrixRecord(MatrixRecord matrixRecord
            , Dictionary<long, ResultInterpretationMatrixClauseColumnDescription> matrixClauseColumnsDict
            , Dictionary<long, ResultInterpretationMatrixResultColumnDescription> matrixResultColumnsDict
            , Dictionary<long, EnumerableValueDescription> availableValuesDict)
        {
            // This guard lets callers pass a null navigation result without a separate check.
            if (matrixRecord == null) return null;

            ResultInterpretationMatrixRecordDescription mrd = new ResultInterpretationMatrixRecordDescription();

            mrd.Id = matrixRecord.Id;            

            // Each clause value receives its column from matrixClauseColumnsDict. The record thus
            // shares column objects with the matrix's ClauseColumns instead of holding copies.
            foreach (MatrixClauseValue mcv in matrixRecord.MatricesClauseValue)
            {                
                mrd.RecordClauseValues.Add(LoadMatrixClauseValue(mcv, matrixClauseColumnsDict, availableValuesDict));
            }

            // Result values are resolved the same way through matrixResultColumnsDict.
            foreach (MatrixResultValue mrv in matrixRecord.MatricesResultValue)
            {                
                mrd.RecordResultValues.Add(LoadMatrixResultValue(mrv, matrixResultColumnsDict, availableValuesDict));
            }

            mrd.ResetToNonChanged();
            return mrd;
        }

        /// <summary>
        /// Returns null for null input. Otherwise it builds one cell of a record's clause part: a
        /// column reference, a stored ClauseValue and an optional enumerable value.
        /// </summary>
        public static ResultInterpretationMatrixClauseValueDescription LoadMatrixClauseValue(MatrixClauseValue matrixClauseValue
            , Dictionary<long, ResultInterpretationMatrixClauseColumnDescription> matrixClauseColumnsDict
            , Dictionary<long,EnumerableValueDescription> availableValuesDict)
        {
            if (matrixClauseValue == null) return null;

            ResultInterpretationMatrixClauseValueDescription mcvd = new ResultInterpretationMatrixClauseValueDescription();
            
            mcvd.Id = matrixClauseValue.Id;
            
            // A column id not found among the loaded columns leaves MatrixClauseColumn null.
            // SaveMatrixClauseValue needs it to be non-null if this value is ever saved again.
            if (matrixClauseColumnsDict.ContainsKey(matrixClauseValue.IdMatrixClauseColumn))
            {
                mcvd.MatrixClauseColumn = matrixClauseColumnsDict[matrixClauseValue.IdMatrixClauseColumn];
            }
            
            // ClauseValue is copied exactly as stored, with no parsing.
            mcvd.ClauseValue = matrixClauseValue.ClauseValue;
            
            // A null IdAvailableValue, or an id that no loaded test lists, leaves AvailableValue
            // null. The id is matched against all tests of the methodic, not only the column's
            // test.
            if ((matrixClauseValue.IdAvailableValue != null) && (availableValuesDict.ContainsKey(matrixClauseValue.IdAvailableValue.Value)))
            {
                mcvd.AvailableValue = availableValuesDict[matrixClauseValue.IdAvailableValue.Value];
            }

            mcvd.ResetToNonChanged();
            return mcvd;
        }

        /// <summary>
        /// Returns null for null input. Otherwise it builds one cell of a record's result part with
        /// its column, test values, optional enumerable value and error fields.
        /// </summary>
        public static ResultInterpretationMatrixResultValueDescription LoadMatrixResultValue(MatrixResultValue matrixResultValue
            , Dictionary<long, ResultInterpretationMatrixResultColumnDescription> matrixResultColumnsDict
            , Dictionary<long, EnumerableValueDescription> availableValuesDict)
        {
            if (matrixResultValue == null) return null;

            ResultInterpretationMatrixResultValueDescription mrvd = new ResultInterpretationMatrixResultValueDescription();

            mrvd.Id = matrixResultValue.Id;
            
            // Same rule as for clause values: an unknown column id leaves MatrixResultColumn null.
            if (matrixResultColumnsDict.ContainsKey(matrixResultValue.IdMatrixResultColumn))
            {
                mrvd.MatrixResultColumn = matrixResultColumnsDict[matrixResultValue.IdMatrixResultColumn];
            }
            
            // Both test values are copied as stored, and no check ties them to the column's test
            // type.
            mrvd.TestValue1 = matrixResultValue.TestValue1;
            mrvd.TestValue2 = matrixResultValue.TestValue2;

            if ((matrixResultValue.IdAvailableValue != null) && (availableValuesDict.ContainsKey(matrixResultValue.IdAvailableValue.Value)))
            {
                mrvd.AvailableValue = availableValuesDict[matrixResultValue.IdAvailableValue.Value];
            }

            // Only a stored 1 gives true. For example, 2 gives false here, while IsForReagents
            // above treats any non-zero value as true.
            mrvd.IsError = (matrixResultValue.IsError == 1) ? true : false;
            mrvd.ErrorComment1 = matrixResultValue.ErrorComment1;
            mrvd.ErrorComment2 = matrixResultValue.ErrorComment2;

            mrvd.ResetToNonChanged();
            return mrvd;
        }

        /// <summary>
        /// Builds one matrix source and returns the clause columns attached to it through the out
        /// parameter. A source can point at a function result parameter, a test and a device value
        /// by name, and each reference is set only when it resolves.
        /// </summary>
        public static ResultIntepretationMatrixSourceDescription LoadMatrixSource(MatrixSource matrixSource, 
            Dictionary<long, TestDescription> testsDict, 
            Dictionary<long, ResultCalculationFunctionResultDescription> functionParametersDict,
            Dictionary<String, DeviceMeasuredValueDescription> deviceValuesDict,
            Dictionary<long,ReactionMixDescription> reactionMixesDict,            
            Dictionary<long, ConfigurableParameterDescription> configurableParametersDict,
            Dictionary<long, ChannelDescription> channelsDict,
            out List<ResultInterpretationMatrixClauseColumnDescription> clauseColumns)
        {
            // The out parameter must be assigned on every path, so a null source also reports no
            // columns.
            if (matrixSource == null)
            {
                clauseColumns = null;
                return null;
            }

            ResultIntepretationMatrixSourceDescription msd = new ResultIntepretationMatrixSourceDescription();

            msd.Id = matrixSource.Id;
            
            // A nullable id that is null, or not found among the function results, leaves
            // ResultFunctionParameter null.
            if ((matrixSource.IdResultFunctionParameter != null) && (functionParametersDict.ContainsKey(matrixSource.IdResultFunctionParameter.Value)))
            {
                msd.ResultFunctionParameter = functionParametersDict[matrixSource.IdResultFunctionParameter.Value];
            }
            
            // A test id not found among the methodic's tests leaves Test null.
            if ((matrixSource.IdTest != null) && (testsDict.ContainsKey(matrixSource.IdTest.Value)))
            {
                msd.Test = testsDict[matrixSource.IdTest.Value];
            }
            
            // Device values are matched by exact name, not by id. An empty name, or a name the
            // compatibility group's device does not report, leaves DeviceValue null.
            if ((!String.IsNullOrEmpty(matrixSource.DeviceResultName)) && (deviceValuesDict.ContainsKey(matrixSource.DeviceResultName)))
            {
                msd.DeviceValue = deviceValuesDict[matrixSource.DeviceResultName];
            }
            //8. уже в этом порядке загружаются столбцы матрицы
            if (matrixSource.MatricesClauseColumn.Count() > 0)
            {
                clauseColumns = new List<ResultInterpretationMatrixClauseColumnDescription>();
                foreach (MatrixClauseColumn mcc in matrixSource.MatricesClauseColumn)
                {
                    // Each column receives msd, so its MatrixSource is this same object. When
                    // SaveMatrixSource later stores msd.Id, the column sees the new id.
                    clauseColumns.Add(LoadMatrixClauseColumn(mcc, msd, reactionMixesDict, configurableParametersDict, functionParametersDict, channelsDict));
                }
            }
            else
                clauseColumns = null;

            // The source is reset only after its columns are built, and each column resets itself
            // in LoadMatrixClauseColumn.
            msd.ResetToNonChanged();

            return msd;
        }

        /// <summary>
        /// Returns null for null input. Otherwise it builds one column of the clause part with its
        /// source, optional mix and channel, two optional thresholds and the stored ChannelName.
        /// </summary>
        public static ResultInterpretationMatrixClauseColumnDescription LoadMatrixClauseColumn(MatrixClauseColumn matrixClauseColumn,
            ResultIntepretationMatrixSourceDescription msd,
            Dictionary<long, ReactionMixDescription> reactionMixesDict,            
            Dictionary<long, ConfigurableParameterDescription> configurableParametersDict,
            Dictionary<long, ResultCalculationFunctionResultDescription> functionParametersDict,
            Dictionary<long, ChannelDescription> channelsDict)
        {
            if (matrixClauseColumn == null) return null;
            
            ResultInterpretationMatrixClauseColumnDescription mrmd = new ResultInterpretationMatrixClauseColumnDescription();
            mrmd.Id = matrixClauseColumn.Id;
            // The back-reference is what SaveMatrixClauseColumn reads to write IdMatrixSource.
            mrmd.MatrixSource = msd;
            
            // The mix id is nullable. A null id or an unknown mix leaves ReactionMix null.
            if ((matrixClauseColumn.IdReactionMix != null) && (reactionMixesDict.ContainsKey(matrixClauseColumn.IdReactionMix.Value)))
            {
                mrmd.ReactionMix = reactionMixesDict[matrixClauseColumn.IdReactionMix.Value];
            }

            // Channels are looked up across all mixes, so a column's channel does not have to
            // belong to its ReactionMix as far as this code checks.
            if ((matrixClauseColumn.IdChannel != null) && (channelsDict.ContainsKey(matrixClauseColumn.IdChannel.Value)))
            {
                mrmd.Channel = channelsDict[matrixClauseColumn.IdChannel.Value];
            }

            // A column without a negative or positive threshold entity gets null here.
            // SaveMatrixClauseColumn treats null as "no threshold" and clears the stored id.
            mrmd.NegativeThreasholdValue = LoadThreasholdValue(matrixClauseColumn.NegativeThreasholdValue, msd, configurableParametersDict, functionParametersDict);
            mrmd.PositiveThreasholdValue = LoadThreasholdValue(matrixClauseColumn.PositiveThreasholdValue, msd, configurableParametersDict, functionParametersDict);            
            // ChannelName is copied as stored, alongside any resolved Channel. The two are not
            // compared.
            mrmd.ChannelName = matrixClauseColumn.ChannelName;
            
            mrmd.ResetToNonChanged();

            return mrmd;
        }

        /// <summary>
        /// Returns null for null input. A result column has an optional reagent, a required test id
        /// and a raw IdMatrixAutoFill.
        /// </summary>
        public static ResultInterpretationMatrixResultColumnDescription LoadMatrixResultColumn(MatrixResultColumn matrixResultColumn,
            Dictionary<long, ReagentDescription> reagentsDict,
            Dictionary<long, TestDescription> testsDict)
        {
            if (matrixResultColumn == null) return null;
            
            ResultInterpretationMatrixResultColumnDescription mrmd = new ResultInterpretationMatrixResultColumnDescription();

            mrmd.Id = matrixResultColumn.Id;
            
            // The reagent id is nullable. A null id or an unknown reagent leaves Reagent null.
            if ((matrixResultColumn.IdReagent != null) && (reagentsDict.ContainsKey(matrixResultColumn.IdReagent.Value)))
            {
                mrmd.Reagent = reagentsDict[matrixResultColumn.IdReagent.Value];
            }
            
            // IdTest is not nullable, but a test not found among the loaded tests still leaves
            // Test null. SaveMatrixResultColumn reads Test.Id, so Test must be set before this
            // column is saved.
            if (testsDict.ContainsKey(matrixResultColumn.IdTest))
            {
                mrmd.Test = testsDict[matrixResultColumn.IdTest];
            }
            // IdMatrixAutoFill is copied as a raw id, and no lookup resolves it.
            mrmd.IdMatrixAutoFill = matrixResultColumn.IdMatrixAutoFill;
                        
            mrmd.ResetToNonChanged();

            return mrmd;
        }

        /// <summary>
        /// Returns null for null input. A threshold can refer to a configurable parameter, a
        /// function result, both or neither, and it always carries the literal ThreasholdValue.
        /// </summary>
        public static ThreasholdValueDescription LoadThreasholdValue(MatrixClauseColumnThreasholdValue threasholdValue,
            ResultIntepretationMatrixSourceDescription msd,
            Dictionary<long, ConfigurableParameterDescription> configurableParametersDict,            
            Dictionary<long, ResultCalculationFunctionResultDescription> functionParametersDict)
        {
            if (threasholdValue == null) return null;
            
            ThreasholdValueDescription tvd = new ThreasholdValueDescription();

            tvd.Id = threasholdValue.Id;
            
            // Each reference is set only when its nullable id is present and found in the matching
            // lookup.
            if ((threasholdValue.IdConfigurableParameter != null) && (configurableParametersDict.ContainsKey(threasholdValue.IdConfigurableParameter.Value)))
            {
                tvd.ConfigurableParameter = configurableParametersDict[threasholdValue.IdConfigurableParameter.Value];
            }
            
            if ((threasholdValue.IdResultFunctionParameter != null) && (functionParametersDict.ContainsKey(threasholdValue.IdResultFunctionParameter.Value)))
            {
                tvd.ResultFunctionParameter = functionParametersDict[threasholdValue.IdResultFunctionParameter.Value];
            }
            
            // The literal value is copied whether or not a reference was resolved.
            tvd.ThreasholdValue = threasholdValue.ThreasholdValue;
            
            tvd.ResetToNonChanged();

            return tvd;
        }

        /// <summary>
        /// Looks up the function row by id. When nothing matches, the entity overload returns null.
        /// </summary>
        public static ResultCalculationFunctionDescription LoadResultCalculationFunction(long id, Dictionary<long, TestDescription> testsDict, Dictionary<long, ResultCalculationFunctionResultDescription> functionParametersDict)
        {
            return LoadResultCalculationFunction(ResultCalculationFunction.SingleOrDefault(o => o.Id == id), testsDict, functionParametersDict);
        }

        /// <summary>
        /// Returns null for null input. Otherwise it builds the function with its resource file
        /// name, the tests it calculates and its result parameters, and registers each parameter in
        /// functionParametersDict when that lookup is given.
        /// </summary>
        public static ResultCalculationFunctionDescription LoadResultCalculationFunction(ResultCalculationFunction function, Dictionary<long, TestDescription> testsDict, Dictionary<long, ResultCalculationFunctionResultDescription> functionParametersDict)
        {
            if (function == null) return null;
            
            ResultCalculationFunctionDescription fd = new ResultCalculationFunctionDescription();

            fd.Id = function.Id;
            
            // When IdResource is set, the linked Resource row must exist, because its Name becomes
            // FileName.
            if (function.IdResource != null)
            {
                fd.FileName = function.Resource.Name;
            }
            
            // function.Tests are the test rows linked to this function. Only those also loaded as
            // methodic tests are added, and they are added as the same objects held in the
            // methodic's Tests.
            foreach (Test test in function.Tests)
            {
                if (testsDict.ContainsKey(test.Id))
                {
                    fd.CalculatedTests.Add(testsDict[test.Id]);
                }
            }
            
            // Each result parameter becomes one entry in CalculatedResults, in stored order.
            foreach (ResultFunctionParameter rfp in function.ResultFunctionParameters)
            {
                //Создаем параметр функции расчета результатов
                ResultCalculationFunctionResultDescription rcfrd = LoadResultCalculationFunctionResult(rfp);
                //по id добавляем в кэш
                if (functionParametersDict != null)
                {
                    // Add throws if the same parameter id is registered twice in one load.
                    functionParametersDict.Add(rcfrd.Id, rcfrd);
                }
                //добавляем в итоговый результат
                fd.CalculatedResults.Add(rcfrd);
            }

            fd.ResetToNonChanged();

            return fd;
        }

        /// <summary>
        /// Looks up the parameter row by id. When nothing matches, the entity overload returns
        /// null.
        /// </summary>
        public static ResultCalculationFunctionResultDescription LoadResultCalculationFunctionResult(long id)
        {
            return LoadResultCalculationFunctionResult(ResultFunctionParameter.SingleOrDefault(o => o.Id == id));
        }

        /// <summary>
        /// Returns null for null input. Otherwise it copies the designation, type, names and four
        /// flags.
        /// </summary>
        public static ResultCalculationFunctionResultDescription LoadResultCalculationFunctionResult(ResultFunctionParameter rfp)
        {
            if (rfp == null) return null;

            ResultCalculationFunctionResultDescription rcfrd = new ResultCalculationFunctionResultDescription();
            rcfrd.Id = rfp.Id;
            rcfrd.Designation = rfp.Designation;            
            // Type is stored as an int and cast to E_ValueType.
            rcfrd.ParameterType = (E_ValueType)rfp.Type;
            // Each flag reads any non-zero value as true. For example, a stored 2 for
            // IsForEachPoint gives true.
            rcfrd.IsForEachPoint = (rfp.IsForEachPoint == 0) ? false : true;
            rcfrd.IsForEachChannel = (rfp.IsForEachChannel == 0) ? false : true;
            rcfrd.IsForEachSample = (rfp.IsForEachSample == 0) ? false : true;
            rcfrd.IsShowWithResults = (rfp.IsShowWithResults == 0) ? false : true;
            rcfrd.Name1 = rfp.Name1;
            rcfrd.Name2 = rfp.Name2;

            rcfrd.ResetToNonChanged();

            return rcfrd;
        }

        /// <summary>
        /// Looks up the group by id. Id 0, which SaveMethodic writes when no group is set, normally
        /// finds no row, and the result is null.
        /// </summary>
        public static MethodicGroupDescription LoadMethodicGroup(long id)
        {
            return LoadMethodicGroup(MethodicGroup.SingleOrDefault(o => o.Id == id));
        }

        /// <summary>
        /// Returns null for null input. Otherwise it copies id, names and description.
        /// </summary>
        public static MethodicGroupDescription LoadMethodicGroup(MethodicGroup mg)
        {
            if (mg == null) return null;

            MethodicGroupDescription md = new MethodicGroupDescription();
            md.Id = mg.Id;
            md.Name1 = mg.Name1;
            md.Name2 = mg.Name2;
            md.Description = mg.Description;

            md.ResetToNonChanged();

            return md;
        }

        /// <summary>
        /// Looks up the compatibility group by id. No match gives null.
        /// </summary>
        public static MethodicCompatibilityDescription LoadMethodicCmptGroup(long id)
        {
            return LoadMethodicCmptGroup(MethodicCmptGroup.SingleOrDefault(o => o.Id == id));
        }

        /// <summary>
        /// Returns null for null input. Otherwise it copies the group fields and loads its analysis
        /// template.
        /// </summary>
        public static MethodicCompatibilityDescription LoadMethodicCmptGroup(MethodicCmptGroup mcg)
        {
            if (mcg == null) return null;

            MethodicCompatibilityDescription md = new MethodicCompatibilityDescription();
            md.Id = mcg.Id;
            md.Name1 = mcg.Name1;
            md.Name2 = mcg.Name2;
            md.Description = mcg.Description;
            // LoadAnalisysTemplate never returns null, so every loaded compatibility group carries
            // a template description.
            md.AnalisysTemplate = LoadAnalisysTemplate(mcg.IdAnalisysTemplate);

            md.ResetToNonChanged();

            return md;
        }

        public static AnalisysTemplateDescription LoadAnalisysTemplate(long id)
        {
            // Never returns null: a missing template gives a description built from an empty
            // entity.
            AnalisysTemplate at = AnalisysTemplate.SingleOrDefault(o => o.Id == id) ?? new AnalisysTemplate();

            // atd is filled from whichever entity was found or created above.
            AnalisysTemplateDescription atd = new AnalisysTemplateDescription();

            atd.Id = at.Id;
            atd.Name = at.Name;

            // FileName is set only when the template has a linked resource row.
            if (at.Resource != null)
                atd.FileName = at.Resource.Name;
            
            // DeviceModelName is copied as stored.
            atd.DeviceModelName = at.DeviceModelName;

            atd.ResetToNonChanged();

            return atd;
        }

        /// <summary>
        /// Looks up the parameter row by id. When nothing matches, the entity overload returns
        /// null.
        /// </summary>
        public static ConfigurableParameterDescription LoadConfigurableParameter(long id)
        {
            return LoadConfigurableParameter(ConfigurableParameter.SingleOrDefault(o => o.Id == id));
        }

        /// <summary>
        /// Загрузка - параметров функции фильтрации
        /// </summary>
        /// <param name="ffpv">Загруженное значение параметра фильтрации</param>
        public static FilterFunctionParameterValueDescription LoadFilterFunctionParameterValue(FilterFunctionParameterValue ffpv)
        {
            // Returns null for null input.
            if (ffpv == null) return null;

            FilterFunctionParameterValueDescription ffpvd = new FilterFunctionParameterValueDescription();

            ffpvd.Id = ffpv.Id;
            // The value is kept as stored. IdParameter stays a raw id and is not resolved to a
            // parameter description.
            ffpvd.ParameterValue = ffpv.Value;
            ffpvd.IdParameter = ffpv.IdFilterFunctionParameter;

            ffpvd.ResetToNonChanged();

            return ffpvd;
        }

        /// <summary>
        /// Returns null for null input. Otherwise it copies names, designation, type, the series
        /// flag and the stored value.
        /// </summary>
        public static ConfigurableParameterDescription LoadConfigurableParameter(ConfigurableParameter cp)
        {
            if (cp == null) return null;
            
            ConfigurableParameterDescription cpd = new ConfigurableParameterDescription();
            cpd.Id = cp.Id;
            cpd.Name1 = cp.Name1;
            cpd.Name2 = cp.Name2;
            cpd.Designation = cp.Designation;
            // Type is stored as an int and cast to E_ValueType.
            cpd.ParameterType = (E_ValueType)cp.Type;
            // Any non-zero stored value reads as true.
            cpd.IsSerieValue = (cp.IsSerieValue == 0) ? false : true;
            cpd.Value = cp.Value;

            cpd.ResetToNonChanged();

            return cpd;
        }

        /// <summary>
        /// The channels of the mix are added to channelsDict as a side effect. Loading the same mix
        /// twice into one dictionary throws on the repeated channel ids.
        /// </summary>
        public static ReactionMixDescription LoadReactionMix(long id, Dictionary<long, ChannelDescription> channelsDict)
        {
            // A missing mix gives a description built from an empty ReactionMix instead of null.
            return LoadReactionMix(ReactionMix.SingleOrDefault(o => o.Id == id) ?? new ReactionMix(), channelsDict);
        }

        /// <summary>
        /// Returns null for null input. Otherwise it copies the mix fields and loads each channel
        /// into both the mix and the shared channel lookup.
        /// </summary>
        public static ReactionMixDescription LoadReactionMix(ReactionMix rm, Dictionary<long, ChannelDescription> channelsDict)
        {
            if (rm == null) return null;
            
            ReactionMixDescription rmd = new ReactionMixDescription();
            rmd.Id = rm.Id;
            rmd.Name1 = rm.Name1;
            rmd.Name2 = rm.Name2;
            rmd.Designation = rm.Designation;

            // The channel list is cleared before filling, so it holds only this mix's stored
            // channels.
            rmd.Channels.Clear();

            ChannelDescription chd;

            foreach (Channel channel in rm.Channels)
            {
                chd = LoadChannel(channel);
                
                // LoadChannel returns null only for a null entity. Such a channel is left out of
                // both the mix and the lookup.
                if (chd != null)
                {
                    rmd.Channels.Add(chd);
                    // Channel ids must be unique across all mixes of the methodic, or Add throws.
                    channelsDict.Add(chd.Id, chd);
                }
            }

            rmd.ResetToNonChanged();

            return rmd;
        }

        public static ReagentDescription LoadReagent(long id)
        {
            return LoadReagent(Reagent.SingleOrDefault(o => o.Id == id));
        }

        /// <summary>
        /// Returns null for null input. Otherwise it copies names and designation and casts the
        /// stored ints to the reagent enums.
        /// </summary>
        public static ReagentDescription LoadReagent(Reagent r)
        {
            if (r == null) return null;
            
            ReagentDescription rd = new ReagentDescription();
            rd.Id = r.Id;
            rd.Name1 = r.Name1;
            rd.Name2 = r.Name2;
            // Type is stored as an int and cast to E_ReagentType.
            rd.Type = (E_ReagentType)r.Type;
            rd.Designation = r.Designation;
            // RequireConstraint is stored as an int and becomes the description's Constraint.
            rd.Constraint = (E_ReagentConstraint)r.RequireConstraint;
            
            rd.ResetToNonChanged();

            return rd;
        }

        /// <summary>
        /// Looks up the channel row by id. When nothing matches, the entity overload returns null.
        /// </summary>
        public static ChannelDescription LoadChannel(long id)
        {
            return LoadChannel(Channel.SingleOrDefault(o => o.Id == id));
        }

        /// <summary>
        /// Returns null for null input. Otherwise it copies the channel fields.
        /// </summary>
        public static ChannelDescription LoadChannel(Channel c)
        {
            if (c == null) return null;
            
            ChannelDescription chd = new ChannelDescription();

            chd.Id = c.Id;
            chd.Name = c.Name;
            // CalibrationPriority and ChannelBinding are copied as stored, without conversion.
            chd.CalibrationPriority = c.CalibrationPriority;
            chd.ChannelBinding = c.ChannelBinding;
            // Any non-zero stored value reads as true.
            chd.IsVKO = (c.IsVKO == 0) ? false : true;

            chd.ResetToNonChanged();

            return chd;
        }

        /// <summary>
        /// Returns null for null input. Otherwise it copies the channel name and its
        /// CalculationSettings as stored.
        /// </summary>
        public static ChannelSettingsDescription LoadChannelSettings(ChannelSetting cs)
        {
            if (cs == null) return null;
            
            ChannelSettingsDescription csd = new ChannelSettingsDescription();
            csd.Id = cs.Id;
            csd.ChannelName = cs.ChannelName;
            csd.CalculationSettings = cs.CalculationSettings;

            csd.ResetToNonChanged();

            return csd;
        }

        /// <summary>
        /// Looks up the test row by id. No match gives null, and availableValuesDict is left
        /// untouched in that case.
        /// </summary>
        public static TestDescription LoadTest(long id, Dictionary<long, EnumerableValueDescription> availableValuesDict)
        {
            return LoadTest(Test.SingleOrDefault(o => o.Id == id), availableValuesDict);
        }

        /// <summary>
        /// Returns null for null input. Otherwise it copies the test fields and builds its list of
        /// allowed enumerable values, adding each one to the shared lookup.
        /// </summary>
        public static TestDescription LoadTest(Test t, Dictionary<long, EnumerableValueDescription> availableValuesDict)
        {
            if (t == null) return null;
            
            TestDescription td = new TestDescription();
            td.Id = t.Id;
            td.Name1 = t.Name1;
            td.Name2 = t.Name2;
            td.Designation = t.Designation;
            td.Unit1 = t.Unit1;
            td.Unit2 = t.Unit2;
            // Type is stored as an int and cast to E_ValueType.
            td.TestType = (E_ValueType)t.Type;

            // The list is cleared so that it holds only this test's links.
            td.AvailableValues.Clear();
            EnumerableValueDescription evd;
            foreach (TestAvailableValue tav in t.TestAvailableValues)
            {
                // Links without an enumerable value are skipped.
                if (tav.EnumerableValue != null)
                {
                    // A new description is made for each link, so the same enumerable value used
                    // by two tests becomes two objects, each with its own Designation.
                    evd = new EnumerableValueDescription();

                    // Designation comes from the link row, not the enumerable value, so it can
                    // differ from test to test.
                    evd.Designation = tav.Designation;
                    evd.Value1 = tav.EnumerableValue.Value1;
                    evd.Value2 = tav.EnumerableValue.Value2;
                    evd.Id = tav.EnumerableValue.Id;

                    td.AvailableValues.Add(evd);
                    // The indexer overwrites instead of throwing. If tests A and B both allow
                    // value 5, the lookup ends up holding B's description of 5, and matrix cells
                    // that refer to value 5 point to that object.
                    availableValuesDict[evd.Id] = evd;
                }
            }

            // The test is reset after its list is built, so the new entries count as unchanged.
            td.ResetToNonChanged();

            return td;
        }

        #endregion

        #region Сохранение
        /// <summary>
        /// Сохранение методики
        /// </summary>
        /// <param name="md">Методика (описание)</param>
        /// <returns>id сохраненной методики</returns>
        public static Int64 SaveMethodic(MethodicDescription md,
            long? idPrintTemplateRes,
            long? idResultCalculationFunctionRes,
            bool isSaveAsNew)
        {
            // A row is written only when the methodic is new (Id <= 0), was edited, or is being
            // copied. With isSaveAsNew a fresh Methodic is always created, so the source row is
            // left untouched and md.Id is then switched to the copy's id.
            if ((md.Id <= 0) || (md.IsChanged) || (isSaveAsNew))
            {
                //сохраняем описание методики
                Methodic methodic = !isSaveAsNew ?
                    Methodic.SingleOrDefault(o => o.Id == md.Id) ?? new Methodic() :
                    new Methodic();

                // The row is new either on a copy or when no row matched md.Id, for example a
                // description with Id 0.
                if (methodic.IsNew())
                {
                    // The status change date is set only when the row is first created. Later
                    // saves keep the stored date even if Status changes.
                    methodic.LastStatusChangeDate = DateTime.Now;
                }

                // null means the print template file was not uploaded in this save: the link stays.
                if (idPrintTemplateRes.HasValue) methodic.IdResource = idPrintTemplateRes;
                // Names, code and status go back to their columns. Status is written as the enum's
                // int value.
                methodic.Name1 = md.Name1;
                methodic.Name2 = md.Name2;
                methodic.ShortName1 = md.ShortName1;
                methodic.ShortName2 = md.ShortName2;
                methodic.Code = md.Code;
                methodic.Status = (int)md.Status;

                // Booleans are written as 1 or 0, the only values LoadMethodic reads back as true
                // and false.
                methodic.IsAllowReuseCalibration = md.IsAllowReuseCalibration ? 1 : 0;
                methodic.IsUseIntermideateProcessing = md.IsUseIntermideateProcessing ? 1 : 0;
                // IdFilterFunction is copied as stored.
                methodic.IdFilterFunction = md.IdFilterFunction;

                // 0 is stored when no group is set.
                if (md.MethodicGroup != null) methodic.IdMethodicGroup = md.MethodicGroup.Id;                
                else methodic.IdMethodicGroup = 0;

                // As with the methodic group, 0 is written when no compatibility group is set.
                if (md.MethodicCmptGroup != null) methodic.IdMethodicCmptGroup = md.MethodicCmptGroup.Id;
                else methodic.IdMethodicCmptGroup = 0;
                                
                // For a new row the generated id is read back from methodic.Id on the next line.
                methodic.Save();

                // Every child save below uses md.Id as its owner, so at this point it must hold
                // the stored id. On a copy it now names the new row, and the source methodic is
                // left as it was.
                md.Id = methodic.Id;
            }

            // These collections decide what the second pass writes: either every item or only the
            // changed ones, as chosen below. Mixes, matrices, graphs and channel settings are not
            // in this set, because they are walked in full and filtered by their own savers.
            IEnumerable<ConfigurableParameterDescription> parameters;
            IEnumerable<ReagentDescription> reagents;
            IEnumerable<TestDescription> tests;
            IEnumerable<FilterFunctionParameterValueDescription> functionParametersValues;
            IEnumerable<long> biomaterialIds;
                        
            // When copying, every item is saved, not just the changed ones, so the new methodic
            // gets a full set of rows. Deletions are skipped because the source methodic keeps its
            // rows.
            if (isSaveAsNew)
            {
                // The full collections are used, so each child is inserted under the new methodic
                // id.
                parameters = md.ConfigurableParameters;
                reagents = md.Reagents;
                tests = md.Tests;
                functionParametersValues = md.FilterFunctionParameterValues;
                biomaterialIds = md.BiomaterialIds;
            }
            else
            {
                //сохранение конфигурируемых параметров
                parameters = md.ConfigurableParameters.ChangedItems;
                //сохранение реагентов
                reagents = md.Reagents.ChangedItems;
                //сохранение определяемых показателей
                tests = md.Tests.ChangedItems;
                //сохранение параметров функции фильтрации
                functionParametersValues = md.FilterFunctionParameterValues.ChangedItems;
                //сохранение биоматериалов
                biomaterialIds = md.BiomaterialIds.ChangedItems;

                //удаляем удаленные
                foreach (long id in md.BiomaterialIds.RemovedItems)
                {
                    // Links are removed by the methodic and biomaterial pair, because the editor
                    // tracks biomaterials by id only.
                    MethodicBiomaterial.Delete(mb => (mb.IdMethodic == md.Id) && (mb.IdBiomaterial == id));
                }

                // Deletes run before any save. A removed item with Id <= 0 was added and removed
                // again without ever being stored, so it has no row and is skipped.
                foreach (ChannelSettingsDescription csd in md.ChannelsSettings.RemovedItems)
                {
                    if (csd.Id > 0)
                    {
                        ChannelSetting.Delete(o => o.Id == csd.Id);
                    }
                }
                
                // Graphs are removed through GraphManager, which is given only the graph id.
                foreach (GraphDescription gd in md.Graphs.RemovedItems)
                {
                    if (gd.Id > 0)
                    {
                        GraphManager.Remove(gd.Id);
                    }
                }

                // Matrices are removed by id through their manager, before the tests and mixes
                // they refer to.
                foreach (ResultInterpretationMatrixDescription rimd in md.Matrixes.RemovedItems)
                {
                    if (rimd.Id > 0)
                    {
                        ResultInterpretationMatrixManager.Remove(rimd.Id);
                    }
                }

                // Tests are removed through TestManager after the matrices, and before reaction
                // mixes and reagents.
                foreach (TestDescription td in md.Tests.RemovedItems)
                {
                    if (td.Id > 0)
                    {
                        TestManager.Remove(td.Id);
                    }
                }

                // Mixes are removed through their manager by mix id.
                foreach (ReactionMixDescription rmd in md.ReactionMixes.RemovedItems)
                {
                    if (rmd.Id > 0)
                    {
                        ReactionMixManager.Remove(rmd.Id);
                    }
                }

                // Reagents, configurable parameters and filter values are deleted directly as
                // single rows by id.
                foreach (ReagentDescription rd in md.Reagents.RemovedItems)
                {
                    if (rd.Id > 0)
                    {
                        Reagent.Delete(r => r.Id == rd.Id);
                    }
                }

                foreach (ConfigurableParameterDescription cpd in md.ConfigurableParameters.RemovedItems)
                {
                    if (cpd.Id > 0)
                    {
                        ConfigurableParameter.Delete(cp => cp.Id == cpd.Id);
                    }
                }

                // Filter values follow the same Id > 0 rule.
                foreach (FilterFunctionParameterValueDescription ffpvd in md.FilterFunctionParameterValues.RemovedItems)
                {
                    if (ffpvd.Id > 0)
                    {
                        FilterFunctionParameterValue.Delete(ffp => ffp.Id == ffpvd.Id);
                    }
                }
            }

            //Сохраняем конфигурируемые параметры
            foreach (ConfigurableParameterDescription cpd in parameters)
            {
                // Parameters are saved first, and each takes md.Id as its owner. Description
                // objects are shared, so the new ids written back here are what the matrix
                // thresholds later store.
                SaveConfigurableParameter(cpd, md.Id, isSaveAsNew);
            }

            //сохраняем реагенты
            foreach (ReagentDescription rd in reagents)
            {
                // Reagents are saved before the matrices, because result columns write Reagent.Id.
                SaveReagent(md.Id, rd, isSaveAsNew);
            }

            //сохраняем реакционные смеси
            foreach (ReactionMixDescription rmd in md.ReactionMixes)
            {
                // Every mix is visited, because SaveReactionMix also writes channel changes when
                // the mix row itself is unchanged. Mixes and channels are saved before the
                // matrices, which write ReactionMix.Id and Channel.Id.
                SaveReactionMix(rmd, md.Id, isSaveAsNew);
            }

            // On a copy, each test gets a new row and td.Id switches to it. The function and the
            // matrices hold these same objects, so they write the new ids.
            foreach (TestDescription td in tests)
            {
                SaveTest(md.Id, td, isSaveAsNew);
            }

            // The function is saved only when one is attached. idResultCalculationFunctionRes,
            // when it has a value, becomes its resource link.
            if (md.ResultCalculationFunction != null)
            {
                SaveResultCalculationFunction(md.ResultCalculationFunction, md.Id, idResultCalculationFunctionRes, isSaveAsNew);
            }

            // All matrices are visited because nested records, columns and values can change
            // without the matrix being marked changed. SaveResultInterpretationMatrix decides for
            // itself what to write.
            foreach (ResultInterpretationMatrixDescription rimd in md.Matrixes)
            {                
                // The matrices come after tests, mixes, channels, reagents, parameters and
                // function results, so every id they write is already a stored id.
                SaveResultInterpretationMatrix(md.Id, rimd, isSaveAsNew);
            }

            // Every graph is visited, because SaveGraph checks its components even when the graph
            // row is unchanged.
            foreach (GraphDescription gd in md.Graphs)
            {
                SaveGraph(gd, md.Id, isSaveAsNew);
            }

            // Channel settings have no children, and SaveChannelSettings skips unchanged rows
            // itself.
            foreach (ChannelSettingsDescription csd in md.ChannelsSettings)
            {
                SaveChannelSettings(csd, md.Id, isSaveAsNew);
            }

            // Only changed values are passed in, or all of them on a copy.
            foreach (FilterFunctionParameterValueDescription ffpvd in functionParametersValues)
            {
                SaveFilterFunctionParameterValue(ffpvd, md.Id, isSaveAsNew);
            }

            // A link row is created only if none exists for this methodic and biomaterial pair, so
            // saving the same id twice does not duplicate it.
            foreach (long id in biomaterialIds)
            {
                // The lookup is by methodic and biomaterial pair. On a copy md.Id is already the
                // new id, so no row matches and a fresh link is inserted.
                MethodicBiomaterial mb = MethodicBiomaterial.SingleOrDefault(o => (o.IdMethodic == md.Id) && (o.IdBiomaterial == id));

                if (mb == null)
                {
                    mb = new MethodicBiomaterial();

                    mb.IdMethodic = md.Id;
                    mb.IdBiomaterial = id;

                    // The link row holds only the two ids.
                    mb.Save();
                }
            }
            
            // Reset runs after all child saves have stored their new ids, so the next save sees
            // only the edits made from here on.
            md.ResetToNonChanged();
            
            // On a copy this is the id of the new methodic row, not the source.
            return md.Id;
        }

        //Сохранит график
        public static Int64 SaveGraph(GraphDescription gd, Int64 idMethodic, bool isSaveAsNew)
        {
            // The graph row is written only when it is new, edited or copied. Its components are
            // still checked afterwards.
            if ((gd.Id <= 0) || (gd.IsChanged) || (isSaveAsNew))
            {
                // The same pattern runs through every saver here: on a copy a new entity is always
                // created. Otherwise the stored row is reused, or a new one is created if no row
                // has this id.
                Graph graph = !isSaveAsNew ?
                    Graph.SingleOrDefault(o => o.Id == gd.Id) ?? new Graph() :
                    new Graph();

                graph.Name1 = gd.Name1;
                graph.Name2 = gd.Name2;
                graph.Designation = gd.Designation;
                // The owner id is rewritten on every write, so on a copy the graph moves under the
                // new methodic.
                graph.IdMethodic = idMethodic;


                // For a new row the generated id is read back on the next line.
                graph.Save();

                // gd.Id must be the stored id before the components are saved, because each
                // component stores it as IdGraph.
                gd.Id = graph.Id;
            }

            IEnumerable<GraphComponentDescription> components;

            if (isSaveAsNew)
            {
                // On a copy every component is inserted under the new graph id.
                components = gd.Components;
            }
            else
            {
                // Components removed in the editor are deleted, and only changed ones are saved.
                // On a copy, all of them are inserted under the new graph.
                components = gd.Components.ChangedItems;

                foreach (GraphComponentDescription gcd in gd.Components.RemovedItems)
                {
                    // Removed components are deleted before saves, and only those that were ever
                    // stored (Id > 0).
                    if (gcd.Id > 0) DataAccess.Entities.GraphComponent.Delete(gc => gc.Id == gcd.Id);
                }
            }

            // SaveGraphComponent applies its own new, changed or copy check to each one.
            foreach (GraphComponentDescription gcd in components)
            {
                SaveGraphComponent(gcd, gd.Id, isSaveAsNew);
            }

            // Returns the stored graph id, which on a copy is the id of the new row.
            return gd.Id;
        }

        public static Int64 SaveGraphComponent(GraphComponentDescription gcd, Int64 idGraph, bool isSaveAsNew)
        {
            // Written when new, edited or copied. The row's IdGraph is set to idGraph, so on a
            // copy the component is attached to the new graph.
            if ((gcd.Id <= 0) || (gcd.IsChanged) || (isSaveAsNew))
            {
                // Without a copy, an Id with no matching row gives a new entity, so the component
                // is inserted.
                GraphComponent graphComponent = !isSaveAsNew ?
                    GraphComponent.SingleOrDefault(o => o.Id == gcd.Id) ?? new GraphComponent() :
                    new GraphComponent();

                graphComponent.Name1 = gcd.Name1;
                graphComponent.Name2 = gcd.Name2;
                graphComponent.Designation = gcd.Designation;
                graphComponent.Type = (int)gcd.Type;
                graphComponent.Thickness = (int)gcd.ThicknessType;
                graphComponent.DashType = (int)gcd.DashType;
                // The colour is stored as "A;R;G;B" in decimal bytes, which is the format
                // LoadGraphComponent parses. Example: opaque green is stored as "255;0;128;0".
                graphComponent.Color = String.Format("{0};{1};{2};{3}", 
                    gcd.StrokeColor.A, 
                    gcd.StrokeColor.R, 
                    gcd.StrokeColor.G, 
                    gcd.StrokeColor.B);
                // The owner id is written on every write.
                graphComponent.IdGraph = idGraph;

                graphComponent.Save();

                // The stored id is written back so that later saves update this row instead of
                // inserting.
                gcd.Id = graphComponent.Id;
            }

            return gcd.Id;
        }

        public static Int64 SaveResultInterpretationMatrix(Int64 methodicId, ResultInterpretationMatrixDescription rimd, bool isSaveAsNew)
        {
            
            // Same rule as for the methodic: only new, edited or copied matrices are written. The
            // child collections below are still walked either way, because a child can change
            // without marking the matrix itself as changed.
            if ((rimd.Id <= 0) || (rimd.IsChanged) || (isSaveAsNew))
            {
                //сохраняем матрицу обработки результатов

                ResultInterpretationMatrix mr = !isSaveAsNew ?
                    ResultInterpretationMatrix.SingleOrDefault(o => o.Id == rimd.Id) ?? new ResultInterpretationMatrix() :
                    new ResultInterpretationMatrix();

                // The owner id is rewritten on every write, so on a copy the matrix belongs to the
                // new methodic.
                mr.IdMethodic = methodicId;
                mr.Name = rimd.Name;
                // Written as 1 or 0. The loader reads any non-zero value as true.
                mr.IsForReagents = (rimd.IsForReagents) ? 1 : 0;

                mr.Save();

                // rimd.Id must hold the stored id before sources, result columns, records and
                // biomaterial links are saved, because all of them store it.
                rimd.Id = mr.Id;
            }

            IEnumerable<ResultIntepretationMatrixSourceDescription> sources;
            IEnumerable<ResultInterpretationMatrixResultColumnDescription> resultColumns;
            IEnumerable<MatrixBiomaterialTestDescription> biomaterialTests;

            // On a copy every child collection is saved in full under the new matrix id, and
            // nothing is deleted.
            if (isSaveAsNew)
            {
                // On a copy the full collections are used, so each child is inserted under the new
                // matrix id.
                sources = rimd.SourceData;
                resultColumns = rimd.ResultColumns;
                biomaterialTests = rimd.BiomaterialTests;
            }
            else
            {
                sources = rimd.SourceData.ChangedItems;
                resultColumns = rimd.ResultColumns.ChangedItems;
                biomaterialTests = rimd.BiomaterialTests.ChangedItems;

                // Removed biomaterial-test links are deleted by their own id.
                foreach (MatrixBiomaterialTestDescription bmt in rimd.BiomaterialTests.RemovedItems)
                {
                    MatrixBiomaterial.Delete(mb => mb.Id == bmt.Id);
                }

                // Deletes run in this order: records, whose values point at columns, go before the
                // columns, and clause columns, which point at sources, go before the sources.
                foreach (ResultInterpretationMatrixRecordDescription rmd in rimd.Records.RemovedItems)
                {
                    if (rmd.Id > 0)
                    {                        
                        ResultInterpretationMatrixRecordManager.Remove(rmd.Id);
                    }                    
                }

                // Clause columns are removed through their manager, by id only.
                foreach (ResultInterpretationMatrixClauseColumnDescription rmcd in rimd.ClauseColumns.RemovedItems)
                {
                    if (rmcd.Id > 0)
                    {
                        ResultInterpretationMatrixClauseColumnManager.Remove(rmcd.Id);
                    }
                }

                // Result columns are deleted as single rows by id, after the records whose values
                // refer to them.
                foreach (ResultInterpretationMatrixResultColumnDescription rmrcd in rimd.ResultColumns.RemovedItems)
                {
                    if (rmrcd.Id > 0)
                    {
                        MatrixResultColumn.Delete(mrc => mrc.Id == rmrcd.Id);
                    }
                }

                // Sources go last among the deletes, after the clause columns that refer to them.
                foreach (ResultIntepretationMatrixSourceDescription rimsd in rimd.SourceData.RemovedItems)
                {
                    if (rimsd.Id > 0)
                    {
                        MatrixSource.Delete(ms => ms.Id == rimsd.Id);
                    }
                }
            }

            // Sources are saved before clause columns, because SaveMatrixClauseColumn writes
            // clauseColumn.MatrixSource.Id and needs it to be the stored id.
            foreach (ResultIntepretationMatrixSourceDescription imsd in sources)
            {                
                // On a copy each source gets a new row, and its Id changes in place. The clause
                // columns share the source object, so they then write the new id.
                SaveMatrixSource(rimd.Id, imsd, isSaveAsNew);                
            }

            // Every clause column is passed in, and SaveMatrixClauseColumn filters them by its own
            // rule, which also looks at threshold changes.
            foreach (ResultInterpretationMatrixClauseColumnDescription mccd in rimd.ClauseColumns)
            {
                // Every clause column is passed in, so unlike sources and result columns they are
                // not limited to ChangedItems.
                SaveMatrixClauseColumn(mccd, isSaveAsNew);
            }

            foreach (ResultInterpretationMatrixResultColumnDescription imrcd in resultColumns)
            {
                // Result columns are saved before the records, so each result value reads the
                // stored column id.
                SaveMatrixResultColumn(rimd.Id, imrcd, isSaveAsNew);
            }

            // Every record is passed in, because a record with unchanged fields can still have
            // changed or removed clause and result values.
            foreach (ResultInterpretationMatrixRecordDescription rmd in rimd.Records)
            {
                // Records come after both kinds of column, because their values write column ids.
                SaveMatrixRecord(rimd.Id, rmd, isSaveAsNew);
            }

            foreach (MatrixBiomaterialTestDescription mbt in biomaterialTests)
            {
                // Links are never rewritten. A found row is left as it is, and only a missing row,
                // or every row on a copy, is inserted under rimd.Id.
                MatrixBiomaterial mb = !isSaveAsNew ? MatrixBiomaterial.SingleOrDefault( o => o.Id == mbt.Id ) : null;

                if (mb == null)
                {
                    // A new link row holds the matrix, biomaterial and test ids.
                    mb = new MatrixBiomaterial();

                    mb.IdMatrix = rimd.Id;
                    mb.IdBiomaterial = mbt.IdBiomaterial;
                    mb.IdTest = mbt.IdTest;

                    mb.Save();

                    // The stored id is written back so that the next save finds the row.
                    mbt.Id = mb.Id;
                }
            }

            // The matrix is reset only after all of its children are saved.
            rimd.ResetToNonChanged();
            return rimd.Id;
        }

        public static Int64 SaveMatrixRecord(Int64 matrixId, ResultInterpretationMatrixRecordDescription record, bool isSaveAsNew)
        {
            // The record row holds only its matrix id, so it is rewritten only when new, edited or
            // copied. The values below are handled separately.
            if ((record.Id <= 0) || (record.IsChanged) || (isSaveAsNew))
            {                
                // Without a copy, an Id with no matching row gives a new record, so it is
                // inserted.
                MatrixRecord mr = !isSaveAsNew ?
                    MatrixRecord.SingleOrDefault(o => o.Id == record.Id) ?? new MatrixRecord() :
                    new MatrixRecord();

                // The record row holds only its owner matrix id.
                mr.IdMatrix = matrixId;

                mr.Save();

                // record.Id must be set before the values, which store it as IdMatrixRecord.
                record.Id = mr.Id;
            }

            IEnumerable<ResultInterpretationMatrixClauseValueDescription> clauseValues;
            IEnumerable<ResultInterpretationMatrixResultValueDescription> resultValues;

            // On a copy every value is inserted under the new record id.
            if (isSaveAsNew)
            {
                clauseValues = record.RecordClauseValues;
                resultValues = record.RecordResultValues;
            }
            else
            {
                clauseValues = record.RecordClauseValues.ChangedItems;
                resultValues = record.RecordResultValues.ChangedItems;

                // Removed values are deleted before the saves. Values never stored (Id <= 0) are
                // skipped.
                foreach (ResultInterpretationMatrixClauseValueDescription rrcd in record.RecordClauseValues.RemovedItems)
                {
                    if (rrcd.Id > 0)
                    {                        
                        MatrixClauseValue.Delete(mcv => mcv.Id == rrcd.Id);
                    }
                }

                // Result values follow the same rule as clause values.
                foreach (ResultInterpretationMatrixResultValueDescription rrcd in record.RecordResultValues.RemovedItems)
                {
                    if (rrcd.Id > 0)
                    {                        
                        MatrixResultValue.Delete(mrv => mrv.Id == rrcd.Id);
                    }
                }
            }

            // Clause values are saved before result values. The two do not refer to each other.
            foreach (ResultInterpretationMatrixClauseValueDescription mcv in clauseValues)
            {
                SaveMatrixClauseValue(record.Id, mcv, isSaveAsNew);
            }

            // Each result value writes the stored id of its result column.
            foreach (ResultInterpretationMatrixResultValueDescription mrv in resultValues)
            {
                SaveMatrixResultValue(record.Id, mrv, isSaveAsNew);
            }

            // The record is reset after its values, so the next save starts from the current
            // state.
            record.ResetToNonChanged();
            return record.Id;
        }

        public static Int64 SaveMatrixClauseValue(Int64 matrixRecordId, ResultInterpretationMatrixClauseValueDescription clauseValue, bool isSaveAsNew)
        {
            // Written when new, edited or copied, under matrixRecordId, which on a copy is the new
            // record's id.
            if ((clauseValue.Id <= 0) || (clauseValue.IsChanged) || (isSaveAsNew))
            {
                // Without a copy, an Id with no matching row gives a new entity, so the value is
                // inserted.
                MatrixClauseValue mcv = !isSaveAsNew ?
                    MatrixClauseValue.SingleOrDefault(o => o.Id == clauseValue.Id) ?? new MatrixClauseValue() :
                    new MatrixClauseValue();

                // The owner record id is rewritten on every write.
                mcv.IdMatrixRecord = matrixRecordId;
                
                // When AvailableValue is null, an id already on an existing row is kept as it is.
                if (clauseValue.AvailableValue != null) mcv.IdAvailableValue = clauseValue.AvailableValue.Id;

                // ClauseValue is stored as given.
                mcv.ClauseValue = clauseValue.ClauseValue;
                // MatrixClauseColumn must be set. Its Id is read after the columns have been
                // saved.
                mcv.IdMatrixClauseColumn = clauseValue.MatrixClauseColumn.Id;

                mcv.Save();

                // The stored id is written back, and the value is reset so that it is not written
                // again until edited.
                clauseValue.Id = mcv.Id;
                
                clauseValue.ResetToNonChanged();
            }

            return clauseValue.Id;
        }

        public static Int64 SaveMatrixResultValue(Int64 matrixRecordId, ResultInterpretationMatrixResultValueDescription resultValue, bool isSaveAsNew)
        {
            // Same rule as for clause values: written only when new, edited or copied.
            if ((resultValue.Id <= 0) || (resultValue.IsChanged) || (isSaveAsNew))
            {
                MatrixResultValue mrv = !isSaveAsNew ?
                    MatrixResultValue.SingleOrDefault(o => o.Id == resultValue.Id) ?? new MatrixResultValue() :
                    new MatrixResultValue();

                // The owner record id is rewritten on every write.
                mrv.IdMatrixRecord = matrixRecordId;
                
                // As with clause values, a null AvailableValue leaves any existing id on the row
                // untouched.
                if (resultValue.AvailableValue != null) mrv.IdAvailableValue = resultValue.AvailableValue.Id;

                mrv.TestValue1 = resultValue.TestValue1;
                mrv.TestValue2 = resultValue.TestValue2;
                // MatrixResultColumn must be set, and its id is the one assigned when the result
                // columns were saved.
                mrv.IdMatrixResultColumn = resultValue.MatrixResultColumn.Id;

                // Written as 1 or 0. LoadMatrixResultValue reads only 1 as true.
                mrv.IsError = resultValue.IsError ? 1 : 0;
                mrv.ErrorComment1 = resultValue.ErrorComment1;
                mrv.ErrorComment2 = resultValue.ErrorComment2;

                // For a new row the generated id is read back on the next line.
                mrv.Save();

                resultValue.Id = mrv.Id;

                resultValue.ResetToNonChanged();
            }

            return resultValue.Id;
        }

        public static Int64 SaveMatrixResultColumn(Int64 matrixId, ResultInterpretationMatrixResultColumnDescription resultColumn, bool isSaveAsNew)
        {
            // Written when new, edited or copied. The column belongs to matrixId.
            if ((resultColumn.Id <= 0) || (resultColumn.IsChanged) || (isSaveAsNew))
            {
                MatrixResultColumn mrc = !isSaveAsNew ?
                    MatrixResultColumn.SingleOrDefault(o => o.Id == resultColumn.Id) ?? new MatrixResultColumn() :
                    new MatrixResultColumn();

                // The owner matrix id is rewritten on every write.
                mrc.IdMatrix = matrixId;
                
                // A null Reagent keeps whatever reagent id the row already has.
                if (resultColumn.Reagent != null) mrc.IdReagent = resultColumn.Reagent.Id;                
                // Test is required here, while Reagent is optional.
                mrc.IdTest = resultColumn.Test.Id;
                // IdMatrixAutoFill is written through as a raw id.
                mrc.IdMatrixAutoFill = resultColumn.IdMatrixAutoFill;

                mrc.Save();

                resultColumn.Id = mrc.Id;

                // The column is reset only when written. An unchanged column is left as it was.
                resultColumn.ResetToNonChanged();
            }

            return resultColumn.Id;
        }

        public static Int64 SaveMatrixClauseColumn(ResultInterpretationMatrixClauseColumnDescription clauseColumn, bool isSaveAsNew)
        {
            // A clause column is also rewritten when either threshold is new or edited, even if
            // the column itself is unchanged. Only this path saves thresholds, and the column has
            // to point to their ids.
            if ((clauseColumn.Id <= 0) || (clauseColumn.IsChanged) || (isSaveAsNew) || ((clauseColumn.NegativeThreasholdValue != null) && ((clauseColumn.NegativeThreasholdValue.Id <= 0) || (clauseColumn.NegativeThreasholdValue.IsChanged))) || ((clauseColumn.PositiveThreasholdValue != null) && ((clauseColumn.PositiveThreasholdValue.Id <= 0) || (clauseColumn.PositiveThreasholdValue.IsChanged))))
            {
                // Without a copy, the stored row is read first, so its current threshold ids can
                // be compared below.
                MatrixClauseColumn mcc = !isSaveAsNew ?
                    MatrixClauseColumn.SingleOrDefault(o => o.Id == clauseColumn.Id) ?? new MatrixClauseColumn() :
                    new MatrixClauseColumn();

                // Channel and ReactionMix ids are written only when set. A null reference keeps
                // the row's existing id.
                if (clauseColumn.Channel != null) mcc.IdChannel = clauseColumn.Channel.Id;

                // On a copy this is the new source's id, because sources were saved first and
                // share this object.
                mcc.IdMatrixSource = clauseColumn.MatrixSource.Id;

                // These hold the ids of threshold rows that the column stops referencing: either
                // the threshold was replaced by one with a different id, or it was cleared. They
                // are deleted only after the column has been saved with the new ids.
                Int64? idOldNegativeThreasholdValue = null;
                Int64? idOldPositiveThreasholdValue = null;

                //Сохранение пороговых значений                
                if (clauseColumn.NegativeThreasholdValue != null)
                {
                    // On a copy, mcc is a new entity with no threshold id, so the "old" id
                    // recorded here is null and nothing gets deleted from the source.
                    if (mcc.IdNegativeThreasholdValue != clauseColumn.NegativeThreasholdValue.Id)
                        idOldNegativeThreasholdValue = mcc.IdNegativeThreasholdValue; 
                    // Example: the row points to threshold 7 and the description holds a new
                    // threshold with Id 0. Since 7 != 0, 7 is remembered as the old id, the new
                    // threshold is saved and its id is stored here, and row 7 is deleted after the
                    // column is saved. If the description still holds threshold 7, nothing is
                    // marked for deletion.
                    mcc.IdNegativeThreasholdValue = SaveMatrixThreasholdValue(clauseColumn.NegativeThreasholdValue, isSaveAsNew);
                }
                else
                {
                    // Clearing a threshold: the stored id, if any, is remembered for deletion, and
                    // the column's reference becomes null.
                    if (mcc.IdNegativeThreasholdValue.HasValue)
                        idOldNegativeThreasholdValue = mcc.IdNegativeThreasholdValue;

                    // The reference is cleared before the save, so the column no longer points at
                    // the row that is about to be deleted.
                    mcc.IdNegativeThreasholdValue = null;
                }
                if (clauseColumn.PositiveThreasholdValue != null)
                {
                    // The positive threshold follows the same rule as the negative one.
                    if (mcc.IdPositiveThreasholdValue != clauseColumn.PositiveThreasholdValue.Id)
                        idOldPositiveThreasholdValue = mcc.IdPositiveThreasholdValue; 
                    // SaveMatrixThreasholdValue returns the stored id, which is new if the
                    // threshold was new or copied.
                    mcc.IdPositiveThreasholdValue = SaveMatrixThreasholdValue(clauseColumn.PositiveThreasholdValue, isSaveAsNew);
                }
                else
                {
                    // A stored positive id with no threshold in the description is deleted below.
                    if (mcc.IdPositiveThreasholdValue.HasValue)
                        idOldPositiveThreasholdValue = mcc.IdPositiveThreasholdValue;

                    mcc.IdPositiveThreasholdValue = null;
                }

                
                // Written only when a mix is set. Otherwise the row keeps its existing mix id.
                if (clauseColumn.ReactionMix != null) mcc.IdReactionMix = clauseColumn.ReactionMix.Id;


                // ChannelName is written as given.
                mcc.ChannelName = clauseColumn.ChannelName;

                // The column is saved before the old thresholds are deleted, so the stored column
                // never points at a deleted threshold row.
                mcc.Save();

                // The stored id is written back so that later saves update this row.
                clauseColumn.Id = mcc.Id;

                
                
                //Удаление старых пороговых значений
                if (idOldPositiveThreasholdValue.HasValue)
                    DataAccess.Entities.MatrixClauseColumnThreasholdValue.Delete(o => o.Id == idOldPositiveThreasholdValue.Value);
                // Both old thresholds are deleted only after the column save succeeded.
                if (idOldNegativeThreasholdValue.HasValue)
                    DataAccess.Entities.MatrixClauseColumnThreasholdValue.Delete(o => o.Id == idOldNegativeThreasholdValue.Value);
                

                // The thresholds were reset by SaveMatrixThreasholdValue, and now the column is
                // reset too.
                clauseColumn.ResetToNonChanged();
            }

            return clauseColumn.Id;
        }

        public static Int64 SaveMatrixThreasholdValue(ThreasholdValueDescription threasholdValue, bool isSaveAsNew)
        {
            // Called only from SaveMatrixClauseColumn. The returned id is what the column stores.
            if ((threasholdValue.Id <= 0) || (threasholdValue.IsChanged) || (isSaveAsNew))
            {
                // Without a copy, an Id with no matching row gives a new entity, so the threshold
                // is inserted.
                MatrixClauseColumnThreasholdValue mctv = !isSaveAsNew ?
                    MatrixClauseColumnThreasholdValue.SingleOrDefault(o => o.Id == threasholdValue.Id) ?? new MatrixClauseColumnThreasholdValue() :
                    new MatrixClauseColumnThreasholdValue();

                // Each reference is written only when it is set. A null reference keeps the row's
                // existing id.
                if (threasholdValue.ConfigurableParameter != null) mctv.IdConfigurableParameter = threasholdValue.ConfigurableParameter.Id;
                if (threasholdValue.ResultFunctionParameter != null) mctv.IdResultFunctionParameter = threasholdValue.ResultFunctionParameter.Id;
                // The literal value is written on every write.
                mctv.ThreasholdValue = threasholdValue.ThreasholdValue;

                mctv.Save();

                // The caller stores this id in the column's threshold reference.
                threasholdValue.Id = mctv.Id;

                threasholdValue.ResetToNonChanged();
            }

            return threasholdValue.Id;
        }

        public static Int64 SaveMatrixSource(Int64 matrixId, ResultIntepretationMatrixSourceDescription sourceData, bool isSaveAsNew)
        {
            if ((sourceData.Id <= 0) || (sourceData.IsChanged) || (isSaveAsNew))
            {
                // Without a copy, an Id with no matching row gives a new entity, so the source is
                // inserted.
                MatrixSource ms = !isSaveAsNew ?
                    MatrixSource.SingleOrDefault(o => o.Id == sourceData.Id) ?? new MatrixSource() :
                    new MatrixSource();

                // The owner matrix id is rewritten on every write.
                ms.IdMatrix = matrixId;                
                // Stored as a name, which is how LoadMatrixSource matches it against the device
                // values.
                ms.DeviceResultName = sourceData.DeviceResultName;                

                // Here a null reference is written as null and clears the stored id, unlike the
                // Reagent or AvailableValue links above, which keep their old id.
                ms.IdResultFunctionParameter = (sourceData.ResultFunctionParameter != null) ? sourceData.ResultFunctionParameter.Id : (long?)null;
                ms.IdTest = (sourceData.Test != null) ? sourceData.Test.Id : (long?)null;

                // For a new row the generated id is read back on the next line.
                ms.Save();

                sourceData.Id = ms.Id;

                sourceData.ResetToNonChanged();
            }

            return sourceData.Id;
        }

        public static Int64 SaveResultCalculationFunction(ResultCalculationFunctionDescription rcfd, Int64 idMethodic, Int64? idResultCalculationFunctionRes, bool isSaveAsNew)
        {
            if ((rcfd.Id <= 0) || (rcfd.IsChanged) || (isSaveAsNew))
            {
                // Without a copy, an Id with no matching row gives a new entity, so the function
                // is inserted.
                ResultCalculationFunction function = !isSaveAsNew ?
                    ResultCalculationFunction.SingleOrDefault(o => o.Id == rcfd.Id) ?? new ResultCalculationFunction() :
                    new ResultCalculationFunction();                

                // A null resource id keeps the stored resource link.
                if (idResultCalculationFunctionRes.HasValue) function.IdResource = idResultCalculationFunctionRes;
                // The owner methodic id is rewritten on every write.
                function.IdMethodic = idMethodic;

                function.Save();

                rcfd.Id = function.Id;
            }

            // Calculated tests are linked by pointing each test row to this function. This runs on
            // every save, so it needs the test rows to exist already, which is why SaveMethodic
            // saves tests before the function.
            foreach (TestDescription td in rcfd.CalculatedTests)
            {
                // Test rows are looked up by the id on the description, which on a copy is already
                // the new test's id.
                DataAccess.Entities.Test test = DataAccess.Entities.Test.SingleOrDefault(o => o.Id == td.Id);
                if (test != null)
                {
                    // The function id is written into each test row, whichever methodic the
                    // function belongs to.
                    test.IdResultCalculationFunction = rcfd.Id;
                    test.Save();
                }
            }

            IEnumerable<ResultCalculationFunctionResultDescription> results;

            // When saving edits, removed result parameters are deleted before the changed ones are
            // written. On a copy, all parameters are inserted under the new function id.
            if (isSaveAsNew)
            {
                // On a copy every result parameter is inserted under the new function id.
                results = rcfd.CalculatedResults;
            }
            else
            {
                // Otherwise only changed parameters are written.
                results = rcfd.CalculatedResults.ChangedItems;

                // Removed parameters with Id <= 0 were never stored and are skipped.
                foreach (ResultCalculationFunctionResultDescription rcfrd in rcfd.CalculatedResults.RemovedItems)
                {
                    if (rcfrd.Id > 0)
                    {                        
                        DataAccess.Entities.ResultFunctionParameter.Delete(rfp => rfp.Id == rcfrd.Id);
                    }
                }
            }

            // Each parameter stores rcfd.Id, which must be the stored function id at this point.
            foreach (ResultCalculationFunctionResultDescription rcfrd in results)
            {
                SaveResultCalculationFunctionResult(rcfrd, rcfd.Id, isSaveAsNew);
            }

            // The function is reset only after its tests and parameters are handled.
            rcfd.ResetToNonChanged();

            return rcfd.Id;
        }

        public static Int64 SaveResultCalculationFunctionResult(ResultCalculationFunctionResultDescription rcfrd, Int64 idFunction, bool isSaveAsNew)
        {
            if ((rcfrd.Id <= 0) || (rcfrd.IsChanged) || (isSaveAsNew))
            {
                // Without a copy, an Id with no matching row gives a new entity, so the parameter
                // is inserted.
                ResultFunctionParameter rfp = !isSaveAsNew ?
                    ResultFunctionParameter.SingleOrDefault(o => o.Id == rcfrd.Id) ?? new ResultFunctionParameter() :
                    new ResultFunctionParameter();

                rfp.Designation = rcfrd.Designation;
                // The owner function id is rewritten on every write.
                rfp.IdResultCalculationFunction = idFunction;
                rfp.Type = (int)rcfrd.ParameterType;
                // The four flags are written as 1 or 0. The loader reads any non-zero value as
                // true.
                rfp.IsForEachPoint = rcfrd.IsForEachPoint ? 1 : 0;
                rfp.IsForEachChannel = rcfrd.IsForEachChannel ? 1 : 0;
                rfp.IsForEachSample = rcfrd.IsForEachSample ? 1 : 0;
                rfp.IsShowWithResults = rcfrd.IsShowWithResults ? 1 : 0;
                rfp.Name1 = rcfrd.Name1;
                rfp.Name2 = rcfrd.Name2;

                rfp.Save();

                // The stored id is written back, so matrix sources and thresholds that share this
                // object write the right id.
                rcfrd.Id = rfp.Id;

                rcfrd.ResetToNonChanged();
            }

            return rcfrd.Id;
        }

        public static Int64 SaveFilterFunctionParameterValue(FilterFunctionParameterValueDescription ffpvd, Int64 idMethodic, bool isSaveAsNew)
        {
            if ((ffpvd.Id <= 0) || (ffpvd.IsChanged) || (isSaveAsNew))
            {
                // Without a copy, an Id with no matching row gives a new entity, so the value is
                // inserted.
                FilterFunctionParameterValue ffpv = !isSaveAsNew ?
                    FilterFunctionParameterValue.SingleOrDefault(o => o.Id == ffpvd.Id) ?? new FilterFunctionParameterValue() :
                    new FilterFunctionParameterValue();

                // IdParameter is written as the raw parameter id carried on the description.
                ffpv.IdFilterFunctionParameter = ffpvd.IdParameter;
                ffpv.IdMethodic = idMethodic;
                // The value is stored as given.
                ffpv.Value = ffpvd.ParameterValue;

                ffpv.Save();

                ffpvd.Id = ffpv.Id;
                
                ffpvd.ResetToNonChanged();
            }

            return ffpvd.Id;
        }
        /// <summary>
        /// Сохраняет конфигурируемый параметр методики
        /// </summary>
        /// <param name="cpd">Конфигурируемый параметр (описание)</param>
        /// <param name="idMethodic">id методики, с которой связан параметр</param>
        /// <returns>id сохраненного параметра</returns>
        public static Int64 SaveConfigurableParameter(ConfigurableParameterDescription cpd, Int64 idMethodic, bool isSaveAsNew)
        {
            if ((cpd.Id <= 0) || (cpd.IsChanged) || (isSaveAsNew))
            {
                // Without a copy, an Id with no matching row gives a new entity, so the parameter
                // is inserted.
                ConfigurableParameter cp = !isSaveAsNew ?
                    ConfigurableParameter.SingleOrDefault(o => o.Id == cpd.Id) ?? new ConfigurableParameter() :
                    new ConfigurableParameter();

                cp.Name1 = cpd.Name1;
                cp.Name2 = cpd.Name2;
                // The enum is written back as its int value.
                cp.Type = (int)cpd.ParameterType;
                cp.Designation = cpd.Designation;
                // The owner methodic id is rewritten on every write.
                cp.IdMethodic = idMethodic;
                // Written as 1 or 0. The loader reads any non-zero value as true.
                cp.IsSerieValue = cpd.IsSerieValue ? 1 : 0;
                cp.Value = cpd.Value;

                cp.Save();

                cpd.Id = cp.Id;

                cpd.ResetToNonChanged();
            }

            return cpd.Id;
        }

        /// <summary>
        /// Сохраняет реагент
        /// </summary>
        /// <param name="idMethodic">id методики, с которой связан реагент</param>
        /// <param name="rd">Реагент</param>
        /// <returns>id сохраненного реагента</returns>
        public static Int64 SaveReagent(Int64 idMethodic, ReagentDescription rd, bool isSaveAsNew)
        {
            if ((rd.Id <= 0) || (rd.IsChanged) || (isSaveAsNew))
            {
                // Without a copy, an Id with no matching row gives a new entity, so the reagent is
                // inserted.
                Reagent r = !isSaveAsNew ?
                    Reagent.SingleOrDefault(o => o.Id == rd.Id) ?? new Reagent() :
                    new Reagent();
                
                r.Name1 = rd.Name1;
                r.Name2 = rd.Name2;
                r.IdMethodic = idMethodic;
                // Type and Constraint are written back as the ints their enums hold.
                r.Type = (int)rd.Type;
                r.Designation = rd.Designation;                
                // The description's Constraint is stored in the RequireConstraint column.
                r.RequireConstraint = (int)rd.Constraint;

                r.Save();

                rd.Id = r.Id;

                rd.ResetToNonChanged();
            }
            return rd.Id;
        }

        /// <summary>
        /// Сохранение канала
        /// </summary>
        /// <param name="idReactionMix">id реакционной смеси, с которой связан канал</param>
        /// <param name="cd">Канал</param>
        /// <returns>id сохраненного канала</returns>
        public static Int64 SaveChannel(Int64 idReactionMix, ChannelDescription cd, bool isSaveAsNew)
        {
            if ((cd.Id <= 0) || (cd.IsChanged) || (isSaveAsNew))
            {
                // Without a copy, an Id with no matching row gives a new entity, so the channel is
                // inserted.
                Channel c = !isSaveAsNew ?
                    Channel.SingleOrDefault(o => o.Id == cd.Id) ?? new Channel() :
                    new Channel();

                c.Name = cd.Name;
                // Each channel row stores its mix id, so idReactionMix must be the mix's stored
                // id.
                c.IdReactionMix = idReactionMix;
                c.CalibrationPriority = cd.CalibrationPriority;
                c.ChannelBinding = cd.ChannelBinding;
                // Written as 1 or 0. The loader reads any non-zero value as true.
                c.IsVKO = cd.IsVKO ? 1 : 0;

                c.Save();

                cd.Id = c.Id;
                
                cd.ResetToNonChanged();
            }

            return cd.Id;
        }

        /// <summary>
        /// Сохранение настроек каналов
        /// </summary>
        /// <param name="csd">Настройки канала</param>
        /// <param name="methodicId">id методики, с которой связаны настройки</param>
        /// <returns>id сохраненных настроек</returns>
        public static Int64 SaveChannelSettings(ChannelSettingsDescription csd, Int64 methodicId, bool isSaveAsNew)
        {
            if ((csd.Id <= 0) || (csd.IsChanged) || (isSaveAsNew))
            {
                // Without a copy, an Id with no matching row gives a new entity, so the settings
                // row is inserted.
                ChannelSetting cs = !isSaveAsNew ?
                    ChannelSetting.SingleOrDefault(o => o.Id == csd.Id) ?? new ChannelSetting() :
                    new ChannelSetting();

                cs.ChannelName = csd.ChannelName;
                cs.CalculationSettings = csd.CalculationSettings;
                // The owner methodic id is rewritten on every write.
                cs.IdMethodic = methodicId;

                cs.Save();

                csd.Id = cs.Id;

                csd.ResetToNonChanged();
            }

            return csd.Id;
        }

        /// <summary>
        /// Сохранение реакционной смеси
        /// </summary>
        /// <param name="rmd">Реакционная смесь</param>
        /// <param name="idMethodic">id методики, с которой связаны реакционные смеси</param>
        /// <returns>id сохраненной реакционной смеси</returns>
        public static Int64 SaveReactionMix(ReactionMixDescription rmd, Int64 idMethodic, bool isSaveAsNew)
        {
            if ((rmd.Id <= 0) || (rmd.IsChanged) || (isSaveAsNew))
            {
                // Without a copy, an Id with no matching row gives a new entity, so the mix is
                // inserted.
                ReactionMix rm = !isSaveAsNew ?
                    ReactionMix.SingleOrDefault(o => o.Id == rmd.Id) ?? new ReactionMix() :
                    new ReactionMix();

                rm.Name1 = rmd.Name1;
                rm.Name2 = rmd.Name2;
                rm.Designation = rmd.Designation;
                // The owner methodic id is rewritten on every write.
                rm.IdMethodic = idMethodic;

                rm.Save();

                rmd.Id = rm.Id;
            }
            // Channels are saved after the mix, because each channel row stores the mix id.
            IEnumerable<ChannelDescription> channels;

            // On a copy every channel is inserted under the new mix id. Because matrix clause
            // columns share these channel objects, they then write the new channel ids.
            if (isSaveAsNew)
            {
                channels = rmd.Channels;
            }
            else
            {
                // Otherwise only changed channels are written.
                channels = rmd.Channels.ChangedItems;

                foreach (ChannelDescription rcd in rmd.Channels.RemovedItems)
                {
                    // Removed channels that were never stored (Id <= 0) are skipped.
                    if (rcd.Id > 0) Channel.Delete(c => (c.Id == rcd.Id));
                }
            }

            // rmd.Id is the stored mix id at this point.
            foreach (ChannelDescription cd in channels)
            {
                SaveChannel(rmd.Id, cd, isSaveAsNew);
            }

            // The mix is reset after its channels, so later saves see only new edits.
            rmd.ResetToNonChanged();

            return rmd.Id;
        }

        public static Int64 SaveTest(Int64 idMethodic, TestDescription td, bool isSaveAsNew)
        {
            // The test row is written only when new, edited or copied. The available values have
            // their own check below.
            if ((td.Id <= 0) || (td.IsChanged) || (isSaveAsNew))
            {
                // Without a copy, an Id with no matching row gives a new entity, so the test is
                // inserted.
                DataAccess.Entities.Test t = !isSaveAsNew ? 
                    DataAccess.Entities.Test.SingleOrDefault(o => o.Id == td.Id) ?? new DataAccess.Entities.Test() :
                    new DataAccess.Entities.Test();

                t.Name1 = td.Name1;
                t.Name2 = td.Name2;
                t.Designation = td.Designation;
                t.Unit1 = td.Unit1;
                t.Unit2 = td.Unit2;
                t.Type = (int)td.TestType;
                // The owner methodic id is rewritten on every write.
                t.IdMethodic = idMethodic;

                t.Save();

                // td.Id must be the stored id before the available value links are rebuilt,
                // because each link row stores it.
                td.Id = t.Id;
            }

            // The available values of a test are replaced as a whole: the old link rows are
            // deleted and the full current list is inserted again. This happens only when the list
            // changed or the test is being copied.
            if ((td.AvailableValues.ChangedItems.Count > 0) || (td.AvailableValues.RemovedItems.Count > 0) || (isSaveAsNew))
            {
                // On a copy the new test has no link rows yet, so there is nothing to delete.
                if (!isSaveAsNew) TestAvailableValue.Delete(o => o.IdTest == td.Id);

                // Every value in the current list gets a new link row. For example, three values
                // give exactly three rows for this test after the delete.
                foreach (EnumerableValueDescription availableValue in td.AvailableValues)
                {
                    // The link keeps the per-test Designation together with the enumerable value
                    // id. The enumerable value rows themselves are not written here.
                    TestAvailableValue tav = new TestAvailableValue()
                    {
                        Designation = availableValue.Designation,
                        IdEnumerableValue = availableValue.Id,
                        IdTest = td.Id
                    };

                    tav.Save();
                }
            }
            

            // The reset also clears the available value lists, so the next save rebuilds the links
            // only if they change again.
            td.ResetToNonChanged();

            return td.Id;
        }

        #endregion
    }
}
