/*
 * Holds, as public fields with no behaviour, many Prop lists, two string-keyed dictionaries and
 * one EnumDescr, which a caller assigns and reads directly.
 */
using System.Collections.Generic;
using MethodicCreationLib;

namespace MethodicConstructor.CodeGeneration
{
    /// <summary>
    /// Класс, представляющий контекст генерации кода функции.
    /// </summary>
    public class CalcFunctionCodeGenerationContext
    {
        /// <summary>
        /// No field has an initializer and no constructor is declared, so every list and dictionary
        /// starts as null until a caller assigns it.
        /// </summary>
        public List<Prop> SerieData;
        public List<Prop> ConstData;
        public List<Prop> ChannelData;
        public List<Prop> PointData;
        public List<Prop> MeasureData;
        public List<Prop> ReagentsData;
        public List<Prop> OldCalibratorsData;
        public List<Prop> RunData;
        public List<Prop> RunResultsData;
        public List<Prop> EnumTestResultsData;
        public List<Prop> EndResultData;
        public List<Prop> ReagentsEndResultsData;
        public List<Prop> EndResultsData;
        public List<Prop> SampleAdditionalResultData;
        public List<Prop> SampleChannelsAdditionalResultData;
        public List<Prop> SampleChannelAdditionalResultData;
        public List<Prop> SampleMixesAdditionalResultData;
        public List<Prop> SampleMixAdditionalResultData;
        public List<Prop> SampleChannelsForMixAdditionalResultData;
        public List<Prop> SampleChannelForMixAdditionalResultData;
        public List<Prop> RunAdditionalResultData;
        public List<Prop> ChannelsAdditionalResultData;
        public List<Prop> ChannelAdditionalResultData;
        public List<Prop> MixesAdditionalResultData;
        public List<Prop> MixAdditionalResultData;
        public List<Prop> ChannelsForMixAdditionalResultData;
        public List<Prop> ChannelForMixAdditionalResultData;
        /// <summary>
        /// Unlike the single GraphData list, this keeps one Prop list per string key;
        /// Dictionary.Add rejects a duplicate key, while indexer assignment replaces the earlier
        /// list.
        /// </summary>
        public Dictionary<string, List<Prop>> Graphs;
        public List<Prop> GraphData;
        /// <summary>
        /// Maps each string key to one EnumDescr, whereas Biomaterials holds a single unkeyed
        /// EnumDescr.
        /// </summary>
        public Dictionary<string, EnumDescr> TestAvailableValues;
        public EnumDescr Biomaterials;
    }
}
