/*
 * Maps one run to and from an XML tree. LoadFrom opens a file, parses it with XDocument, finds the
 * element named by experimentType and hands it to ReadXml on a fresh instance; Save builds a
 * document whose root has that name and fills it through WriteXml. ReadXml pulls scalar values by
 * element name, then gives each nested section to the ReadXml of a newly created child object,
 * while WriteXml emits the same names in a fixed order and calls each child's WriteXml. The four
 * lists are created once in the constructor and only appended to afterwards.
 * GetRawChannelRefByName links ChannelTypes and RawChannels through Key and ChannelTypeRef.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    /// <summary>
    /// A whole run: details, samples, channels, profile, gain, genotype lists and analyses, read
    /// from and written to one XML element.
    /// </summary>
    public class Experiment
    {
        /// <summary>
        /// StartTime defaults to the current time, so a new experiment saved without setting it
        /// still writes a StartTime element.
        /// </summary>
        public Experiment()
        {
            // The four lists are created here and their setters are private; since nothing else in
            // the class assigns them, they stay non-null and ReadXml and callers add to these same
            // instances.
            Analyses = new System.Collections.Generic.List<Quantitate>();
            RawChannels = new System.Collections.Generic.List<RawChannel>();
            Record = new System.Collections.Generic.List<Field>();
            ChannelTypes = new System.Collections.Generic.List<ChannelType>();
            StartTime = new DateTime?(DateTime.Now);
        }

        /// <summary>
        /// For the string and int? settings, a null value is kept and WriteXml turns it into an
        /// empty element of the same name; a real zero is still written as a number.
        /// </summary>
        private string rexHeader;
        public string RexHeader { get { return rexHeader; } set { rexHeader = value; } }

        private string notes;
        public string Notes { get { return notes; } set { notes = value; } }

        private string operator1;
        public string Operator { get { return operator1; } set { operator1 = value; } }

        private int? rotor;
        public int? Rotor { get { return rotor; } set { rotor = value; } }

        private DateTime? startTime;
        public DateTime? StartTime { get { return startTime; } set { startTime = value; } }

        private DateTime? finishTime;
        public DateTime? FinishTime { get { return finishTime; } set { finishTime = value; } }

        private string templateFilename;
        public string TemplateFilename { get { return templateFilename; } set { templateFilename = value; } }

        private bool? highSpeedRotor;
        public bool? HighSpeedRotor { get { return highSpeedRotor; } set { highSpeedRotor = value; } }

        private bool? spikeSuppression;
        public bool? SpikeSuppression { get { return spikeSuppression; } set { spikeSuppression = value; } }

        private int? reactionVolume;
        public int? ReactionVolume { get { return reactionVolume; } set { reactionVolume = value; } }

        private int? oilLayerVolume;
        public int? OilLayerVolume { get { return oilLayerVolume; } set { oilLayerVolume = value; } }

        private bool? ambientCompensation;
        public bool? AmbientCompensation { get { return ambientCompensation; } set { ambientCompensation = value; } }

        private string signature;
        public string Signature { get { return signature; } set { signature = value; } }

        private int? templateSignatureState;
        public int? TemplateSignatureState { get { return templateSignatureState; } set { templateSignatureState = value; } }

        /// <summary>
        /// Samples, Profile, Traces, AutoGain and the three genotype lists start as null on a new
        /// instance, so WriteXml on an experiment that was never read leaves all of their elements
        /// out.
        /// </summary>
        private SamplesDescription samples;
        public SamplesDescription Samples { get { return samples; } set { samples = value; } }

        private System.Collections.Generic.List<ChannelType> channelTypes;
        public System.Collections.Generic.List<ChannelType> ChannelTypes { get { return channelTypes; } private set { channelTypes = value; } }

        private System.Collections.Generic.List<Field> record;
        public System.Collections.Generic.List<Field> Record { get { return record; } private set { record = value; } }

        private System.Collections.Generic.List<RawChannel> rawChannels;
        public System.Collections.Generic.List<RawChannel> RawChannels { get { return rawChannels; } private set { rawChannels = value; } }

        private Profile profile;
        public Profile Profile { get { return profile; } set { profile = value; } }

        private Traces traces;
        public Traces Traces { get { return traces; } set { traces = value; } }

        private AutoGain autoGain;
        public AutoGain AutoGain { get { return autoGain; } set { autoGain = value; } }

        /// <summary>
        /// The property names end in List, but the elements read and written for them are
        /// DefaultAllelicGenotypes, DefaultScatterGenotypes and DefaultMeltGenotypes.
        /// </summary>
        private GenotypesList defaultAllelicGenotypesList;
        public GenotypesList DefaultAllelicGenotypesList { get { return defaultAllelicGenotypesList; } set { defaultAllelicGenotypesList = value; } }

        private GenotypesList defaultScatterGenotypesList;
        public GenotypesList DefaultScatterGenotypesList { get { return defaultScatterGenotypesList; } set { defaultScatterGenotypesList = value; } }

        private GenotypesList defaultMeltGenotypesList;
        public GenotypesList DefaultMeltGenotypesList { get { return defaultMeltGenotypesList; } set { defaultMeltGenotypesList = value; } }

        private bool? locked;
        public bool? Locked { get { return locked; } set { locked = value; } }

        private bool? allowExclusionEnabling;
        public bool? AllowExclusionEnabling { get { return allowExclusionEnabling; } set { allowExclusionEnabling = value; } }

        private string pluginProgID;
        public string PluginProgID { get { return pluginProgID; } set { pluginProgID = value; } }

        private string pluginData;
        public string PluginData { get { return pluginData; } set { pluginData = value; } }

        private System.Collections.Generic.List<Quantitate> analyses;
        public System.Collections.Generic.List<Quantitate> Analyses { get { return analyses; } private set { analyses = value; } }

        public static Experiment LoadFrom(string filePath)
        {
            // The default element name "Experiment" matches the one used by the one-argument Save,
            // so files saved and loaded through the short overloads agree.
            return LoadFrom(filePath, "Experiment");
        }

        /// <summary>
        /// experimentType names the element read as the experiment and must match the root name
        /// given to Save for a saved file to load back. FileMode.Open throws when the file does not
        /// exist.
        /// </summary>
        public static Experiment LoadFrom(string filePath, string experimentType)
        {
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // The stream is held only while the whole document is parsed into memory; both are
                // disposed before the experiment is returned, so the result keeps no reference to
                // the file.
                using (StreamReader reader = new StreamReader(stream))
                {
                    // Malformed XML throws here, before any Experiment is created.
                    XDocument doc = XDocument.Load(reader);
                    Experiment experiment = new Experiment();
                    // When ReadXml receives null it returns at once, so the result keeps the
                    // constructor defaults: empty lists, null sections and StartTime set to the
                    // moment of loading.
                    experiment.ReadXml(LinqSerilizationUtils.GetElementByName(doc, experimentType));
                    return experiment;
                }
            }
        }

        public void Save(string filePath)
        {
            Save(filePath, "Experiment");
        }

        /// <summary>
        /// The root element is named experimentType; an existing file at filePath is overwritten.
        /// </summary>
        public void Save(string filePath, string experimentType)
        {
            // The root is added before WriteXml runs, and WriteXml only appends children to it, so
            // the saved document has exactly one root named experimentType.
            XDocument doc = new XDocument();
            XElement experiment = new XElement(experimentType);
            doc.AddFirst(experiment);
            WriteXml(experiment);
            // Any exception from a child's WriteXml happens on the line above, before the file at
            // filePath is opened or overwritten.
            doc.Save(filePath);
        }

        /// <summary>
        /// Lists are appended to, not cleared, so read into a new instance; a second call adds
        /// every channel type, field, raw channel and analysis again.
        /// </summary>
        public void ReadXml(XContainer experiment)
        {
            // A null container is ignored rather than throwing, and every property keeps the value
            // it had before the call.
            if (experiment == null)
                return;
            this.RexHeader = LinqSerilizationUtils.GetElementStringValue(experiment, "RexHeader");
            this.Notes = LinqSerilizationUtils.GetElementStringValue(experiment, "Notes");
            this.Operator = LinqSerilizationUtils.GetElementStringValue(experiment, "Operator");
            // Rotor, ReactionVolume, OilLayerVolume and TemplateSignatureState are read as int?,
            // pairing with WriteXml, which writes each as a plain number or as an empty element
            // when null.
            this.Rotor = LinqSerilizationUtils.GetElementIntValue(experiment, "Rotor");
            // Overwrites the current time the constructor put in StartTime.
            this.StartTime = Utils.ConvertDateTimeFromRotorGene3000String(LinqSerilizationUtils.GetElementStringValue(experiment, "StartTime"));
            this.FinishTime = Utils.ConvertDateTimeFromRotorGene3000String(LinqSerilizationUtils.GetElementStringValue(experiment, "FinishTime"));
            this.TemplateFilename = LinqSerilizationUtils.GetElementStringValue(experiment, "TemplateFilename");
            this.HighSpeedRotor = LinqSerilizationUtils.GetElementBoolValue(experiment, "HighSpeedRotor", Utils.TrueValue, Utils.FalseValue);
            this.SpikeSuppression = LinqSerilizationUtils.GetElementBoolValue(experiment, "SpikeSuppression", Utils.TrueValue, Utils.FalseValue);
            this.ReactionVolume = LinqSerilizationUtils.GetElementIntValue(experiment, "ReactionVolume");
            this.OilLayerVolume = LinqSerilizationUtils.GetElementIntValue(experiment, "OilLayerVolume");
            this.AmbientCompensation = LinqSerilizationUtils.GetElementBoolValue(experiment, "AmbientCompensation", Utils.TrueValue, Utils.FalseValue);
            this.Signature = LinqSerilizationUtils.GetElementStringValue(experiment, "Signature");
            this.TemplateSignatureState = LinqSerilizationUtils.GetElementIntValue(experiment, "TemplateSignatureState");
            // Samples, Profile, Traces, AutoGain and the three genotype lists are always replaced
            // with new instances, so none of them is null after a read, even when its element is
            // missing.
            this.Samples = new SamplesDescription();
            // Unlike the list sections, this lookup result is passed on without a null check;
            // SamplesDescription.ReadXml receives it as is and decides how to treat a missing
            // element.
            this.Samples.ReadXml(LinqSerilizationUtils.GetElementByName(experiment, "Samples"));
            // Each of the four lists is filled only when its element exists; otherwise it stays as
            // it was.
            XElement elements = LinqSerilizationUtils.GetElementByName(experiment, "ChannelTypes");
            // Declared once but assigned a new instance for each child, so every list entry is a
            // separate object.
            ChannelType channeltype;
            if (elements != null)
            {
                // Every child is read whatever its name, and file order becomes list order.
                foreach (XElement element in elements.Elements())
                {
                    channeltype = new ChannelType();
                    channeltype.ReadXml(element);
                    this.ChannelTypes.Add(channeltype);
                }
            }
            XElement element1 = LinqSerilizationUtils.GetElementByName(experiment, "Record");
            Field field;
            if (element1 != null)
            {
                foreach (XElement element in element1.Elements())
                {
                    field = new Field();
                    field.ReadXml(element);
                    this.Record.Add(field);
                }
            }
            // RawChannels is the list GetRawChannelRefByName searches, so the order read here
            // decides which raw channel is found first for a channel type.
            XElement elements1 = LinqSerilizationUtils.GetElementByName(experiment, "RawChannels");
            RawChannel rawChannel;
            if (elements1 != null)
            {
                foreach (XElement element in elements1.Elements())
                {
                    rawChannel = new RawChannel();
                    rawChannel.ReadXml(element);
                    this.RawChannels.Add(rawChannel);
                }
            }
            Profile = new Profile();
            Profile.ReadXml(LinqSerilizationUtils.GetElementByName(experiment, "Profile"));
            Traces = new Traces();
            Traces.ReadXml(LinqSerilizationUtils.GetElementByName(experiment, "Traces"));
            AutoGain = new AutoGain();
            AutoGain.ReadXml(LinqSerilizationUtils.GetElementByName(experiment, "AutoGain"));
            this.DefaultAllelicGenotypesList = new GenotypesList();
            this.DefaultAllelicGenotypesList.ReadXml(LinqSerilizationUtils.GetElementByName(experiment, "DefaultAllelicGenotypes"));
            this.DefaultScatterGenotypesList = new GenotypesList();
            this.DefaultScatterGenotypesList.ReadXml(LinqSerilizationUtils.GetElementByName(experiment, "DefaultScatterGenotypes"));
            this.DefaultMeltGenotypesList = new GenotypesList();
            this.DefaultMeltGenotypesList.ReadXml(LinqSerilizationUtils.GetElementByName(experiment, "DefaultMeltGenotypes"));
            // Locked is stored like any other flag; neither ReadXml nor WriteXml looks at it
            // before changing or writing values.
            this.Locked = LinqSerilizationUtils.GetElementBoolValue(experiment, "Locked", Utils.TrueValue, Utils.FalseValue);
            this.AllowExclusionEnabling = LinqSerilizationUtils.GetElementBoolValue(experiment, "AllowExclusionEnabling", Utils.TrueValue, Utils.FalseValue);
            this.PluginProgID = LinqSerilizationUtils.GetElementStringValue(experiment, "PluginProgID");
            this.PluginData = LinqSerilizationUtils.GetElementStringValue(experiment, "PluginData");
            // Analyses are read last, matching their position in WriteXml; each child becomes one
            // Quantitate appended after any already in the list.
            XElement element2 = LinqSerilizationUtils.GetElementByName(experiment, "Analyses");
            Quantitate quantitate;
            if (element2 != null)
            {
                foreach (XElement element in element2.Elements())
                {
                    quantitate = new Quantitate();
                    quantitate.ReadXml(element);
                    this.Analyses.Add(quantitate);
                }
            }
        }

        /// <summary>
        /// Elements are added in a fixed order after any children the container already has;
        /// ReadXml looks each one up by name.
        /// </summary>
        public void WriteXml(XContainer experiment)
        {
            // An XElement built with a null string or null int? becomes an empty element, so these
            // names appear in the output even when the value is unset.
            experiment.Add(new XElement("RexHeader", RexHeader));
            experiment.Add(new XElement("Notes", Notes));
            experiment.Add(new XElement("Operator", Operator));
            experiment.Add(new XElement("Rotor", Rotor));
            // Unlike the other nullable values, which write empty elements, a null StartTime or
            // FinishTime leaves its element out.
            if (StartTime.HasValue)
            {
                // Uses the converter paired with ConvertDateTimeFromRotorGene3000String in
                // ReadXml; a format change on one side needs the same change on the other for
                // saved times to load back.
                experiment.Add(new XElement("StartTime", Utils.ConvertDateTimeToRotorGene3000String(StartTime.Value)));
            }
            if (FinishTime.HasValue)
            {
                experiment.Add(new XElement("FinishTime", Utils.ConvertDateTimeToRotorGene3000String(FinishTime.Value)));
            }
            experiment.Add(new XElement("TemplateFilename", TemplateFilename));
            // Booleans use the same conversion that ReadXml checks against Utils.TrueValue and
            // Utils.FalseValue, so both sides must change together.
            experiment.Add(new XElement("HighSpeedRotor", Utils.ConvertBoolToRotorGene3000String(HighSpeedRotor)));
            experiment.Add(new XElement("SpikeSuppression", Utils.ConvertBoolToRotorGene3000String(SpikeSuppression)));
            experiment.Add(new XElement("ReactionVolume", ReactionVolume));
            experiment.Add(new XElement("OilLayerVolume", OilLayerVolume));
            experiment.Add(new XElement("AmbientCompensation", Utils.ConvertBoolToRotorGene3000String(AmbientCompensation)));
            experiment.Add(new XElement("Signature", Signature));
            experiment.Add(new XElement("TemplateSignatureState", TemplateSignatureState));
            // Samples is null on an experiment that was never read, and then no Samples element is
            // written at all.
            if (Samples != null)
            {
                XElement samples = new XElement("Samples");
                experiment.Add(samples);
                Samples.WriteXml(samples);
            }
            XElement channelTypesRoot;
            // ChannelTypes, Record, RawChannels and Analyses are assigned only in the constructor,
            // so these branches always run; an empty list still writes its empty root element.
            if (ChannelTypes != null)
            {
                channelTypesRoot = new XElement("ChannelTypes");
                experiment.Add(channelTypesRoot);
                XElement channelType;
                foreach (ChannelType channel in ChannelTypes)
                {
                    // Children are always named ChannelType here; since ReadXml accepts any child
                    // name, a file with other child names loads but is saved back with this name.
                    channelType = new XElement("ChannelType");
                    channelTypesRoot.Add(channelType);
                    // The empty element is attached before the child fills it, and list order
                    // becomes element order in the file.
                    channel.WriteXml(channelType);
                }
            }
            XElement recordRoot;
            if (Record != null)
            {
                recordRoot = new XElement("Record");
                experiment.Add(recordRoot);
                XElement field;
                foreach (Field rec in Record)
                {
                    // As with channel types, every entry is written as a Field element whatever
                    // its element was called in the loaded file.
                    field = new XElement("Field");
                    recordRoot.Add(field);
                    rec.WriteXml(field);
                }
            }
            XElement rawChannelsRoot;
            if (RawChannels != null)
            {
                rawChannelsRoot = new XElement("RawChannels");
                experiment.Add(rawChannelsRoot);
                XElement rawChannel;
                foreach (RawChannel raw in RawChannels)
                {
                    rawChannel = new XElement("RawChannel");
                    rawChannelsRoot.Add(rawChannel);
                    raw.WriteXml(rawChannel);
                }
            }
            XElement profileRoot;
            if (Profile != null)
            {
                // Because ReadXml always creates a Profile, a loaded experiment writes a Profile
                // element even when the file it came from had none.
                profileRoot = new XElement("Profile");
                experiment.Add(profileRoot);
                Profile.WriteXml(profileRoot);
            }
            XElement tracesRoot;
            // Traces is written only when Tmp2, Tmp4 or TmpSample is set, so loading a file
            // without trace data and saving it drops the Traces element even though ReadXml always
            // creates the object.
            if (Traces != null && (Traces.Tmp2 != null || Traces.Tmp4 != null || Traces.TmpSample != null))
            {
                tracesRoot = new XElement("Traces");
                experiment.Add(tracesRoot);
                Traces.WriteXml(tracesRoot);
            }
            XElement autoGainRoot;
            if (AutoGain != null)
            {
                // AutoGain and the three genotype lists behave like Profile: after any load they
                // are non-null, so their elements are always written.
                autoGainRoot = new XElement("AutoGain");
                experiment.Add(autoGainRoot);
                AutoGain.WriteXml(autoGainRoot);
            }
            XElement defaultAllelicGenotypesRoot;
            if (DefaultAllelicGenotypesList != null)
            {
                defaultAllelicGenotypesRoot = new XElement("DefaultAllelicGenotypes");
                experiment.Add(defaultAllelicGenotypesRoot);
                DefaultAllelicGenotypesList.WriteXml(defaultAllelicGenotypesRoot);
            }
            XElement defaultScatterGenotypesRoot;
            if (DefaultScatterGenotypesList != null)
            {
                defaultScatterGenotypesRoot = new XElement("DefaultScatterGenotypes");
                experiment.Add(defaultScatterGenotypesRoot);
                DefaultScatterGenotypesList.WriteXml(defaultScatterGenotypesRoot);
            }
            XElement defaultMeltGenotypesRoot;
            if (DefaultMeltGenotypesList != null)
            {
                defaultMeltGenotypesRoot = new XElement("DefaultMeltGenotypes");
                experiment.Add(defaultMeltGenotypesRoot);
                DefaultMeltGenotypesList.WriteXml(defaultMeltGenotypesRoot);
            }
            experiment.Add(new XElement("Locked", Utils.ConvertBoolToRotorGene3000String(Locked)));
            experiment.Add(new XElement("AllowExclusionEnabling", Utils.ConvertBoolToRotorGene3000String(AllowExclusionEnabling)));
            // PluginProgID and PluginData are written as text content with no conversion, so
            // XElement escapes any markup characters they contain.
            experiment.Add(new XElement("PluginProgID", PluginProgID));
            experiment.Add(new XElement("PluginData", PluginData));
            XElement analysisRoot;
            if (Analyses != null)
            {
                analysisRoot = new XElement("Analyses");
                experiment.Add(analysisRoot);
                XElement analysis;
                // Each analysis becomes a Quantitate element that Quantitate.WriteXml fills in
                // place.
                foreach (Quantitate quant in Analyses)
                {
                    analysis = new XElement("Quantitate");
                    analysisRoot.Add(analysis);
                    quant.WriteXml(analysis);
                }
            }
        }

        /// <summary>
        /// Two lookups: the first channel type whose Name equals name, then the first raw channel
        /// whose ChannelTypeRef equals that type's Key. The raw channel's Name is returned as its
        /// reference; null when either lookup finds nothing.
        /// </summary>
        public string GetRawChannelRefByName(string name)
        {
            // With duplicate names the earliest entry in the list wins.
            var type = this.ChannelTypes.FirstOrDefault(o => o.Name == name);
            if (type == null)
                return null;
            // Only the first type with a matching Name is tried. For example, with types A (Name
            // "Green", Key 1) and B (Name "Green", Key 2) and a single raw channel whose
            // ChannelTypeRef is 2, the search uses A's Key 1, finds no raw channel and returns
            // null; B is never consulted. Among raw channels sharing a Key, the first in
            // RawChannels wins.
            var raw = this.RawChannels.FirstOrDefault(o => o.ChannelTypeRef == type.Key);
            if (raw == null)
                return null;
            // The value returned is the raw channel's own Name, not the channel type name passed
            // in.
            return raw.Name;
        }
    }
}
