/*
 * Tests how FilterFunctionCalculator pairs the points of a source run with those of a processed
 * run and hands each pair, with the parameters, to a plug-in filter. The plug-in here keeps the
 * processed Ct only when the source Ct is under the limit, so the expected output can be traced
 * point by point.
 */
using System.Collections.Generic;
using CalculationLib;
using CalculationLib.FilterFunctions;
using MethodicDescriptionLib.ValuesFiltering;
using Xunit;

namespace MethodicDescriptionLib.Tests
{
    public class FilterFunctionCalculatorTests
    {
        /// <summary> A plug-in filter: keeps the processed Ct when the source Ct is under the "limit" parameter </summary>
        private class LimitFilter : IFilterFunction
        {
            /// <summary>
            /// Returns a new context holding only the Green channel; when the source Ct is not
            /// under the limit, that channel stays empty, which the last assert sees as no values.
            /// </summary>
            public PointContext CheckValue(PointContext src, PointContext processed, Dictionary<string, double> parameters)
            {
                var result = new PointContext();
                result.Channels["Green"] = new ChannelContext();
                if ((double)src.Channels["Green"].Values["Ct"] < parameters["limit"])
                    result.Channels["Green"].Values["Ct"] = processed.Channels["Green"].Values["Ct"];
                return result;
            }
        }

        /// <summary>
        /// Builds one point per Ct: the name is the prefix plus the index, positions start at 1,
        /// and each point carries a Green Ct.
        /// </summary>
        private static RunInfo Run(string name, params double[] cts)
        {
            var run = new RunInfo();
            for (int i = 0; i < cts.Length; i++)
            {
                var point = new PointInfo { Name = name + i, Position = i + 1, PointResults = new PointContext() };
                point.PointResults.Channels["Green"] = new ChannelContext();
                point.PointResults.Channels["Green"].Values["Ct"] = cts[i];
                run.Points.Add(point);
            }
            return run;
        }

        [Fact]
        public void FilterValues_PairsPointsThroughThePlugIn()
        {
            // Source Cts are 20 and 35 against a limit of 30. Point 0 passes and takes the
            // processed 21. Point 1 fails and comes back empty.
            RunInfo processed = Run("processed", 21, 36);
            processed.RunValues.Add("Temperature", 95.0);

            RunInfo filtered = FilterFunctionCalculator.FilterValues(new LimitFilter(), Run("src", 20, 35), processed,
                new Dictionary<string, double> { { "limit", 30 } });

            // The run value exists only on the processed run, and the names only on the source
            // run, so the output takes run values from one and points from the other.
            Assert.Equal(95.0, filtered.RunValues["Temperature"]);
            Assert.Equal(new[] { "src0", "src1" }, filtered.Points.ConvertAll(p => p.Name));
            Assert.Equal(21.0, filtered.Points[0].PointResults.Channels["Green"].Values["Ct"]);
            Assert.Empty(filtered.Points[1].PointResults.Channels["Green"].Values);
        }
    }
}
