/*
 * Builds a filtered copy of a run by applying a filter function point by point to a source run and
 * an already processed run.
 */
using CalculationLib;
using CalculationLib.FilterFunctions;
using System.Collections.Generic;

namespace MethodicDescriptionLib.ValuesFiltering
{
    public class FilterFunctionCalculator
    {
        public static RunInfo FilterValues(IFilterFunction filterFunction, RunInfo srcRun, RunInfo processedRun, Dictionary<string,double> parameterValues) 
        {            
                // Any null argument gives null instead of a run.
                if (filterFunction != null && processedRun != null && srcRun != null && parameterValues != null)
                {
                    RunInfo filteredRun = new RunInfo();
                    // Run-level values come from the processed run, not from the source run.
                    foreach (var value in processedRun.RunValues)
                    {
                        filteredRun.RunValues.Add(value.Key, value.Value);
                    }
                    var srcCurs = srcRun.Points.GetEnumerator();
                    var filteredCurs = processedRun.Points.GetEnumerator();

                    // Both sequences advance together and the loop stops at the shorter one: with
                    // 5 source points and 3 processed points, 3 filtered points result.
                    while (srcCurs.MoveNext() && filteredCurs.MoveNext())
                    {
                        PointInfo filtered = new PointInfo();
                        filtered.PointResults = filterFunction.CheckValue(srcCurs.Current.PointResults, filteredCurs.Current.PointResults, parameterValues);
                        // The point's name, type and position come from the source point; only
                        // PointResults come from the filter.
                        filtered.Name = srcCurs.Current.Name;
                        filtered.PointType = srcCurs.Current.PointType;
                        filtered.Position = srcCurs.Current.Position;
                        filteredRun.Points.Add(filtered);
                    }
                    return filteredRun;
                }            
            return null;
        }
    }
}
