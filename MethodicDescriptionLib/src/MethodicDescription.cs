/*
 * Holds one methodic's settings, references to single child descriptions and lists of child
 * descriptions, each kept in a field behind a property. Almost every setter calls
 * NotifyPropertyChanged from DescriptionBase, which raises PropertyChanged and sets the shared
 * IsChanged flag; PrintTemplateFileName and Version do not. ExportTo and LoadFrom move the whole
 * object through XmlSerializer, which writes and reads the public properties not marked XmlIgnore.
 * For IsChanged to mean edited since load, a caller loads, then calls ResetToNonChanged, and only
 * then starts editing.
 */
using DeviceDriverLib;
using MethodicDescriptionLib.Enums;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Utilities.SpecialCollections;


namespace MethodicDescriptionLib
{
    /// <summary>
    /// Root of a methodic, saved to and loaded from XML as a whole.
    /// </summary>
    public class MethodicDescription : DescriptionBase
    {

        /// <summary>
        /// A new methodic starts at 0; when the file holds an Id element, loading replaces it with
        /// the saved value.
        /// </summary>
        private long id = 0;
        /// <summary>
        /// Unlike the child descriptions, Id here notifies, so assigning it marks the methodic
        /// changed.
        /// </summary>
        public long Id
        {
            get { return id; }
            // The old value is not compared, so assigning 5 when Id is already 5 still raises
            // PropertyChanged and sets IsChanged.
            set { id = value; NotifyPropertyChanged(nameof(Id)); }
        }

        private string name1;
        /// <summary>
        /// Name1 and Name2 start null and are stored as given; nothing here trims or validates
        /// them.
        /// </summary>
        public string Name1
        {
            get { return name1; }
            set { name1 = value; NotifyPropertyChanged(nameof(Name1)); }
        }
        private string name2;
        public string Name2 { get { return name2; } set { name2 = value; NotifyPropertyChanged(nameof(Name2)); } }



        private string shortName1;
        /// <summary>
        /// Short names follow the same pattern as the Name pair: null at start, stored as given,
        /// always notifying.
        /// </summary>
        public string ShortName1
        {
            get { return shortName1; }
            set { shortName1 = value; NotifyPropertyChanged(nameof(ShortName1)); }
        }

        private string shortName2;
        public string ShortName2 { get { return shortName2; } set { shortName2 = value; NotifyPropertyChanged(nameof(ShortName2)); } }
        private string code;
        /// <summary>
        /// Code is free text; nothing in this class checks its format or uniqueness.
        /// </summary>
        public string Code
        {
            get { return code; }
            set { code = value; NotifyPropertyChanged(nameof(Code)); }
        }
        private bool isAllowReuseCalibration = false;
        /// <summary>
        /// Both flags start false, so a file that lacks these elements loads them as false.
        /// </summary>
        public bool IsAllowReuseCalibration
        {
            get { return isAllowReuseCalibration; }
            set { isAllowReuseCalibration = value; NotifyPropertyChanged(nameof(IsAllowReuseCalibration)); }
        }
        private bool isUseIntermideateProcessing = false;
        public bool IsUseIntermideateProcessing
        {
            get { return isUseIntermideateProcessing; }
            set { isUseIntermideateProcessing = value; NotifyPropertyChanged(nameof(IsUseIntermideateProcessing)); }
        }

        /// <summary>
        /// New methodics start as Draft.
        /// </summary>
        private E_MethodicStatus status = E_MethodicStatus.Draft;

        /// <summary>
        /// An enum property takes any underlying int value, so a number with no named member is
        /// stored and raised like any other.
        /// </summary>
        public E_MethodicStatus Status
        {
            get { return status; }
            set { status = value; NotifyPropertyChanged(nameof(Status)); }
        }


        /// <summary>
        /// Referenced single descriptions keep their own change flags; ResetToNonChanged does not
        /// clear them.
        /// </summary>
        private MethodicCompatibilityDescription methodicCmptGroup;
        /// <summary>
        /// Both group references start null and stay null until assigned; the setter stores the
        /// reference it is given.
        /// </summary>
        public MethodicCompatibilityDescription MethodicCmptGroup
        {
            get { return methodicCmptGroup; }
            set { methodicCmptGroup = value; NotifyPropertyChanged(nameof(MethodicCmptGroup)); }
        }

        private MethodicGroupDescription methodicGroup;
        public MethodicGroupDescription MethodicGroup
        {
            get { return methodicGroup; }
            set { methodicGroup = value; NotifyPropertyChanged(nameof(MethodicGroup)); }
        }
        
        /// <summary>
        /// Not written to XML; only BiomaterialIds is saved, so after loading this collection is
        /// empty until filled from the ids.
        /// </summary>
        private ObservableChangesControlCollection<BiomaterialDescription> biomaterials = new ObservableChangesControlCollection<BiomaterialDescription>();
        /// <summary>
        /// Nothing in this class copies ids between Biomaterials and BiomaterialIds, so a
        /// biomaterial survives ExportTo and LoadFrom only if its id is also in BiomaterialIds.
        /// </summary>
        [XmlIgnore]
        public ObservableChangesControlCollection<BiomaterialDescription> Biomaterials
        {
            get { return biomaterials; }
            set { biomaterials = value; NotifyPropertyChanged(nameof(Biomaterials)); }
        }

        /// <summary>
        /// Persisted form of the biomaterial list; this is the biomaterial collection
        /// ResetToNonChanged clears.
        /// </summary>
        private ObservableChangesControlCollection<long> biomaterialIds = new ObservableChangesControlCollection<long>();
        public ObservableChangesControlCollection<long> BiomaterialIds
        {
            get { return biomaterialIds; }
            set { biomaterialIds = value; NotifyPropertyChanged(nameof(BiomaterialIds)); }
        }
        /// <summary>
        /// Replacing an owned collection through its setter marks this object changed, and
        /// ResetToNonChanged then resets whatever collection the field holds at that moment; a null
        /// assigned here makes that reset throw.
        /// </summary>
        private ObservableChangesControlCollection<ReactionMixDescription> reactionMixes = new ObservableChangesControlCollection<ReactionMixDescription>();
        public ObservableChangesControlCollection<ReactionMixDescription> ReactionMixes
        {
            get { return reactionMixes; }
            set { reactionMixes = value; NotifyPropertyChanged(nameof(ReactionMixes)); }
        }

        private ObservableChangesControlCollection<ConfigurableParameterDescription> configurableParameters = new ObservableChangesControlCollection<ConfigurableParameterDescription>();
        public ObservableChangesControlCollection<ConfigurableParameterDescription> ConfigurableParameters
        {
            get { return configurableParameters; }
            set { configurableParameters = value; NotifyPropertyChanged(nameof(ConfigurableParameters)); }
        }

        private ObservableChangesControlCollection<ReagentDescription> reagents = new ObservableChangesControlCollection<ReagentDescription>();
        public ObservableChangesControlCollection<ReagentDescription> Reagents
        {
            get { return reagents; }
            set { reagents = value; NotifyPropertyChanged(nameof(Reagents)); }
        }


        private ObservableChangesControlCollection<TestDescription> tests = new ObservableChangesControlCollection<TestDescription>();
        public ObservableChangesControlCollection<TestDescription> Tests
        {
            get { return tests; }
            set { tests = value; NotifyPropertyChanged(nameof(Tests)); }
        }

        private ObservableChangesControlCollection<ResultInterpretationMatrixDescription> matrixes = new ObservableChangesControlCollection<ResultInterpretationMatrixDescription>();
        public ObservableChangesControlCollection<ResultInterpretationMatrixDescription> Matrixes
        {
            get { return matrixes; }
            set { matrixes = value; NotifyPropertyChanged(nameof(Matrixes)); }
        }

        /// <summary>
        /// A single reference like the group properties, so its own change flag lies outside this
        /// class's ResetToNonChanged.
        /// </summary>
        private ResultCalculationFunctionDescription resultCalculationFunction;
        public ResultCalculationFunctionDescription ResultCalculationFunction
        {
            get { return resultCalculationFunction; }
            set { resultCalculationFunction = value; NotifyPropertyChanged(nameof(ResultCalculationFunction)); }
        }

        /// <summary>
        /// Null means no filter function is selected.
        /// </summary>
        private long? idFilterFunction;
        /// <summary>
        /// Only the id is kept; nothing in this class resolves it to a FilterFunctionDescription or
        /// checks that one exists.
        /// </summary>
        public long? IdFilterFunction
        {
            get { return idFilterFunction; }
            set { idFilterFunction = value; NotifyPropertyChanged(nameof(IdFilterFunction)); }
        }

        private ObservableChangesControlCollection<GraphDescription> graphs = new ObservableChangesControlCollection<GraphDescription>();
        public ObservableChangesControlCollection<GraphDescription> Graphs
        {
            get { return graphs; }
            set { graphs = value; NotifyPropertyChanged(nameof(Graphs)); }
        }

        private ObservableChangesControlCollection<ChannelSettingsDescription> channelsSettings = new ObservableChangesControlCollection<ChannelSettingsDescription>();
        public ObservableChangesControlCollection<ChannelSettingsDescription> ChannelsSettings
        {
            get { return channelsSettings; }
            set { channelsSettings = value; NotifyPropertyChanged(nameof(ChannelsSettings)); }
        }

        /// <summary>
        /// Parameter values are kept apart from IdFilterFunction, so changing the id leaves this
        /// list as it was.
        /// </summary>
        private ObservableChangesControlCollection<FilterFunctionParameterValueDescription> filterFunctionParameterValues = new ObservableChangesControlCollection<FilterFunctionParameterValueDescription>();
        public ObservableChangesControlCollection<FilterFunctionParameterValueDescription> FilterFunctionParameterValues
        {
            get { return filterFunctionParameterValues; }
            set { filterFunctionParameterValues = value; NotifyPropertyChanged(nameof(FilterFunctionParameterValues)); }
        }
        /// <summary>
        /// No notification: changing the print template file name or Version does not mark the
        /// methodic changed.
        /// </summary>
        private string printTemplateFileName;
        public string PrintTemplateFileName
        {
            get { return printTemplateFileName; }
            // Plain assignment also raises no PropertyChanged, so bound views are not told of a
            // new file name.
            set { printTemplateFileName = value; }
        }
        
        /// <summary>
        /// Version starts at 0 and is only stored and serialized here; ExportTo does not increment
        /// it.
        /// </summary>
        private long version = 0;
        public long Version
        {
            get { return version; }
            set { version = value; }
        }
        /// <summary>
        /// FileMode.Create overwrites an existing file; properties marked XmlIgnore are left out.
        /// </summary>
        public void ExportTo(string filePath)
        {
            // A new serializer is built on each call and covers everything reachable through
            // public, non-ignored properties.
            XmlSerializer ser = new XmlSerializer(typeof(MethodicDescription));
            // FileMode.Create truncates an existing file before writing, so if Serialize throws
            // midway the old content is gone and a partial file remains; the using block still
            // closes the stream.
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                // Saving does not clear IsChanged; a caller that treats a saved methodic as
                // unchanged has to call ResetToNonChanged afterwards.
                ser.Serialize(fs, this); 
            }
        }
        /// <summary>
        /// FileMode.Open throws if the file does not exist; a malformed file makes Deserialize
        /// throw.
        /// </summary>
        public static MethodicDescription LoadFrom(string filePath)
        {
            XmlSerializer ser = new XmlSerializer(typeof(MethodicDescription));
            // This constructor opens the file for reading and writing, so a read-only file makes
            // it throw before any XML is read.
            using (FileStream fs = new FileStream(filePath, FileMode.Open))
            {
                // Deserialization assigns through the property setters, so a loaded methodic
                // reports IsChanged until ResetToNonChanged is called.
                return (MethodicDescription)ser.Deserialize(fs);
            }
        }
        /// <summary>
        /// Clears every owned collection and then this object's flag; Biomaterials and the single
        /// referenced descriptions are not reset here.
        /// </summary>
        public override void ResetToNonChanged()
        {
            // Nine owned collections are reset, one call each, through the fields rather than the
            // properties.
            tests.ResetToNonChanges();
            reagents.ResetToNonChanges();
            reactionMixes.ResetToNonChanges();
            matrixes.ResetToNonChanges();
            graphs.ResetToNonChanges();
            configurableParameters.ResetToNonChanges();
            channelsSettings.ResetToNonChanges();
            filterFunctionParameterValues.ResetToNonChanges();
            biomaterialIds.ResetToNonChanges();
            // The flag is cleared last, so IsChanged is false after this call even if an earlier
            // step set it again.
            base.ResetToNonChanged();
        }
    }
}
