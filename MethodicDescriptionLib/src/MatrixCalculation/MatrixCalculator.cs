/*
 * Evaluates result-interpretation matrices against a run's measured values and fills the matching
 * string and enum test results into each sample's and reagent's EndResult. The public Calculate
 * builds a Calculation, which groups samples by biomaterial, puts reagents in a group of their
 * own, and registers each matrix with the groups it applies to. Each group then builds, for every
 * sample, a map from clause column id to a short string: a threshold sign, an enum designation or
 * nothing. That map walks a tree of the matrix records to select one record. The selected record's
 * result values are written back into the same EndResult objects that the returned ResultContext
 * holds, so results are changed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MethodicDescriptionLib;
using CalculationLib;
using Wintellect.PowerCollections;
using DeviceDriverLib;

namespace MethodicDescriptionLib.MatrixCalculation
{
    /// <summary>
    /// Entry point only; all state lives in the nested classes and is created afresh for each call
    /// to Calculate.
    /// </summary>
    public class MatrixCalculator
    {
        /// <summary>
        /// Pairs one measured sample or reagent with the EndResult its test results are read from
        /// and written to, and keeps the clause values gathered for it per matrix.
        /// </summary>
        private class SampleCalculation
        {
            private MeasureContext measureContext=null;
            private EndResult endResult=null;
            /// <summary>
            /// Keyed by matrix id, then by clause column id; CalculateMatrix replaces the inner map
            /// on each evaluation, so values never carry over from an earlier run of the same
            /// matrix.
            /// </summary>
            private Dictionary<long, Dictionary<long, string>> matrixSourceValues=new Dictionary<long,Dictionary<long,string>>();

            public SampleCalculation(MeasureContext sample, EndResult endResult)
            {
                this.measureContext = sample;
                this.endResult      = endResult;
            }

            public MeasureContext MeasureContext
            {
                get
                {
                    return measureContext;
                }
            }

            public EndResult EndResult
            {
                get
                {
                    return endResult;
                }
            }

            public Dictionary<long, Dictionary<long, string>> MatrixSourceValues
            {
                get
                {
                    return matrixSourceValues;
                }
            }
        }

        /// <summary>
        /// Evaluates every matrix registered for one group of samples (one biomaterial, or all
        /// reagents) over all samples of that group.
        /// </summary>
        private class BiomaterialCalculation
        {
            private Calculation parent;
            /// <summary>
            /// These ids are the tests produced by the result calculation function. Their matrices
            /// are never evaluated from Calculate; their results, and those of the matrices in this
            /// group, are the ones a clause column may read back as a source.
            /// </summary>
            private Set<long> calculatedTestIds=new Set<long>();
            /// <summary>
            /// Keyed by test id; one MatrixCalculation can sit under several ids when a matrix
            /// lists several tests for the same group.
            /// </summary>
            private Dictionary<long, MatrixCalculation> matrixCalculations = new Dictionary<long, MatrixCalculation>();
            /// <summary>
            /// Samples in the order they were added; every fill step loops over this list, so each
            /// sample gets its own source values.
            /// </summary>
            private List<SampleCalculation> samples = new List<SampleCalculation>();

            /// <summary>
            /// Takes the calculated test ids from the methodic's result calculation function; when
            /// there is none the set stays empty and every registered matrix is evaluated.
            /// </summary>
            public BiomaterialCalculation(Calculation parent, MethodicDescription methodic)
            {
                this.parent=parent;

                if (methodic.ResultCalculationFunction != null)
                {
                    foreach (TestDescription test in methodic.ResultCalculationFunction.CalculatedTests)
                    {
                        calculatedTestIds.Add(test.Id);
                    }
                }
            }

            public Calculation Parent
            {
                get
                {
                    return parent;
                }
            }

            public void AddSample(MeasureContext sample, EndResult endResult)
            {
                samples.Add(new SampleCalculation(sample, endResult));
            }

            /// <summary>
            /// Throws when a second matrix is registered for the same test within this group, since
            /// a test result may come from only one matrix.
            /// </summary>
            public void AddMatrix(MatrixCalculation matrixCalculation, TestDescription test)
            {
                if (matrixCalculations.ContainsKey(test.Id))
                    throw new Exception(string.Format("Duplicate matrixes for test \"{0}\".", test.Designation));

                matrixCalculations.Add(test.Id, matrixCalculation);
            }

            /// <summary>
            /// Iterates over the registered matrices, skipping any filed under a test id the result
            /// calculation function already produced; a matrix filed under two ids is evaluated
            /// once per id, each time rebuilding its source values.
            /// </summary>
            public void Calculate()
            {
                foreach (KeyValuePair<long, MatrixCalculation> pair in matrixCalculations)
                {
                    if (!calculatedTestIds.Contains(pair.Key))
                        CalculateMatrix(pair.Value);
                }
            }

            /// <summary>
            /// Resolves a threshold in priority order: a fixed value first, then the configurable
            /// parameter looked up in the series values and then in the constant values; null when
            /// the description is null or nothing matches.
            /// </summary>
            private double? GetThreasholdValue(ThreasholdValueDescription threasholdValue)
            {
                if (threasholdValue != null)
                {
                    if (threasholdValue.ThreasholdValue != null)
                    {
                        return threasholdValue.ThreasholdValue.Value;
                    }
                    else if (threasholdValue.ConfigurableParameter != null)
                    {
                        // Series values win over constants when both hold the same designation;
                        // the boxed object is unboxed straight to double.
                        if (parent.SerieValues.ContainsKey(threasholdValue.ConfigurableParameter.Designation))
                        {
                            double result=(double)(parent.SerieValues[threasholdValue.ConfigurableParameter.Designation]);
                            return result;
                        }
                        else if (parent.ConstantValues.ContainsKey(threasholdValue.ConfigurableParameter.Designation))
                        {
                            double result = (double)(parent.ConstantValues[threasholdValue.ConfigurableParameter.Designation]);
                            return result;
                        }
                    }
                }

                return null;
            }

            /// <summary>
            /// Reads the device value at reaction mix, then channel, then value designation in the
            /// sample's measured points; the column gets a value only if all three levels exist.
            /// </summary>
            private void FillDeviceValue(Dictionary<long, string> sourceValues, ResultInterpretationMatrixClauseColumnDescription clauseColumn, MeasureContext measureContext,
                double? negativeThreasholdValue, double? positiveThreasholdValue)
            {
                if (   measureContext.Points.ContainsKey(clauseColumn.ReactionMix.Designation)
                    && measureContext.Points[clauseColumn.ReactionMix.Designation].Channels.ContainsKey(clauseColumn.Channel.Name)
                    && measureContext.Points[clauseColumn.ReactionMix.Designation].Channels[clauseColumn.Channel.Name].Values.ContainsKey(clauseColumn.MatrixSource.DeviceValue.Designation))
                {
                    object deviceValue=measureContext.Points[clauseColumn.ReactionMix.Designation].Channels[clauseColumn.Channel.Name].Values[clauseColumn.MatrixSource.DeviceValue.Designation];

                    // Any non-double value leaves the column empty, so FindRecord returns null for
                    // this sample and no result is written.
                    if (deviceValue is double)
                        sourceValues.Add(clauseColumn.Id, ConvertValueWithThreasholds((double)deviceValue, negativeThreasholdValue, positiveThreasholdValue));
                }
            }

            /// <summary>
            /// Used for parameters given per point and per channel: reads the result under the
            /// column's reaction mix and then its Channel.Name, and adds nothing if either level is
            /// missing.
            /// </summary>
            private void FillCalcFunctionParameterForMixAndPoint(Dictionary<long, string> sourceValues, ResultInterpretationMatrixClauseColumnDescription clauseColumn, AdditionalResultsContext endResult,
                double? negativeThreasholdValue, double? positiveThreasholdValue)
            {

                if (endResult.AdditionalMixResults.ContainsKey(clauseColumn.ReactionMix.Designation))
                {
                    AdditionalResultForMix resultForMix=endResult.AdditionalMixResults[clauseColumn.ReactionMix.Designation];

                    if (resultForMix.ChannelResults.ContainsKey(clauseColumn.Channel.Name))
                    {
                        AdditionalResultForChannel resultForChannel=resultForMix.ChannelResults[clauseColumn.Channel.Name];

                        if (resultForChannel.Results.ContainsKey(clauseColumn.MatrixSource.ResultFunctionParameter.Designation))
                        {
                            sourceValues.Add(clauseColumn.Id, ConvertValueWithThreasholds((double)resultForChannel.Results[clauseColumn.MatrixSource.ResultFunctionParameter.Designation],
                                                                                                 negativeThreasholdValue, positiveThreasholdValue));
                        }
                    }
                }
            }

            /// <summary>
            /// Used for per-point parameters that are not per channel: reads the mix-level
            /// ResultsForMix, ignoring the channel.
            /// </summary>
            private void FillCalcFunctionParameterForMix(Dictionary<long, string> sourceValues, ResultInterpretationMatrixClauseColumnDescription clauseColumn, AdditionalResultsContext endResult,
                double? negativeThreasholdValue, double? positiveThreasholdValue)
            {

                if (endResult.AdditionalMixResults.ContainsKey(clauseColumn.ReactionMix.Designation))
                {
                    AdditionalResultForMix resultForMix = endResult.AdditionalMixResults[clauseColumn.ReactionMix.Designation];

                    if (resultForMix.ResultsForMix.ContainsKey(clauseColumn.MatrixSource.ResultFunctionParameter.Designation))
                    {
                        sourceValues.Add(clauseColumn.Id, ConvertValueWithThreasholds((double)resultForMix.ResultsForMix[clauseColumn.MatrixSource.ResultFunctionParameter.Designation],
                                                                                             negativeThreasholdValue, positiveThreasholdValue));
                    }
                }
            }

            /// <summary>
            /// Used for per-channel parameters that are not per point; unlike the per-point variant
            /// it keys by the column's ChannelName string rather than Channel.Name.
            /// </summary>
            private void FillCalcFunctionParameterForChannel(Dictionary<long, string> sourceValues, ResultInterpretationMatrixClauseColumnDescription clauseColumn, AdditionalResultsContext endResult,
                double? negativeThreasholdValue, double? positiveThreasholdValue)
            {

                if (endResult.AdditionalChannelResults.ContainsKey(clauseColumn.ChannelName))
                {
                    AdditionalResultForChannel resultForChannel = endResult.AdditionalChannelResults[clauseColumn.ChannelName];

                    if (resultForChannel.Results.ContainsKey(clauseColumn.MatrixSource.ResultFunctionParameter.Designation))
                    {
                        sourceValues.Add(clauseColumn.Id, ConvertValueWithThreasholds((double)resultForChannel.Results[clauseColumn.MatrixSource.ResultFunctionParameter.Designation],
                                                                                             negativeThreasholdValue, positiveThreasholdValue));
                    }
                }
            }

            /// <summary>
            /// Used when the parameter is neither per point nor per channel: a single value looked
            /// up directly by parameter designation.
            /// </summary>
            private void FillSimpleCalcFunctionParameter(Dictionary<long, string> sourceValues, ResultInterpretationMatrixClauseColumnDescription clauseColumn, AdditionalResultsContext endResult,
                double? negativeThreasholdValue, double? positiveThreasholdValue)
            {

                if (endResult.AdditionalResults.ContainsKey(clauseColumn.MatrixSource.ResultFunctionParameter.Designation))
                {
                    sourceValues.Add(clauseColumn.Id, ConvertValueWithThreasholds((double)endResult.AdditionalResults[clauseColumn.MatrixSource.ResultFunctionParameter.Designation],
                                                                                    negativeThreasholdValue, positiveThreasholdValue));
                }
            }

            /// <summary>
            /// Chooses one of the four fill methods from the parameter's IsForEachPoint and
            /// IsForEachChannel flags and applies it to every sample. The delegate decides where
            /// values come from: each sample's own EndResult, or the one run-level ResultContext
            /// shared by all samples.
            /// </summary>
            private void FillCalcFunctionParameterWhichForEachSample(ResultInterpretationMatrixClauseColumnDescription clauseColumn,
                double? negativeThreasholdValue, double? positiveThreasholdValue, GetAdditionalResultsContextDelegate getAdditionalResultsContextDelegate,
                long matrixId)
            {
                // A per-point column without a reaction mix, or a per-point-and-channel column
                // without a channel, is skipped and stays empty for every sample.
                if (clauseColumn.MatrixSource.ResultFunctionParameter.IsForEachPoint)
                {
                    if (clauseColumn.ReactionMix != null)
                    {
                        if (clauseColumn.MatrixSource.ResultFunctionParameter.IsForEachChannel)
                        {
                            if (clauseColumn.Channel != null)
                            {
                                foreach (SampleCalculation sampleCalculation in this.samples)
                                {
                                    // CalculateMatrix creates the entry for this matrix in every
                                    // sample before the columns are filled.
                                    FillCalcFunctionParameterForMixAndPoint(sampleCalculation.MatrixSourceValues[matrixId], clauseColumn, 
                                        getAdditionalResultsContextDelegate(parent.ResultContextFromFunction, sampleCalculation.EndResult),
                                        negativeThreasholdValue, positiveThreasholdValue);
                                }
                            }
                        }
                        else
                        {
                            foreach (SampleCalculation sampleCalculation in this.samples)
                            {
                                FillCalcFunctionParameterForMix(sampleCalculation.MatrixSourceValues[matrixId], clauseColumn,
                                       getAdditionalResultsContextDelegate(parent.ResultContextFromFunction, sampleCalculation.EndResult),
                                        negativeThreasholdValue, positiveThreasholdValue);
                            }
                        }
                    }
                }
                else
                {
                    // A per-channel column is filled only when ChannelName is set; otherwise
                    // nothing is added.
                    if (clauseColumn.MatrixSource.ResultFunctionParameter.IsForEachChannel)
                    {
                        if (clauseColumn.ChannelName != null)
                        {
                            foreach (SampleCalculation sampleCalculation in this.samples)
                            {
                                FillCalcFunctionParameterForChannel(sampleCalculation.MatrixSourceValues[matrixId], clauseColumn, 
                                    getAdditionalResultsContextDelegate(parent.ResultContextFromFunction, sampleCalculation.EndResult),
                                    negativeThreasholdValue, positiveThreasholdValue);
                            }
                        }
                    }
                    else
                    {
                        foreach (SampleCalculation sampleCalculation in this.samples)
                        {
                            FillSimpleCalcFunctionParameter(sampleCalculation.MatrixSourceValues[matrixId], clauseColumn, 
                                getAdditionalResultsContextDelegate(parent.ResultContextFromFunction, sampleCalculation.EndResult),
                                negativeThreasholdValue, positiveThreasholdValue);

                        }
                    }
                }
            }

            /// <summary>
            /// Delegate target for per-sample parameters: ignores the run context and returns the
            /// sample's EndResult.
            /// </summary>
            private AdditionalResultsContext GetAdditionalResultsContextForEachSample(ResultContext resultContext, EndResult sampleResult)
            {
                return sampleResult;
            }

            /// <summary>
            /// Delegate target for run-level parameters: ignores the sample, so every sample reads
            /// the same values.
            /// </summary>
            private AdditionalResultsContext GetAdditionalResultsContext(ResultContext resultContext, EndResult sampleResult)
            {
                return resultContext;
            }

            /// <summary>
            /// Maps a number to "-", "?" or "+". With negative 10 and positive 20: 10 gives "-", 15
            /// gives "?", 20 gives "+". With only negative 10, anything above 10 is "+". With only
            /// positive 20, 19 gives "-" and 20 gives "+".
            /// </summary>
            private string ConvertValueWithThreasholds(double value, double? negativeThreasholdValue, double? positiveThreasholdValue)
            {
                if (negativeThreasholdValue != null)
                {
                    if (value <= negativeThreasholdValue.Value)
                        return "-";
                    else
                    if (positiveThreasholdValue != null)
                    {
                        if (value < positiveThreasholdValue.Value)
                            return "?";
                        else
                            return "+";
                    }
                    else
                        return "+";
                }
                else
                {
                    // With no negative threshold the positive one alone splits the range, so "?"
                    // is never produced here.
                    if (value >= positiveThreasholdValue.Value)
                        return "+";
                    else
                        return "-";
                }
            }

            /// <summary>
            /// Adds one clause value from a test result already in the sample's EndResult; the
            /// value is added only when the stored result's type matches the test type.
            /// </summary>
            private void FillTestResultValue(Dictionary<long, string> sourceValues, ResultInterpretationMatrixClauseColumnDescription clauseColumn, EndResult endResult,
                Dictionary<string, EnumerableValueDescription> enumValues,
                double? negativeThreasholdValue, double? positiveThreasholdValue)
            {
                if (endResult.TestResults.ContainsKey(clauseColumn.MatrixSource.Test.Designation))
                {
                    switch (clauseColumn.MatrixSource.Test.TestType)
                    {
                        case E_ValueType.Numeric:
                            DigitalTestResult dblTestResult = endResult.TestResults[clauseColumn.MatrixSource.Test.Designation] as DigitalTestResult;

                            if (dblTestResult != null)
                            {
                                sourceValues.Add(clauseColumn.Id, ConvertValueWithThreasholds(dblTestResult.Result, negativeThreasholdValue, positiveThreasholdValue));
                            }

                            break;

                        case E_ValueType.String:
                            //Not used.
                            break;

                        // The lookup table filters enum results to the test's available values; a
                        // result naming any other designation leaves the column empty.
                        case E_ValueType.Enum:
                            if (enumValues != null)
                            {
                                EnumTestResult enumTestResult = endResult.TestResults[clauseColumn.MatrixSource.Test.Designation] as EnumTestResult;

                                if (enumTestResult != null)
                                {
                                    if (enumValues.ContainsKey(enumTestResult.Result))
                                        sourceValues.Add(clauseColumn.Id, enumValues[enumTestResult.Result].Designation);
                                }
                            }
                            break;

                        default:
                            break;
                    }
                }
            }

            /// <summary>
            /// Looks up the record for this sample's clause values and copies its result values
            /// into the sample's EndResult; if no record matches, the EndResult is left untouched.
            /// </summary>
            private void FillEndResult(SampleCalculation sampleCalculation, MatrixCalculation matrixCalculation)
            {
                // CalculateMatrix must have created the entry for this matrix id first, or the
                // indexer throws.
                ResultInterpretationMatrixRecordDescription matrixRecord = matrixCalculation.FindRecord(sampleCalculation.MatrixSourceValues[matrixCalculation.Matrix.Id]);

                if (matrixRecord != null)
                {
                    foreach (ResultInterpretationMatrixResultValueDescription resultValue in matrixRecord.RecordResultValues)
                    {
                        switch (resultValue.MatrixResultColumn.Test.TestType)
                        {
                            // Numeric result columns are not written from a matrix record.
                            case E_ValueType.Numeric:

                                break;

                            case E_ValueType.String:
                                StringTestResult strTestResult = null;
                                if (sampleCalculation.EndResult.TestResults.ContainsKey(resultValue.MatrixResultColumn.Test.Designation))
                                {
                                    // If a result of another type is already stored under this
                                    // designation, the cast yields null and the record value is
                                    // not applied.
                                    strTestResult = sampleCalculation.EndResult.TestResults[resultValue.MatrixResultColumn.Test.Designation] as StringTestResult;
                                }
                                else
                                {
                                    strTestResult = new StringTestResult();
                                    sampleCalculation.EndResult.TestResults.Add(resultValue.MatrixResultColumn.Test.Designation, strTestResult);
                                }

                                if (strTestResult != null)
                                {
                                    strTestResult.IsError = resultValue.IsError;
                                    strTestResult.ErrorMessage1 = resultValue.ErrorComment1;
                                    strTestResult.ErrorMessage2 = resultValue.ErrorComment2;
                                    strTestResult.Result1 = resultValue.TestValue1;
                                    strTestResult.Result2 = resultValue.TestValue2;
                                }
                                break;

                            case E_ValueType.Enum:
                                EnumTestResult enumTestResult = null;
                                if (sampleCalculation.EndResult.TestResults.ContainsKey(resultValue.MatrixResultColumn.Test.Designation))
                                {
                                    enumTestResult = sampleCalculation.EndResult.TestResults[resultValue.MatrixResultColumn.Test.Designation] as EnumTestResult;
                                }
                                else
                                {
                                    enumTestResult = new EnumTestResult();
                                    sampleCalculation.EndResult.TestResults.Add(resultValue.MatrixResultColumn.Test.Designation, enumTestResult);
                                }

                                if (enumTestResult != null)
                                {
                                    enumTestResult.IsError = resultValue.IsError;
                                    enumTestResult.ErrorMessage1 = resultValue.ErrorComment1;
                                    enumTestResult.ErrorMessage2 = resultValue.ErrorComment2;
                                    // Only the designation of the chosen available value is
                                    // stored, not the description object.
                                    enumTestResult.Result = resultValue.AvailableValue.Designation;
                                }
                                break;

                            default:
                                break;
                        }
                    }
                }
            }

            /// <summary>
            /// Evaluates one matrix for all samples: clears each sample's source map, fills it
            /// column by column from device values, function parameters or other tests' results,
            /// then applies the matching record. Thresholds are resolved again for each column, so
            /// columns never share them.
            /// </summary>
            private void CalculateMatrix(MatrixCalculation matrixCalculation)
            {
                double? negativeThreasholdValue = null;
                double? positiveThreasholdValue = null;

                // Every sample needs its map before any column is filled, because the fill methods
                // index MatrixSourceValues[matrixId] directly.
                foreach (SampleCalculation sampleCalculation in this.samples)
                    sampleCalculation.MatrixSourceValues[matrixCalculation.Matrix.Id] = new Dictionary<long, string>();

                foreach (ResultInterpretationMatrixClauseColumnDescription clauseColumn in matrixCalculation.Matrix.ClauseColumns)
                {
                    // Thresholds are taken from the column's own descriptions; a null description
                    // yields a null threshold.
                    positiveThreasholdValue = GetThreasholdValue(clauseColumn.PositiveThreasholdValue);
                    negativeThreasholdValue = GetThreasholdValue(clauseColumn.NegativeThreasholdValue);

                    if (clauseColumn.MatrixSource.DeviceValue != null)
                    {
                        foreach (SampleCalculation sampleCalculation in this.samples)
                        {
                            FillDeviceValue(sampleCalculation.MatrixSourceValues[matrixCalculation.Matrix.Id], clauseColumn, sampleCalculation.MeasureContext, 
                                negativeThreasholdValue, positiveThreasholdValue);
                        }
                    }
                    else if (clauseColumn.MatrixSource.ResultFunctionParameter != null)
                    {
                        // No ResultContext means no function parameters, so such columns stay
                        // empty.
                        if (parent.ResultContextFromFunction != null)
                        {
                            if (clauseColumn.MatrixSource.ResultFunctionParameter.IsForEachSample)
                            {
                                FillCalcFunctionParameterWhichForEachSample(clauseColumn, negativeThreasholdValue, positiveThreasholdValue,
                                    new GetAdditionalResultsContextDelegate(GetAdditionalResultsContextForEachSample),
                                    matrixCalculation.Matrix.Id);
                            }
                            else
                            {
                                FillCalcFunctionParameterWhichForEachSample(clauseColumn, negativeThreasholdValue, positiveThreasholdValue,
                                    new GetAdditionalResultsContextDelegate(GetAdditionalResultsContext),
                                    matrixCalculation.Matrix.Id);
                            }
                        }
                    }
                    else if (clauseColumn.MatrixSource.Test != null)
                    {
                        // A column that reads another test's result first evaluates that test's
                        // matrix in this group, so the result exists in the EndResults before it
                        // is read.
                        if (!calculatedTestIds.Contains(clauseColumn.MatrixSource.Test.Id))
                        {
                            if (matrixCalculations.ContainsKey(clauseColumn.MatrixSource.Test.Id))
                            {
                                // Recursion fills a different matrix id's source map, so the map
                                // being built for the current matrix is not disturbed.
                                CalculateMatrix(matrixCalculations[clauseColumn.MatrixSource.Test.Id]);
                            }
                        }

                        // Test results are read for tests from the result calculation
                        // function and for tests of the matrices evaluated above.
                        if (calculatedTestIds.Contains(clauseColumn.MatrixSource.Test.Id) || matrixCalculations.ContainsKey(clauseColumn.MatrixSource.Test.Id))
                        {
                            // Test designations must be unique within the available values, since
                            // Dictionary.Add rejects duplicate keys.
                            Dictionary<string, EnumerableValueDescription> enumValues = null;
                            if (clauseColumn.MatrixSource.Test.TestType == E_ValueType.Enum)
                            {
                                enumValues = new Dictionary<string, EnumerableValueDescription>();
                                foreach (EnumerableValueDescription availableValue in clauseColumn.MatrixSource.Test.AvailableValues)
                                {
                                    enumValues.Add(availableValue.Designation, availableValue);
                                }
                            }

                            foreach (SampleCalculation sampleCalculation in this.samples)
                            {
                                FillTestResultValue(sampleCalculation.MatrixSourceValues[matrixCalculation.Matrix.Id], clauseColumn,
                                    sampleCalculation.EndResult, enumValues,
                                    negativeThreasholdValue, positiveThreasholdValue);
                            }
                        }
                    }
                }

                // Records are applied only after all columns are filled, because FindRecord needs
                // a value for every clause column.
                foreach (SampleCalculation sampleCalculation in this.samples)
                {
                    FillEndResult(sampleCalculation, matrixCalculation);
                }
            }

            /// <summary>
            /// Signature shared by the two context selectors passed to
            /// FillCalcFunctionParameterWhichForEachSample.
            /// </summary>
            private delegate AdditionalResultsContext GetAdditionalResultsContextDelegate(ResultContext resultContext, EndResult sampleResult);
        }

        /// <summary>
        /// Owns all groups for one call: one BiomaterialCalculation per sample biomaterial plus one
        /// for reagents, along with the series and constant values used to resolve thresholds.
        /// </summary>
        private class Calculation
        {
            private Dictionary<string, BiomaterialCalculation> biomaterialCalculations=new Dictionary<string,BiomaterialCalculation>();
            /// <summary>
            /// Creates the group on first use; the methodic field must already be set, which the
            /// constructor does before adding samples.
            /// </summary>
            private BiomaterialCalculation GetOrCreateBiomaterialCalculation(string designation)
            {
                if (biomaterialCalculations.ContainsKey(designation))
                {
                    return biomaterialCalculations[designation];
                }
                else
                {
                    BiomaterialCalculation biomaterialCalculation=new BiomaterialCalculation(this, methodic);
                    biomaterialCalculations.Add(designation, biomaterialCalculation);
                    return biomaterialCalculation;
                }
            }

            private MethodicDescription methodic;
            private ResultContext resultContextFromFunction;
            private BiomaterialCalculation reagentsCalculation=null;
            private Dictionary<string, object> serieValues, constantValues;

            public Dictionary<string, object> SerieValues
            {
                get
                {
                    return serieValues;	
                }
            }

            public Dictionary<string, object> ConstantValues
            {
                get
                {
                    return constantValues;
                }
            }

            public ResultContext ResultContextFromFunction
            {
                get
                {
                    return resultContextFromFunction;
                }
            }

            /// <summary>
            /// Builds the groups and registers the matrices; no evaluation happens until Calculate
            /// is called.
            /// </summary>
            public Calculation(MethodicDescription methodic, ResultContext resultContextFromFunction, RunContext filteredMeasuredValues,
                Dictionary<string, object> serieValues,Dictionary<string, object> constantValues)
            {
                this.methodic                  = methodic;
                this.resultContextFromFunction = resultContextFromFunction;
                this.serieValues               = serieValues;
                this.constantValues            = constantValues;

                // Without results from a function, a fresh ResultContext is made with one empty
                // EndResult per sample and per reagent key, so matrices still have somewhere to
                // write.
                if (resultContextFromFunction == null)
                {
                    this.resultContextFromFunction = resultContextFromFunction = new ResultContext();

                    foreach (MeasureContext measureContext in filteredMeasuredValues.Samples)
                    {
                        resultContextFromFunction.SamplesResults.Add(new EndResult());
                    }

                    foreach (KeyValuePair<string, MeasureContext> pair in filteredMeasuredValues.ReagentValues)
                    {
                        resultContextFromFunction.ReagentResults.Add(pair.Key, new EndResult());
                    }
                }
                
                // Samples are paired with SamplesResults by position: the first sample with the
                // first result, and so on.
                IEnumerator<EndResult> endResultEnumerator=resultContextFromFunction.SamplesResults.GetEnumerator();

                foreach (MeasureContext sample in filteredMeasuredValues.Samples)
                {
                    // If there are fewer results than samples, the remaining samples are left out
                    // of every group.
                    if (!endResultEnumerator.MoveNext())
                        break;

                    // Groups are keyed by the sample's biomaterial designation, so all samples of
                    // one biomaterial share one set of matrices.
                    BiomaterialCalculation calc = GetOrCreateBiomaterialCalculation(sample.Biomaterial);

                    calc.AddSample(sample, endResultEnumerator.Current);
                }

                // Reagents always get their own group, even when there are no reagents; a reagent
                // is added only if a result exists under its key.
                reagentsCalculation = new BiomaterialCalculation(this, methodic);

                foreach (KeyValuePair<string, MeasureContext> reagentValue in filteredMeasuredValues.ReagentValues)
                {
                    if (resultContextFromFunction.ReagentResults.ContainsKey(reagentValue.Key))
                    {
                        reagentsCalculation.AddSample(reagentValue.Value, resultContextFromFunction.ReagentResults[reagentValue.Key]);
                    }
                }

                foreach (ResultInterpretationMatrixDescription resultInterpretationMatrix in methodic.Matrixes)
                {
                    MatrixCalculation matrixCalculation = new MatrixCalculation(resultInterpretationMatrix);

                    if (resultInterpretationMatrix.IsForReagents)
                    {
                        foreach (MatrixBiomaterialTestDescription mbt in resultInterpretationMatrix.BiomaterialTests)
                        {
                            reagentsCalculation.AddMatrix(matrixCalculation, mbt.Test);
                        }
                    }
                    else
                    {
                        foreach (MatrixBiomaterialTestDescription mbt in resultInterpretationMatrix.BiomaterialTests)
                        {
                            // A matrix for a biomaterial with no samples in this run is not
                            // registered anywhere.
                            if (biomaterialCalculations.ContainsKey(mbt.Biomaterial.Designation))
                            {
                                biomaterialCalculations[mbt.Biomaterial.Designation].AddMatrix(matrixCalculation, mbt.Test);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Evaluates the reagent group first, then each biomaterial group; all results are
            /// written into the EndResults of the context that is returned.
            /// </summary>
            public ResultContext Calculate()
            {
                reagentsCalculation.Calculate();

                foreach (BiomaterialCalculation calc in biomaterialCalculations.Values)
                {
                    calc.Calculate();
                }

                // Returns the passed-in context, or the one made in the constructor, now holding
                // the matrix results.
                return this.ResultContextFromFunction;
            }
        }

        /// <summary>
        /// One node of a tree over clause values: the path from the root spells the clause values
        /// of a record, and the node at the end of that path holds the record.
        /// </summary>
        private class MatrixRecordNode
        {
            private string nodeValue;
            private ResultInterpretationMatrixRecordDescription record;
            private Dictionary<string, MatrixRecordNode> childNodes=new Dictionary<string,MatrixRecordNode>();

            public MatrixRecordNode(string nodeValue)
            {
                this.nodeValue=nodeValue;
            }

            public string NodeValue
            {
                get
                {
                    return nodeValue;
                }
            }

            public Dictionary<string, MatrixRecordNode> ChildNodes
            {
                get
                {
                    return childNodes;
                }
            }

            public ResultInterpretationMatrixRecordDescription Record
            {
                get
                {
                    return record;
                }
                set
                {
                    record=value;
                }
            }

            /// <summary>
            /// Returns the existing child when one already holds this value, so records with a
            /// shared prefix of clause values share nodes.
            /// </summary>
            public MatrixRecordNode AddChildNode(string childNodeValue)
            {
                if (childNodes.ContainsKey(childNodeValue))
                    return childNodes[childNodeValue];

                MatrixRecordNode matrixRecordNode=new MatrixRecordNode(childNodeValue);

                childNodes.Add(childNodeValue, matrixRecordNode);

                return matrixRecordNode;	
            }

            public MatrixRecordNode GetChildNode(string childNodeValue)
            {
                if (childNodes.ContainsKey(childNodeValue))
                    return childNodes[childNodeValue];
                else
                    return null;
            }
        }

        /// <summary>
        /// Holds one matrix description and the record tree built from it, which is used to find
        /// the record for a sample's clause values.
        /// </summary>
        private class MatrixCalculation
        {
            private ResultInterpretationMatrixDescription matrix;
            private MatrixRecordNode rootNode;

            /// <summary>
            /// The root carries a null value; each record descends one level per clause value in
            /// RecordClauseValues order.
            /// </summary>
            public MatrixCalculation(ResultInterpretationMatrixDescription matrix)
            {
                this.matrix=matrix;

                this.rootNode=new MatrixRecordNode(null);

                foreach (ResultInterpretationMatrixRecordDescription matrixRecord in matrix.Records)
                {
                    MatrixRecordNode curNode=rootNode;

                    foreach (ResultInterpretationMatrixClauseValueDescription clauseValue in matrixRecord.RecordClauseValues)
                    {
                        // A clause value is keyed by its available value's designation if it has
                        // one, otherwise by its raw string; a clause value with neither ends the
                        // path early.
                        if (clauseValue.AvailableValue != null)
                        {
                            curNode=curNode.AddChildNode(clauseValue.AvailableValue.Designation);
                        }
                        else if (clauseValue.ClauseValue != null)
                        {
                            curNode=curNode.AddChildNode(clauseValue.ClauseValue);
                        }
                        else
                            break;	
                    }

                    // When two records end on the same node, the later one replaces the earlier.
                    curNode.Record=matrixRecord;
                }
            }

            /// <summary>
            /// Descends one level per clause column in ClauseColumns order, using the sample's
            /// value for that column. For columns A then B with values "+" and "-", it follows root
            /// to "+" to "-" and returns that node's record; a missing value or child at any step
            /// returns null.
            /// </summary>
            public ResultInterpretationMatrixRecordDescription FindRecord(Dictionary<long, string> sourceValues)
            {
                MatrixRecordNode curNode=rootNode;

                foreach (ResultInterpretationMatrixClauseColumnDescription clauseColumn in matrix.ClauseColumns)
                {

                    if (curNode != null)
                    {
                        // A column with no value for this sample ends the search at once, so the
                        // sample gets no record from this matrix.
                        if (sourceValues.ContainsKey(clauseColumn.Id))
                        {
                            curNode = curNode.GetChildNode(sourceValues[clauseColumn.Id]);
                        }
                        else
                            return null;
                    }
                    else
                        return null;
                }

                if (curNode != null)
                    return curNode.Record;

                return null;
            }

            public ResultInterpretationMatrixDescription Matrix
            {
                get
                {
                    return this.matrix;
                }
            }

        }

        /// <summary>
        /// Runs a full evaluation for one run; resultContextFromFunction may be null, and then a
        /// new context is built and returned.
        /// </summary>
        public static ResultContext Calculate(MethodicDescription methodic, ResultContext resultContextFromFunction, RunContext filteredMeasuredValues,
            Dictionary<string, object> serieValues, Dictionary<string, object> constantValues)
        {
            Calculation calc = new Calculation(methodic, resultContextFromFunction, filteredMeasuredValues, serieValues, constantValues);

            return calc.Calculate();
        }
    }
}
