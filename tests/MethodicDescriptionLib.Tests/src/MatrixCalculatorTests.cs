/*
 * Tests MatrixCalculator on two chained interpretation matrices over a run of two samples. The
 * helpers build records, and matrices with one clause column on the Green channel of mix MIX with
 * thresholds 10 and 20. They also build samples that hold a Ct on that channel. The methodic lists
 * the dependent matrix first. The expected TEXT results therefore hold only if the calculator does
 * not simply evaluate the matrices once in list order.
 */
using System.Collections.Generic;
using CalculationLib;
using DeviceDriverLib;
using MethodicDescriptionLib.MatrixCalculation;
using Xunit;

namespace MethodicDescriptionLib.Tests
{
    public class MatrixCalculatorTests
    {
        /// <summary>
        /// One clause value and one result value for the given column; callers fill text for the
        /// string test and value for the enum test, leaving the other null.
        /// </summary>
        private static ResultInterpretationMatrixRecordDescription Record(string clause, ResultInterpretationMatrixResultColumnDescription column, string text, EnumerableValueDescription value)
        {
            var record = new ResultInterpretationMatrixRecordDescription();
            // The clause value is left without a column link; each matrix built here has a single
            // clause column.
            record.RecordClauseValues.Add(new ResultInterpretationMatrixClauseValueDescription { ClauseValue = clause });
            record.RecordResultValues.Add(new ResultInterpretationMatrixResultValueDescription { MatrixResultColumn = column, TestValue1 = text, AvailableValue = value });
            return record;
        }

        /// <summary>
        /// The clause column reuses the matrix id as its own, and the biomaterial link names the
        /// result test for BLOOD, the biomaterial each sample carries.
        /// </summary>
        private static ResultInterpretationMatrixDescription Matrix(long id, ResultIntepretationMatrixSourceDescription source, TestDescription result, BiomaterialDescription biomaterial)
        {
            var matrix = new ResultInterpretationMatrixDescription { Id = id };
            matrix.ClauseColumns.Add(new ResultInterpretationMatrixClauseColumnDescription
            {
                Id = id, MatrixSource = source, ReactionMix = new ReactionMixDescription { Designation = "MIX" },
                Channel = new ChannelDescription { Name = "Green" },
                NegativeThreasholdValue = new ThreasholdValueDescription { ThreasholdValue = 10 },
                PositiveThreasholdValue = new ThreasholdValueDescription { ThreasholdValue = 20 }
            });
            matrix.BiomaterialTests.Add(new MatrixBiomaterialTestDescription { Biomaterial = biomaterial, Test = result });
            return matrix;
        }

        /// <summary>
        /// The point key MIX is the mix designation the clause columns read, and the Ct goes on
        /// their Green channel.
        /// </summary>
        private static MeasureContext Sample(double ct)
        {
            var sample = new MeasureContext { Biomaterial = "BLOOD" };
            sample.Points["MIX"] = new PointContext();
            sample.Points["MIX"].Channels["Green"] = new ChannelContext();
            sample.Points["MIX"].Channels["Green"].Values["Ct"] = ct;
            return sample;
        }

        /// <summary>
        /// Matrix 1 classes the device Ct into an enum test; matrix 2 reads that test back and
        /// writes a text test. No result context comes from a function.
        /// </summary>
        [Fact]
        public void Calculate_ClassesDeviceValuesThroughChainedMatrices()
        {
            var blood = new BiomaterialDescription { Designation = "BLOOD" };
            var pos = new EnumerableValueDescription { Designation = "+" };
            var neg = new EnumerableValueDescription { Designation = "-" };
            var found = new TestDescription { Id = 1, Designation = "FOUND", TestType = E_ValueType.Enum };
            found.AvailableValues.Add(pos);
            found.AvailableValues.Add(neg);
            var text = new TestDescription { Id = 2, Designation = "TEXT", TestType = E_ValueType.String };

            // The first matrix reads the device Ct. Against thresholds 10 and 20, sample 0 (Ct 25)
            // must class as "+" and sample 1 (Ct 5) as "-", as the asserts on FOUND and TEXT show.
            var device = new ResultIntepretationMatrixSourceDescription { DeviceValue = new DeviceMeasuredValueDescription("Ct", "Ct", E_ValueType.Numeric, E_ValueDimension.SingleValue, true, true) };
            var first = Matrix(1, device, found, blood);
            var foundColumn = new ResultInterpretationMatrixResultColumnDescription { Test = found };
            first.Records.Add(Record("+", foundColumn, null, pos));
            first.Records.Add(Record("-", foundColumn, null, neg));
            // The second matrix reads the FOUND test itself, so it has an input only after the
            // first matrix has written FOUND for the sample.
            var second = Matrix(2, new ResultIntepretationMatrixSourceDescription { Test = found }, text, blood);
            var textColumn = new ResultInterpretationMatrixResultColumnDescription { Test = text };
            second.Records.Add(Record("+", textColumn, "обнаружено", null));
            second.Records.Add(Record("-", textColumn, "не обнаружено", null));

            var methodic = new MethodicDescription();
            methodic.Matrixes.Add(second);
            methodic.Matrixes.Add(first);
            var run = new RunContext();
            run.Samples.Add(Sample(25));
            run.Samples.Add(Sample(5));

            // SamplesResults come back in the order the samples were added, so index 0 is the Ct
            // 25 sample and index 1 the Ct 5 sample.
            ResultContext result = MatrixCalculator.Calculate(methodic, null, run, new Dictionary<string, object>(), new Dictionary<string, object>());

            Assert.Equal("+", ((EnumTestResult)result.SamplesResults[0].TestResults["FOUND"]).Result);
            Assert.Equal("обнаружено", ((StringTestResult)result.SamplesResults[0].TestResults["TEXT"]).Result1);
            Assert.Equal("не обнаружено", ((StringTestResult)result.SamplesResults[1].TestResults["TEXT"]).Result1);
        }
    }
}
