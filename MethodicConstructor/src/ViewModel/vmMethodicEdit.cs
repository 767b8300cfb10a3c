/*
 * Edits a single stored methodic. The constructor loads its description and builds editor view
 * models for tests, reaction mixes, channel settings, graphs, matrices and filter function
 * parameters. Alongside them it works out which tests, and which biomaterial and test pairs, are
 * still free for the calculation function or a matrix, by starting from all tests and taking away
 * the used ones. After loading, collection and property handlers keep those free lists, the
 * channel use counts and the one-settings-entry-per-name rule in step as commands add, delete or
 * rename items. Saving runs a blocking correctness check, then a completeness check that picks the
 * finished or draft status, uploads new or changed resource files and writes the description
 * through MethodicExportImport.
 */
namespace MethodicConstructor.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using ControlLibrary.Popups;
    using ControlLibrary.Popups.EditBoxes;
    using CommonLib;
    using DataAccess;
    using DataAccess.Entities;
    using DataAccess.MethodicExportImport;
    using DataAccess.Providers;
    using DeviceDriverLib;
    using MethodicConstructor.ViewModel.MatrixEdit;
    using Utilities.DataVirtualization;
    using MethodicDescriptionLib;
    using Utilities.MVVM;
    using Wintellect.PowerCollections;
    using System.Windows;
    using Utilities.SpecialCollections;
    using MethodicConstructor.CodeGeneration;
    using MethodicConstructor.View;

    /// <summary>
    /// Holds two layers of state: the description objects inside methodic, which are what gets
    /// saved, and the view model wrappers and free-choice lists, which exist only for editing and
    /// are rebuilt from the description each time the constructor runs.
    /// </summary>
    public class vmMethodicEdit : MultiViewWorkspace<viewMethodicEdit>
    {
        #region Fields

        /// <summary>
        /// The description being edited, and the object finally passed to
        /// MethodicExportImport.SaveMethodic. It stays null when the constructor receives null, and
        /// each CanExecute method below tests it for null before anything else.
        /// </summary>
        private MethodicDescription methodic;
        /// <summary>
        /// The stored entity handed to the constructor. It is read only while loading: its id for
        /// LoadMethodic, its biomaterial links, its calculation function resource and its print
        /// template resource.
        /// </summary>
        private Methodic dbMethodic;
        /// <summary>
        /// Paged lists behind the group selectors. The MethodicGroup and MethodicCmptGroup getters
        /// search them for the item whose id matches the description, so the selector receives an
        /// object from its own list.
        /// </summary>
        private VirtualizingCollection<MethodicGroup> methodicGroups;
        /// <summary>
        /// Filled the same way as methodicGroups and used only by the MethodicCmptGroup getter to
        /// find the matching entity.
        /// </summary>
        private VirtualizingCollection<MethodicCmptGroup> methodicCmptGroups;
        /// <summary>
        /// Every biomaterial, read once from Biomaterial.All() in the constructor.
        /// SelectedBiomaterials is filled with instances taken from this list, matched by id.
        /// </summary>
        private ObservableCollection<Biomaterial> allBiomaterials;
        /// <summary>
        /// The user's biomaterial choice. Its changes drive selectedBiomaterials_CollectionChanged,
        /// and its Count is compared with the number of free sample pairs of a test to decide
        /// whether that test is free for all biomaterials.
        /// </summary>
        private ObservableChangesControlCollection<Biomaterial> selectedBiomaterials;
        /// <summary>
        /// Filter functions of the current device model only. It stays null until a compatibility
        /// group with an analysis template is loaded or a group with a device model is chosen.
        /// </summary>
        private VirtualizingCollection<FilterFunction> filterFunctions;
        /// <summary>
        /// Tests not yet computed by the function and not placed in any matrix. The matrix handlers
        /// take a test out as soon as it is placed and put it back only when their pair counts show
        /// it is free again.
        /// </summary>
        private ObservableCollection<TestDescription> testsForChoose;
        /// <summary>
        /// Free biomaterial and test pairs, shared by the sample matrix view models. While a test
        /// is unused in sample matrices it has one pair per selected biomaterial, so counting its
        /// pairs against SelectedBiomaterials.Count tells whether it is fully free. For example,
        /// with 2 biomaterials a test with 2 pairs is fully free and one with 1 pair is used for
        /// one biomaterial.
        /// </summary>
        private ObservableCollection<MatrixBiomaterialTestDescription> sampleBiomaterialTestsForChoose;
        /// <summary>
        /// Free tests for control matrices, one entry per test with a null biomaterial, shared by
        /// the reagent matrix view models.
        /// </summary>
        private ObservableCollection<MatrixBiomaterialTestDescription> reagentBiomaterialTestsForChoose;
        /// <summary>
        /// Editor view models that mirror lists inside methodic. The add and delete commands change
        /// the wrapper list and the description list together, so both hold the same items.
        /// </summary>
        private ObservableCollection<vmReagentMatrixEdit> reagentMatrixes;
        /// <summary>
        /// Sample matrix view models; the biomaterial handler also reaches into each of them to
        /// drop pairs of a deselected biomaterial.
        /// </summary>
        private ObservableCollection<vmSampleMatrixEdit> sampleMatrixes;
        /// <summary>
        /// Graph rows, each wrapping one entry of methodic.Graphs.
        /// </summary>
        private ObservableCollection<vmGraphEdit> graphs;
        /// <summary>
        /// Test rows, each wrapping one entry of methodic.Tests and sharing enumerableValues.
        /// </summary>
        private ObservableCollection<vmTestEdit> tests;
        /// <summary>
        /// Reaction mix rows. Their channel collections are subscribed so channel counts and
        /// settings follow channel edits.
        /// </summary>
        private ObservableCollection<vmReactionMixEdit> reactionMixes;
        /// <summary>
        /// How many reaction-mix channels currently use each channel name. An entry is removed when
        /// its count would fall to zero, so ContainsKey means the name is in use.
        /// </summary>
        private Dictionary<string, int> channelsCountDict;
        /// <summary>
        /// Channel settings shown for editing. The handlers add or remove an entry here, in
        /// channelsSettingsDict and in methodic.ChannelsSettings together.
        /// </summary>
        private ObservableCollection<vmChannelSettingsEdit> channelsSettings;
        /// <summary>
        /// Index of the same settings objects by channel name, used to find the single entry for a
        /// name and to keep duplicates out.
        /// </summary>
        private Dictionary<string, vmChannelSettingsEdit> channelsSettingsDict;
        /// <summary>
        /// Every enumerable value, read once and handed to each vmTestEdit, so all test rows choose
        /// from the same list.
        /// </summary>
        private ObservableCollection<EnumerableValue> enumerableValues;
        /// <summary>
        /// Parameter value rows for the chosen filter function. Each wraps a description that is
        /// also stored in methodic.FilterFunctionParameterValues.
        /// </summary>
        private ObservableCollection<vmFilterFunctionParameterValue> filterFunctionParameterValues;
        /// <summary>
        /// Device model of the compatibility group. It is passed to channel settings rows and used
        /// to filter FilterFunctions, and may be null while no group with a device model is set.
        /// </summary>
        private DeviceModel deviceInfo;
        /// <summary>
        /// Mirrors whether methodic.ResultCalculationFunction is in use. Writing the field
        /// directly, as the constructor does, skips the property setter that creates or drops the
        /// function description.
        /// </summary>
        private bool isUseCalculationFunction;
        private bool isUseFilterFunction;
        /// <summary>
        /// Resource records for the print template and the calculation function files. SaveMethodic
        /// reads IsNew and IsDirty on them to decide whether to upload, copy or leave a file alone.
        /// </summary>
        private Resource printTemplate;
        /// <summary>
        /// Also read by CheckMethodicForDataIntegrity, where an empty Name means no function file
        /// was attached.
        /// </summary>
        private Resource resultCalculationFunction;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Builds the editor state from a stored methodic. With a null argument every list stays
        /// empty and methodic stays null, so all commands report CanExecute false. When the
        /// description cannot be loaded, an empty MethodicDescription is used and only the reaction
        /// mix and subscription steps below run.
        /// </summary>
        public vmMethodicEdit(Methodic m)
        {
            // The selector sources are created even when m is null, so the group selectors have
            // lists to show for a null methodic.
            this.methodicGroups = new VirtualizingCollection<MethodicGroup>(new DataAccess.Providers.ItemsProvider<MethodicGroup>());
            this.methodicCmptGroups = new VirtualizingCollection<MethodicCmptGroup>(new DataAccess.Providers.ItemsProvider<MethodicCmptGroup>());

            // ToList reads all biomaterials now, so matching the stored ids below works on an
            // in-memory list instead of querying per id.
            this.allBiomaterials = new ObservableCollection<Biomaterial>(Biomaterial.All().ToList());
            this.selectedBiomaterials = new ObservableChangesControlCollection<Biomaterial>();
            this.testsForChoose = new ObservableCollection<TestDescription>();
            this.sampleBiomaterialTestsForChoose = new ObservableCollection<MatrixBiomaterialTestDescription>();
            this.reagentBiomaterialTestsForChoose = new ObservableCollection<MatrixBiomaterialTestDescription>();

            this.reagentMatrixes = new ObservableCollection<vmReagentMatrixEdit>();
            this.sampleMatrixes = new ObservableCollection<vmSampleMatrixEdit>();
            this.graphs = new ObservableCollection<vmGraphEdit>();
            this.tests = new ObservableCollection<vmTestEdit>();
            this.reactionMixes = new ObservableCollection<vmReactionMixEdit>();

            // The count dictionary starts empty and is filled only by the reaction-mix loop below
            // and the channel handlers; the settings dictionary is filled from stored settings
            // first.
            this.channelsCountDict = new Dictionary<string, int>();
            this.channelsSettings = new ObservableCollection<vmChannelSettingsEdit>();
            this.channelsSettingsDict = new Dictionary<string, vmChannelSettingsEdit>();

            this.enumerableValues = new ObservableCollection<EnumerableValue>(EnumerableValue.All().ToList());

            this.filterFunctionParameterValues = new ObservableCollection<vmFilterFunctionParameterValue>();

            // Both flags start false and are assigned from the loaded description further down by
            // writing the fields, not the properties.
            this.isUseCalculationFunction = false;
            this.isUseFilterFunction = false;

            this.dbMethodic = m;
            if (dbMethodic != null)
            {
                // From here on the code reads methodic, the loaded description, and goes back to
                // dbMethodic only for biomaterial links and the two resources.
                this.methodic = MethodicExportImport.LoadMethodic(this.dbMethodic.Id);

                if (methodic == null)
                {
                    // The empty description skips all the list building below, so the free lists
                    // and editor rows stay empty apart from reaction mixes.
                    methodic = new MethodicDescription();
                }
                else
                {
                    // Only biomaterials that still exist in the full list are selected. A stored
                    // id with no match is skipped without a message.
                    foreach (MethodicBiomaterial mb in dbMethodic.MethodicBiomaterials)
                    {
                        // The id is copied to a local before the lambda captures it.
                        long id = mb.IdBiomaterial;
                        Biomaterial b = allBiomaterials.FirstOrDefault(o => o.Id == id);
                        if (b != null)
                        {
                            selectedBiomaterials.Add(b);
                        }
                    }

                    // Marks the loaded selection as the unchanged baseline, so biomaterials
                    // restored here do not count as user edits.
                    selectedBiomaterials.ResetToNonChanges();
                    
                    // Only the first function entry of the entity is read, and its resource
                    // becomes the calculation function file.
                    ResultCalculationFunction rcf = dbMethodic.ResultCalculationFunctions.FirstOrDefault();
                    if (rcf != null && rcf.Resource != null)
                    {
                        // The property has only a getter, so the field is set and the change is
                        // announced here.
                        resultCalculationFunction = rcf.Resource;
                        OnPropertyChanged<vmMethodicEdit>(o => o.ResultCalculationFunction);
                    }

                    if (m.Resource != null)
                    {
                        // m and dbMethodic are the same object at this point, so the test and the
                        // read refer to one entity.
                        printTemplate = dbMethodic.Resource;
                        OnPropertyChanged<vmMethodicEdit>(o => o.PrintTemplate);
                    }

                    // A device model and its filter function list exist only when the
                    // compatibility group has an analysis template. Without one, deviceInfo stays
                    // null and is passed to the channel settings as null.
                    if (methodic.MethodicCmptGroup != null && methodic.MethodicCmptGroup.AnalisysTemplate != null)
                    {
                        // Both the device model and the filter list come from the group; the
                        // filter compares each function's DeviceModelName with this model's Name.
                        this.deviceInfo = methodic.MethodicCmptGroup.DeviceInfo;
                        this.FilterFunctions = new VirtualizingCollection<FilterFunction>(
                            new ItemPreFilteredProvider<FilterFunction>(
                                o => o.DeviceModelName == this.deviceInfo.Name));
                    }

                    // The constructor builds the "free" sets by starting from every test and
                    // subtracting what is already used. Calculated tests are removed first, then
                    // tests placed in reagent matrices, then biomaterial and test pairs placed in
                    // sample matrices. For example, with tests T1, T2 and T3 where T2 is
                    // calculated and T3 sits in a reagent matrix, only T1 stays free for reagent
                    // matrices.
                    this.testsForChoose.Clear();
                    // A Set holds each test once, so the later removals need no duplicate
                    // handling.
                    Set<TestDescription> availableTestsInSample = new Set<TestDescription>();
                    Set<TestDescription> availableTestsInReagent = new Set<TestDescription>();
                    foreach (TestDescription t in methodic.Tests)
                    {
                        // TestsForChoose receives every test here, text-type ones included, before
                        // the used ones are taken out.
                        testsForChoose.Add(t);
                        // Text-type tests are never offered to matrices. They appear in
                        // TestsForChoose but not in the sample or reagent candidate sets.
                        if (t.TestType != E_ValueType.String)
                        {
                            availableTestsInSample.Add(t);
                            availableTestsInReagent.Add(t);
                        }
                        // One editor row is created for each test, including text and calculated
                        // tests, in the same order as methodic.Tests.
                        this.Tests.Add(new vmTestEdit(t, enumerableValues));
                    }
                    
                    channelsSettings.Clear();
                    // Stored channel settings are deduplicated by channel name. The first entry
                    // for a name wins, and later duplicates are not shown.
                    foreach (ChannelSettingsDescription csd in methodic.ChannelsSettings)
                    {
                        // Only the first stored entry for a name is indexed and shown.
                        if (!channelsSettingsDict.ContainsKey(csd.ChannelName))
                        {
                            // deviceInfo may still be null here when the group has no analysis
                            // template.
                            vmChannelSettingsEdit csdEdit = new vmChannelSettingsEdit(csd, deviceInfo);
                            channelsSettingsDict.Add(csd.ChannelName, csdEdit);
                            // The view model is added to the visible list only; the description
                            // already sits in methodic.ChannelsSettings.
                            channelsSettings.Add(csdEdit);
                        }
                    }

                    // A stored calculation function turns its checkbox on and subscribes to its
                    // CalculatedTests. Tests computed by the function are taken out of every
                    // choice list, because a test is computed either by the function or by a
                    // matrix.
                    if (methodic.ResultCalculationFunction != null)
                    {
                        isUseCalculationFunction = true;
                        // The handler is attached before the subtraction, but the loop below only
                        // reads CalculatedTests, so the handler does not fire during loading.
                        methodic.ResultCalculationFunction.CalculatedTests.CollectionChanged += FunctionCalculatedTests_CollectionChanged;

                        foreach (TestDescription t in methodic.ResultCalculationFunction.CalculatedTests)
                        {
                            // Removing a test that is not present changes nothing, so tests
                            // already taken out stay out.
                            testsForChoose.Remove(t);
                            if (t.TestType != E_ValueType.String)
                            {
                                // Only non-text tests were ever in these sets, so only they need
                                // removing.
                                availableTestsInReagent.Remove(t);
                                availableTestsInSample.Remove(t);
                            }
                        }
                    }

                    // Each selected biomaterial gets its own copy of the sample-free tests. A
                    // sample matrix takes a test per biomaterial, so the same test can be free for
                    // one biomaterial and used for another. For example, 2 biomaterials and 3
                    // tests give 6 candidate pairs before the matrices are subtracted.
                    Dictionary<BiomaterialDescription, Set<TestDescription>> availableBiomaterialTestsInSamples 
                        = new Dictionary<BiomaterialDescription,Set<TestDescription>>();
                    foreach (BiomaterialDescription b in methodic.Biomaterials)
                    {
                        // Calculated tests are already gone from availableTestsInSample at this
                        // point, so they get no pair for any biomaterial.
                        Set<TestDescription> availableTestsInSampleWithBiomaterial = new Set<TestDescription>();
                        availableBiomaterialTestsInSamples.Add(b, availableTestsInSampleWithBiomaterial);
                        foreach (TestDescription t in availableTestsInSample)
                        {
                            // Each biomaterial gets its own Set, so removing a pair for one
                            // biomaterial leaves the others untouched.
                            availableTestsInSampleWithBiomaterial.Add(t);
                        }
                    }

                    sampleMatrixes.Clear();
                    reagentMatrixes.Clear();
                    // Each stored matrix is sorted by IsForReagents into the reagent or sample
                    // view model list, and its used tests are taken out of the matching free sets.
                    foreach (ResultInterpretationMatrixDescription rimd in methodic.Matrixes)
                    {
                        if (rimd.IsForReagents)
                        {
                            foreach (MatrixBiomaterialTestDescription mbt in rimd.BiomaterialTests)
                            {
                                var t = mbt;
                                // A test placed in any reagent matrix leaves TestsForChoose and
                                // the reagent free set, but stays free for sample matrices.
                                testsForChoose.Remove(t.Test);
                                availableTestsInReagent.Remove(t.Test);
                            }

                            // The reagent matrix is subscribed before its view model is created.
                            // Changes the view model makes to BiomaterialTests are then reflected
                            // in TestsForChoose.
                            rimd.BiomaterialTests.CollectionChanged += ReagentMatrixBiomaterialTests_CollectionChanged;
                            // Each reagent matrix view model receives the same shared
                            // reagentBiomaterialTestsForChoose list.
                            reagentMatrixes.Add(new vmReagentMatrixEdit(rimd, methodic, this.reagentBiomaterialTestsForChoose));
                        }
                        else
                        {
                            foreach (MatrixBiomaterialTestDescription mbt in rimd.BiomaterialTests)
                            {
                                var t = mbt;
                                // A test in any sample matrix leaves TestsForChoose even if it is
                                // used for only one biomaterial.
                                testsForChoose.Remove(t.Test);
                                // A pair whose biomaterial is no longer selected has no entry in
                                // the dictionary and is skipped, so it removes nothing.
                                if (availableBiomaterialTestsInSamples.ContainsKey(t.Biomaterial))
                                {
                                    if (availableBiomaterialTestsInSamples[t.Biomaterial].Contains(t.Test))
                                    {
                                        // Only this biomaterial's set loses the test, so the test
                                        // stays free for the others. For example, T1 used for
                                        // blood in a matrix is still offered as a urine pair.
                                        availableBiomaterialTestsInSamples[t.Biomaterial].Remove(t.Test);
                                    }
                                }
                            }

                            // Here the view model is built before the handler is attached, so
                            // changes it makes to BiomaterialTests while being constructed do not
                            // reach SampleMatrixBiomaterialTests_CollectionChanged.
                            vmSampleMatrixEdit vmME = new vmSampleMatrixEdit(rimd, methodic, this.sampleBiomaterialTestsForChoose);
                            rimd.BiomaterialTests.CollectionChanged += SampleMatrixBiomaterialTests_CollectionChanged;
                            // The sample view model gets the shared sample list, not the reagent
                            // one.
                            sampleMatrixes.Add(vmME);
                        }
                    }

                    // Reagent candidates carry a null biomaterial because reagent matrices are not
                    // split by biomaterial.
                    foreach (TestDescription t in availableTestsInReagent)
                    {
                        (reagentBiomaterialTestsForChoose as ICollection<MatrixBiomaterialTestDescription>).Add(new MatrixBiomaterialTestDescription()
                        {
                            Biomaterial = null,
                            Test = t
                        });
                    }

                    // Expands the per-biomaterial sets into pairs. For example, blood {T1} and
                    // urine {T1, T2} give three pairs: blood T1, urine T1 and urine T2.
                    foreach (KeyValuePair<BiomaterialDescription, Set<TestDescription>> abt in availableBiomaterialTestsInSamples)
                    {
                        foreach (TestDescription t in abt.Value)
                        {
                            // Each pair object is new, so it is not the same object as any pair
                            // already stored in a matrix.
                            sampleBiomaterialTestsForChoose.Add(new MatrixBiomaterialTestDescription()
                            {
                                Biomaterial = abt.Key,
                                Test = t
                            });
                        }
                    }

                    graphs.Clear();
                    foreach (GraphDescription gd in methodic.Graphs)
                    {
                        // Each graph row receives the whole methodic along with its own
                        // description.
                        graphs.Add(new vmGraphEdit(gd, methodic));
                    }

                    // Parameter rows are rebuilt from the stored values, not from the function's
                    // parameter list.
                    filterFunctionParameterValues.Clear();
                    foreach (FilterFunctionParameterValueDescription fp in methodic.FilterFunctionParameterValues)
                    {
                        // The parameter entity is looked up by id; when none matches,
                        // SingleOrDefault gives null and that null is passed to the row.
                        long id = fp.IdParameter;
                        vmFilterFunctionParameterValue vmFP = new vmFilterFunctionParameterValue(fp, 
                            FilterFunctionParameter.SingleOrDefault(o => o.Id == id) );
                        // The row wraps the stored description object, so edits in the row change
                        // what gets saved.
                        filterFunctionParameterValues.Add(vmFP);
                    }

                    // The filter flag is derived from whether a function id is stored, not from
                    // the parameter values.
                    this.isUseFilterFunction = methodic.IdFilterFunction != null;
                }

                // This step runs for every loaded methodic, including an empty replacement. It
                // reads MethodicCmptGroup.DeviceInfo directly, so any reaction mix requires the
                // compatibility group to be set.
                foreach (ReactionMixDescription rmd in methodic.ReactionMixes)
                {
                    // The reaction mix row is given the group's device model directly, not the
                    // deviceInfo field.
                    vmReactionMixEdit rmEdit = new vmReactionMixEdit(rmd, methodic.MethodicCmptGroup.DeviceInfo);
                    // Rows are added in the order of methodic.ReactionMixes, matching the list
                    // that AddReactionMix and DelReactionMix keep in step.
                    reactionMixes.Add(rmEdit);
                    // Channel adds and removes on this mix are tracked from now on; the channels
                    // already present are counted just below.
                    rmEdit.Channels.CollectionChanged += ReactionMixChannels_CollectionChanged;

                    foreach (vmChannelEdit cd in rmEdit.Channels)
                    {
                        // Each existing channel is subscribed, so a later rename moves its count
                        // and settings to the new name.
                        cd.PropertyChanged += ReactionMixChannel_PropertyChanged;

                        // channelsCountDict counts how many reaction-mix channels use each channel
                        // name. The entry disappears when the count reaches zero. For example, two
                        // mixes that both use channel "A" give A=2.
                        if (channelsCountDict.ContainsKey(cd.Channel.Name))
                        {
                            // Two mixes that share a channel name share one settings entry; only
                            // the count grows.
                            channelsCountDict[cd.Channel.Name] += 1;
                        }
                        else
                        {
                            channelsCountDict.Add(cd.Channel.Name, 1);
                        }

                        // A channel name used by a mix but missing from the stored settings gets
                        // default settings with empty CalculationSettings. These are also added to
                        // the methodic, so every used name has exactly one settings entry.
                        if (!channelsSettingsDict.ContainsKey(cd.Channel.Name))
                        {
                            vmChannelSettingsEdit csDef = new vmChannelSettingsEdit(new ChannelSettingsDescription()
                            {
                                ChannelName = cd.Channel.Name,
                                CalculationSettings = ""
                            }, deviceInfo);
                            // The new entry is indexed under the channel name, so later channels
                            // with that name reuse it.
                            channelsSettingsDict.Add(cd.Channel.Name, csDef);
                            channelsSettings.Add(csDef);
                            // The default entry also goes into methodic.ChannelsSettings, so it is
                            // saved with the methodic.
                            methodic.ChannelsSettings.Add(csDef.ChannelSettings);
                        }
                    }
                }

                // Subscriptions are made after loading, so filling the collections above does not
                // fire the change handlers.
                methodic.PropertyChanged += methodic_PropertyChanged;
                // Tests_CollectionChanged treats methodic.Tests as the source for the choice
                // lists; the editor list Tests is changed by the commands separately.
                methodic.Tests.CollectionChanged += Tests_CollectionChanged;
                selectedBiomaterials.CollectionChanged += selectedBiomaterials_CollectionChanged;


                // The resource placeholders are never null after construction with a methodic. The
                // save code reads their Name without a null check.
                if (printTemplate == null)
                {
                    printTemplate = new Resource();

                    OnPropertyChanged<vmMethodicEdit>(o => o.PrintTemplate);
                }

                if (resultCalculationFunction == null)
                {
                    resultCalculationFunction = new Resource();

                    OnPropertyChanged<vmMethodicEdit>(o => o.ResultCalculationFunction);
                }
            }
        }

        #endregion Constructors

        /// <summary>
        /// Keeps the methodic biomaterial list and the sample candidate pairs in step with the
        /// selected biomaterials. Adding a biomaterial adds one pair for each non-calculated test.
        /// Removing it drops its pairs from the shared candidates, from each matrix's own
        /// candidates and from the matrices.
        /// </summary>
        void selectedBiomaterials_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Replace and Move fall through the switch with no effect.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var x in e.NewItems)
                        {
                            // The added items are Biomaterial entities from AllBiomaterials, not
                            // descriptions.
                            Biomaterial b = (Biomaterial)x;
                            // The id list and the description list are extended together; the
                            // integrity check counts BiomaterialIds, and the pair lists use
                            // Biomaterials.
                            methodic.BiomaterialIds.Add(b.Id);
                            // LoadBionaterial builds a description from the entity, so the new
                            // pairs refer to this description object rather than to the
                            // Biomaterial.
                            BiomaterialDescription bmd = MethodicExportImport.LoadBionaterial(b);
                            methodic.Biomaterials.Add(bmd);

                            // New pairs go only into the shared sample list. For example, 3 tests
                            // with 1 calculated add 2 pairs for the new biomaterial.
                            AddBiomaterialToMatrixBiomaterialTests(bmd, sampleBiomaterialTestsForChoose);
                        }

                        // A change for the property as a whole is raised in addition to the
                        // collection's own events.
                        OnPropertyChanged("SampleBiomaterialTestsForChoose");
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var x in e.OldItems)
                        {
                            // The entity is matched to its description through the id, since the
                            // pair lists refer to descriptions.
                            Biomaterial b = (Biomaterial)x;
                            // A deselected biomaterial is matched to its description by id. When
                            // no description matches, nothing is removed for it.
                            BiomaterialDescription bd = methodic.Biomaterials.FirstOrDefault(o => (o.Id == b.Id));
                            if (bd != null)
                            {
                                // Pairs are matched against bd, the object taken from
                                // methodic.Biomaterials, which is also the object the pairs were
                                // built with in the constructor and on Add.
                                RemoveBiomaterialFromMatrixBiomaterialTests(bd, sampleBiomaterialTestsForChoose);
                                methodic.BiomaterialIds.Remove(b.Id);
                                // The id and the description leave their lists together, keeping
                                // them the same length.
                                methodic.Biomaterials.Remove(bd);

                                foreach (vmSampleMatrixEdit vmSME in sampleMatrixes)
                                {
                                    // Each matrix loses this biomaterial both from its own
                                    // candidate list and from its placed pairs; removing the
                                    // placed pairs raises
                                    // SampleMatrixBiomaterialTests_CollectionChanged for each of
                                    // them.
                                    RemoveBiomaterialFromMatrixBiomaterialTests(bd, vmSME.BiomaterialTestsForChoose);
                                    RemoveBiomaterialFromMatrixBiomaterialTests(bd, vmSME.Matrix.BiomaterialTests);
                                }
                            }
                        }

                        // Raised once after all removed biomaterials are processed.
                        OnPropertyChanged("SampleBiomaterialTestsForChoose");
                    }

                    break;
                // A reset clears the pairs of every sample matrix and all sample candidates,
                // because none of the biomaterials remain.
                case NotifyCollectionChangedAction.Reset:
                    foreach (vmSampleMatrixEdit vmSME in sampleMatrixes)
                    {
                        vmSME.BiomaterialTestsForChoose.Clear();
                        vmSME.Matrix.BiomaterialTests.Clear();
                    }

                    // The shared list is cleared after the matrices, so no pair for any
                    // biomaterial is left anywhere.
                    sampleBiomaterialTestsForChoose.Clear();

                    methodic.BiomaterialIds.Clear();

                    OnPropertyChanged("SampleBiomaterialTestsForChoose");
                    break;
            }
        }

        #region Events

        /// <summary>
        /// Raised at the end of SaveMethodic once the correctness check has passed and the user has
        /// not gone back to editing; it carries the stored entity read again by id.
        /// </summary>
        public event EventHandler<MethodicSavedEventArgs> MethodicSaved;

        #endregion Events

        #region Event Handeling Methods

        /// <summary>
        /// Reacts to edits of the description itself. Exceptions go to UnknownException instead of
        /// propagating into the binding that raised the change.
        /// </summary>
        protected void methodic_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // The switch reacts to three property names; other changes of the description are
                // ignored.
                switch (e.PropertyName)
                {
                    case "Name1":
                        // DisplayName is built from Name1, so the displayed name follows the edit.
                        OnPropertyChanged("DisplayName");
                        break;
                    // Changing the compatibility group switches the device model for every
                    // reaction mix and filters the filter function list to that model. A group
                    // without a device model leaves the previous model in place.
                    case "MethodicCmptGroup":
                        if (methodic.MethodicCmptGroup != null && methodic.MethodicCmptGroup.DeviceInfo != null)
                        {
                            // deviceInfo is updated before FilterFunctions is rebuilt because the
                            // filter lambda reads this.deviceInfo.
                            deviceInfo = methodic.MethodicCmptGroup.DeviceInfo;

                            foreach (vmReactionMixEdit vmRME in this.reactionMixes)
                            {
                                // Each reaction mix row gets the new model through its own setter.
                                vmRME.DeviceInfo = methodic.MethodicCmptGroup.DeviceInfo;
                            }

                            // Assigning through the property raises the FilterFunctions change
                            // notification.
                            this.FilterFunctions = new VirtualizingCollection<FilterFunction>(
                                new ItemPreFilteredProvider<FilterFunction>(
                                    o => o.DeviceModelName == this.deviceInfo.Name));
                        }
                        // A group without a device model leaves FilterFunctions and the mixes as
                        // they were.
                        break;
                    // A new filter function resets the parameter values. One empty value is
                    // created for each parameter of the chosen function, in both the description
                    // and the editor list. Clearing the function leaves both lists empty.
                    case "IdFilterFunction":
                        // Old parameter rows and their descriptions are dropped first, so values
                        // of a previous function do not remain.
                        this.filterFunctionParameterValues.Clear();
                        this.methodic.FilterFunctionParameterValues.Clear();

                        if (methodic.IdFilterFunction != null)
                        {
                            // The function is looked up by the new id; when none matches, both
                            // lists stay empty.
                            FilterFunction ff = FilterFunction.SingleOrDefault(o => o.Id == methodic.IdFilterFunction.Value );
                            if( ff != null )
                            {
                                foreach( FilterFunctionParameter ffp in ff.FilterFunctionParameters )
                                {
                                    FilterFunctionParameterValueDescription ffpvd =
                                        new FilterFunctionParameterValueDescription()
                                        {
                                            IdParameter = ffp.Id
                                        };
                                    // Each value description starts with only its parameter id and
                                    // goes into the methodic, so it is saved.
                                    this.methodic.FilterFunctionParameterValues.Add( ffpvd );
                                    vmFilterFunctionParameterValue vmffpv = 
                                        new vmFilterFunctionParameterValue(ffpvd, ffp);

                                    // The row and the description are created as a pair, one per
                                    // parameter.
                                    this.filterFunctionParameterValues.Add(vmffpv);
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                // The exception is handed to UnknownException's constructor and not rethrown.
                new UnknownException(exc);
            }
        }

        #endregion Event Handeling Methods 

        #region Methods

        /// <summary>
        /// Adds one candidate pair for the given test per methodic biomaterial. With 3
        /// biomaterials, 3 pairs are added.
        /// </summary>
        protected void AddTestToMatrixBiomaterialTests(TestDescription test, IList<MatrixBiomaterialTestDescription> matrixBiomaterialTests)
        {
            // With no biomaterials selected nothing is added, so a new test gets sample pairs only
            // when a biomaterial is chosen later.
            foreach (BiomaterialDescription b in methodic.Biomaterials)
            {
                // Each pair is a new object, even for a test that already has pairs.
                matrixBiomaterialTests.Add(new MatrixBiomaterialTestDescription()
                {
                    Test = test,
                    Biomaterial = b
                });
            }
        }

        /// <summary>
        /// Removal is done in two passes because the target list cannot be changed while it is
        /// enumerated.
        /// </summary>
        protected void RemoveTestFromMatrixBiomaterialTests(TestDescription test, IList<MatrixBiomaterialTestDescription> matrixBiomaterialTests)
        {
            List<MatrixBiomaterialTestDescription> mbtForDel = new List<MatrixBiomaterialTestDescription>();
            foreach (MatrixBiomaterialTestDescription mbt in matrixBiomaterialTests)
            {
                var t = mbt;
                // Every pair for this test is collected, one per biomaterial present in the list.
                if (t.Test == test) mbtForDel.Add(t);
            }

            foreach(MatrixBiomaterialTestDescription mbt in mbtForDel)
            {
                var t = mbt;
                // The second pass removes the collected pairs from the list that was enumerated in
                // the first.
                matrixBiomaterialTests.Remove(t);
            }
        }

        /// <summary>
        /// Adds one pair per test for the given biomaterial and skips tests computed by the
        /// calculation function, since those are never chosen in matrices.
        /// </summary>
        protected void AddBiomaterialToMatrixBiomaterialTests(BiomaterialDescription biomaterial, IList<MatrixBiomaterialTestDescription> matrixBiomaterialTests)
        {
            // Text-type tests are not filtered out here, only calculated ones.
            foreach (TestDescription test in methodic.Tests)
            {
                // Without a function, each test of the methodic gets a pair. For example, 4 tests
                // with 1 calculated give 3 pairs.
                if (methodic.ResultCalculationFunction == null || !methodic.ResultCalculationFunction.CalculatedTests.Contains(test))
                {
                    matrixBiomaterialTests.Add(new MatrixBiomaterialTestDescription()
                    {
                        Test = test,
                        Biomaterial = biomaterial
                    });
                }
            }
        }

        /// <summary>
        /// Same two-pass removal as RemoveTestFromMatrixBiomaterialTests, but pairs are matched by
        /// biomaterial, so all tests of that biomaterial leave the list.
        /// </summary>
        protected void RemoveBiomaterialFromMatrixBiomaterialTests(BiomaterialDescription biomaterial, IList<MatrixBiomaterialTestDescription> matrixBiomaterialTests)
        {
            List<MatrixBiomaterialTestDescription> mbtForDel = new List<MatrixBiomaterialTestDescription>();
            foreach( MatrixBiomaterialTestDescription mbt in matrixBiomaterialTests )
            {
                var t = mbt;
                if( t.Biomaterial == biomaterial ) mbtForDel.Add( t );
            }

            foreach( MatrixBiomaterialTestDescription mbt in mbtForDel )
            {
                var t = mbt;
                // Removal goes through the IList, so an observable target raises its own remove
                // events.
                matrixBiomaterialTests.Remove( t );
            }
        }

        /// <summary>
        /// Keeps the choice lists in step with methodic.Tests. A new test is free everywhere. A
        /// removed test is dropped from the function, from every choice list and from every sample
        /// matrix.
        /// </summary>
        protected void Tests_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var x in e.NewItems)
                        {
                            // Items are cast to TestDescription; the description's test list holds
                            // only those.
                            TestDescription t = (TestDescription)x;
                            // A new test starts unused, so it enters TestsForChoose at once.
                            testsForChoose.Add(t);

                            // A new test becomes a reagent candidate here without the Текстовый
                            // type check the constructor applies.
                            reagentBiomaterialTestsForChoose.Add(new MatrixBiomaterialTestDescription
                            {
                                Test = t, 
                            });

                            // A sample pair is added for each selected biomaterial.
                            AddTestToMatrixBiomaterialTests(t, sampleBiomaterialTestsForChoose);
                        }

                        OnPropertyChanged("TestsForChoose");
                        OnPropertyChanged("SampleBiomaterialTestsForChoose");
                        OnPropertyChanged("ReagentBiomaterialTestsForChoose");
                    }
                    // The notifications are skipped when the event carries no new items.
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var x in e.OldItems)
                        {
                            // Each removed test is taken out of the function, the choice lists and
                            // the sample matrices in that order.
                            TestDescription t = (TestDescription)x;

                            // A deleted test must also leave the calculated list. That removal
                            // fires FunctionCalculatedTests_CollectionChanged, which re-adds
                            // candidates, and the removals below then take them away again.
                            if (methodic.ResultCalculationFunction != null)
                            {
                                methodic.ResultCalculationFunction.CalculatedTests.Remove(t);
                            }
                            testsForChoose.Remove(t);

                            // Only the first matching reagent entry is removed; the constructor
                            // creates one entry per test.
                            MatrixBiomaterialTestDescription mbt = reagentBiomaterialTestsForChoose.FirstOrDefault(o => o.Test == t);
                            if (mbt != null) reagentBiomaterialTestsForChoose.Remove(mbt);

                            // Pairs for all biomaterials leave the shared sample list.
                            RemoveTestFromMatrixBiomaterialTests(t, sampleBiomaterialTestsForChoose);
                            // The reagent entry for t is gone before these removals, so
                            // SampleMatrixBiomaterialTests_CollectionChanged finds no reagent
                            // candidate for t and does not put it back into TestsForChoose.
                            foreach (vmSampleMatrixEdit vmSME in sampleMatrixes)
                            {
                                RemoveTestFromMatrixBiomaterialTests(t, vmSME.Matrix.BiomaterialTests);
                            }
                        }

                        // Methodic is announced as well, since the description's test list
                        // changed.
                        OnPropertyChanged("SampleBiomaterialTestsForChoose");
                        OnPropertyChanged("ReagentBiomaterialTestsForChoose");
                        OnPropertyChanged("TestsForChoose");
                        OnPropertyChanged("Methodic");
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // With no tests left, the function's calculated list, the pairs in each sample
                    // and reagent matrix and all three choice lists are emptied.
                    if (methodic.ResultCalculationFunction != null) methodic.ResultCalculationFunction.CalculatedTests.Clear();
                    foreach (vmSampleMatrixEdit vmSME in sampleMatrixes)
                    {
                        vmSME.Matrix.BiomaterialTests.Clear();
                    }
                    foreach (vmReagentMatrixEdit vmRME in reagentMatrixes)
                    {
                        vmRME.Matrix.BiomaterialTests.Clear();
                    }
                    // The choice lists are cleared last, after the matrices, so nothing the matrix
                    // handlers add on the way survives.
                    testsForChoose.Clear();
                    sampleBiomaterialTestsForChoose.Clear();
                    reagentBiomaterialTestsForChoose.Clear();

                    OnPropertyChanged("TestsForChoose");
                    OnPropertyChanged("SampleBiomaterialTestsForChoose");
                    OnPropertyChanged("ReagentBiomaterialTestsForChoose");
                    break;
            }
        }

        /// <summary>
        /// Returns the first blocking error as a user message, or null. The order is: methodic
        /// names and groups, tests, reaction mixes, configurable parameters, reagents, the filter
        /// function flag, graphs, calculated results and matrices. Within each kind, Name1 values
        /// must be present and distinct, and so must Designation values.
        /// </summary>
        protected string CheckMethodicForDataCorrectness()
        {
            string message;
            // Each branch of this chain sets message, and the first failing rule decides it; the
            // item checks in the final branch return early instead.
            if (string.IsNullOrEmpty(methodic.Name1))
            {
                message = "Для методики не задано наименование (основной язык). Задайте наименование.";
            }
            else if (DataAccess.Entities.Methodic.Exists(o => o.Name1.Equals(methodic.Name1) && !o.Id.Equals(this.methodic.Id)))
            {
                message = "Методика с заданным наименованием (основной язык) уже существует. Задайте другое наименование.";
            }
            else if (string.IsNullOrEmpty(methodic.ShortName1))
            {
                message = "Для методики не задано краткое наименование (основной язык). Задайте краткое наименование.";
            }
            else if (DataAccess.Entities.Methodic.Exists(o => o.ShortName1.Equals(methodic.ShortName1) && !o.Id.Equals(this.methodic.Id)))
            {
                message = "Методика с заданным кратким наименованием (основной язык) уже существует. Задайте другое краткое наименование.";
            }
            else if (methodic.MethodicCmptGroup == null)
            {
                // Both groups are required before any item check runs.
                message = "Для методики не задана группа совместимости. Выберите группу совместимости.";
            }
            else if (methodic.MethodicGroup == null)
            {
                message = "Для методики не задана группа. Выберите группу.";
            }
            else
            {
                // These sets are reused by each section and cleared at its start, so duplicates
                // are found only within one kind. A test and a reagent may both be named X.
                Set<string> prefferedNames = new Set<string>();
                Set<string> calculationNames = new Set<string>();
                Set<string> enumValuesDesignation = new Set<string>();

                #region Results
                foreach (TestDescription t in methodic.Tests)
                {
                    // Empty values are checked before duplicates, so a second blank name is
                    // reported as missing rather than repeated.
                    if (string.IsNullOrEmpty(t.Name1))
                    {
                        message = "Для одного из результатов методики не задано наименование (основной язык).";
                        return message;
                    }
                    else if (string.IsNullOrEmpty(t.Designation))
                    {
                        message = "Для одного из результатов методики не задано обозначение для расчётов.";
                        return message;
                    }
                    else if (prefferedNames.Contains(t.Name1))
                    {
                        message = string.Format("Для нескольких результатов методики задано одинаковое наименование (основной язык) \"{0}\". Задайте разные наменования для всех результатов методики.",
                            t.Name1);
                        return message;
                    }
                    else
                    {
                        // Name1 is recorded before the designation is checked, so a later test
                        // with the same Name1 is reported by name even if its designation also
                        // clashes.
                        prefferedNames.Add(t.Name1);

                        if (calculationNames.Contains(t.Designation))
                        {
                            message = string.Format("Для нескольких результатов методики задано одинаковое обозначение для расчётов \"{0}\". Задайте разные обозначения для расчётов для всех результатов методики.",
                                t.Designation);
                            return message;
                        }
                        else
                        {
                            calculationNames.Add(t.Designation);

                            // Enumerated value designations only have to be unique within one
                            // test. Two tests may both use the same value designation.
                            enumValuesDesignation.Clear();

                            // Each value of a test needs a designation that is unique within that
                            // test.
                            foreach (EnumerableValueDescription ev in t.AvailableValues)
                            {
                                if (string.IsNullOrEmpty(ev.Designation))
                                {
                                    message = string.Format("Для одного из значений теста \"{0}\" не задано обозначение для расчётов.",
                                        t.Name1);
                                    return message;
                                }
                                else if (enumValuesDesignation.Contains(ev.Designation))
                                {
                                    message = string.Format("Для нескольких значений теста \"{0}\" задано одинаковое обозначение для расчётов \"{1}\". Задайте разные обозначения для расчётов для всех значений теста.",
                                        t.Name1, ev.Designation);
                                    return message;
                                }
                                else
                                {
                                    enumValuesDesignation.Add(ev.Designation);
                                }
                            }
                        }
                    }
                }
                #endregion

                #region ReactionMixes
                prefferedNames.Clear();
                calculationNames.Clear();
                foreach (ReactionMixDescription rmd in methodic.ReactionMixes)
                {
                    if (string.IsNullOrEmpty(rmd.Name1))
                    {
                        message = "Для одной из реакционных смесей не задано наименование (основной язык).";
                        return message;
                    }
                    else if (string.IsNullOrEmpty(rmd.Designation))
                    {
                        message = "Для одной из реакционных смесей не задано обозначение для расчётов для точек.";
                        return message;
                    }
                    else if (prefferedNames.Contains(rmd.Name1))
                    {
                        message = string.Format("Для нескольких реакционных смесей задано одинаковое наименование (основной язык) \"{0}\". Задайте разные наменования для всех реакционных смесей.",
                            rmd.Name1);
                        return message;
                    }
                    else
                    {
                        prefferedNames.Add(rmd.Name1);

                        if (calculationNames.Contains(rmd.Designation))
                        {
                            message = string.Format("Для нескольких реакционных смесей задано одинаковое обозначение для расчётов \"{0}\". Задайте разные обозначения для расчётов для всех реакционных смесей.",
                                rmd.Designation);
                            return message;
                        }
                        else
                        {
                            calculationNames.Add(rmd.Designation);

                            // A reaction mix channel with an empty name counts as not selected and
                            // blocks the save.
                            foreach (ChannelDescription cd in rmd.Channels)
                            {
                                if (string.IsNullOrEmpty(cd.Name))
                                {
                                    message = "Один из каналов детекции не задан.";
                                    return message;
                                }
                            }
                        }
                    }
                }
                #endregion ReactionMixes

                #region ConfigurableParameters
                prefferedNames.Clear();
                calculationNames.Clear();
                // Configurable parameters follow the same name and designation rules as tests,
                // without nested values.
                foreach (ConfigurableParameterDescription ccd in methodic.ConfigurableParameters)
                {
                    if (string.IsNullOrEmpty(ccd.Name1))
                    {
                        message = "Для одного из параметров набора реагентов не задано наименование (основной язык).";
                        return message;
                    }
                    else if (string.IsNullOrEmpty(ccd.Designation))
                    {
                        message = "Для одного из параметров набора реагентов не задано обозначение для расчётов.";
                        return message;
                    }
                    else if (prefferedNames.Contains(ccd.Name1))
                    {
                        message = string.Format("Для нескольких параметров набора реагентов задано одинаковое наименование (основной язык) \"{0}\". Задайте разные наменования для всех параметров набора реагентов.",
                            ccd.Name1);
                        return message;
                    }
                    else
                    {
                        prefferedNames.Add(ccd.Name1);

                        if (calculationNames.Contains(ccd.Designation))
                        {
                            message = string.Format("Для нескольких параметров набора реагентов задано одинаковое обозначение для расчётов \"{0}\". Задайте разные обозначения для расчётов для всех параметров набора реагентов.",
                                ccd.Designation);
                            return message;
                        }
                        else
                        {
                            calculationNames.Add(ccd.Designation);
                        }
                    }
                }
                #endregion ConfigurableParameters

                #region Reagents
                prefferedNames.Clear();
                calculationNames.Clear();
                // Reagents follow the same two rules with their own fresh sets.
                foreach (ReagentDescription r in methodic.Reagents)
                {
                    if (string.IsNullOrEmpty(r.Name1))
                    {
                        message = "Для одного из реагентов не задано наименование (основной язык).";
                        return message;
                    }
                    else if (string.IsNullOrEmpty(r.Designation))
                    {
                        message = "Для одного из реагентов не задано обозначение для расчётов.";
                        return message;
                    }
                    else if (prefferedNames.Contains(r.Name1))
                    {
                        message = string.Format("Для нескольких реагентов задано одинаковое наименование (основной язык) \"{0}\". Задайте разные наменования для всех реагентов.",
                            r.Name1);
                        return message;
                    }
                    else
                    {
                        prefferedNames.Add(r.Name1);

                        if (calculationNames.Contains(r.Designation))
                        {
                            message = string.Format("Для нескольких реагентов задано одинаковое обозначение для расчётов \"{0}\". Задайте разные обозначения для расчётов для всех реагентов.",
                                r.Designation);
                            return message;
                        }
                        else
                        {
                            calculationNames.Add(r.Designation);
                        }
                    }
                }
                #endregion Reagents

                // Choosing to use a filter function without picking one stops the checks here. The
                // checks after this point run only when the flag and the choice agree.
                if (IsUseFilterFunction && methodic.IdFilterFunction == null)
                {
                    message = "Для методики не выбрана функция фильтрации. (Но указано её использование.)";
                }
                else
                {
                    #region Graphs
                    prefferedNames.Clear();
                    calculationNames.Clear();
                    // Component sets are cleared for each graph, so components of different graphs
                    // may share names and designations.
                    Set<string> componentPreferedNames = new Set<string>();
                    Set<string> componentCalculationNames = new Set<string>();
                    foreach (GraphDescription gr in methodic.Graphs)
                    {
                        if (string.IsNullOrEmpty(gr.Name1))
                        {
                            message = "Для одного из графиков не задано наименование (основной язык).";
                            return message;
                        }
                        else if (string.IsNullOrEmpty(gr.Designation))
                        {
                            message = "Для одного из графиков не задано обозначение для расчётов.";
                            return message;
                        }
                        else if (prefferedNames.Contains(gr.Name1))
                        {
                            message = string.Format("Для нескольких графиков задано одинаковое наименование (основной язык) \"{0}\". Задайте разные наменования для всех графиков.",
                                gr.Name1);
                            return message;
                        }
                        else
                        {
                            prefferedNames.Add(gr.Name1);

                            if (calculationNames.Contains(gr.Designation))
                            {
                                message = string.Format("Для нескольких графиков задано одинаковое обозначение для расчётов \"{0}\". Задайте разные обозначения для расчётов для всех графиков.",
                                    gr.Designation);
                                return message;
                            }
                            else
                            {
                                calculationNames.Add(gr.Designation);

                                componentPreferedNames.Clear();
                                componentCalculationNames.Clear();

                                // Component messages name their graph by its Name1.
                                foreach (GraphComponentDescription gc in gr.Components)
                                {
                                    if (string.IsNullOrEmpty(gc.Name1))
                                    {
                                        message = string.Format("Для одного из компонентов графика \"{0}\" не задано наименование (основной язык).", 
                                            gr.Name1);
                                        return message;
                                    }
                                    else if (string.IsNullOrEmpty(gc.Designation))
                                    {
                                        message = string.Format("Для одного из компонентов графика \"{0}\" не задано обозначение для расчётов.",
                                            gr.Name1);
                                        return message;
                                    }
                                    else if (componentPreferedNames.Contains(gc.Name1))
                                    {
                                        message = string.Format("Для нескольких компонентов графика \"{0}\" задано одинаковое наименование (основной язык) \"{1}\". Задайте разные наменования для всех графиков.",
                                            gr.Name1, gc.Name1);
                                        return message;
                                    }
                                    else
                                    {
                                        componentPreferedNames.Add(gc.Name1);

                                        if (componentCalculationNames.Contains(gc.Designation))
                                        {
                                            message = string.Format("Для нескольких компонентов графика \"{0}\" задано одинаковое обозначение для расчётов \"{1}\". Задайте разные обозначения для расчётов для всех графиков.",
                                                gr.Name1, gc.Designation);
                                            return message;
                                        }
                                        else
                                        {
                                            componentCalculationNames.Add(gc.Designation);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    #region CalculationFunction
                    // Calculated results are checked only while the function is in use.
                    // methodic.ResultCalculationFunction is then expected to be non-null.
                    if (isUseCalculationFunction)
                    {
                        prefferedNames.Clear();
                        calculationNames.Clear();
                        // Only the extra results of the function are checked here; the tests it
                        // computes were checked with the other tests above.
                        foreach (ResultCalculationFunctionResultDescription rd in methodic.ResultCalculationFunction.CalculatedResults)
                        {
                            if (string.IsNullOrEmpty(rd.Name1))
                            {
                                message = "Для одного из дополнителных результатов функции расчёта результатов не задано наименование (основной язык).";
                                return message;
                            }
                            else if (string.IsNullOrEmpty(rd.Designation))
                            {
                                message = "Для одного из дополнителных результатов функции расчёта результатов не задано обозначение для расчётов.";
                                return message;
                            }
                            else if (prefferedNames.Contains(rd.Name1))
                            {
                                message = string.Format("Для нескольких дополнителных результатов функции расчёта результатов задано одинаковое наименование (основной язык) \"{0}\". Задайте разные наменования для всех дополнителных результатов функции расчёта результатов.",
                                    rd.Name1);
                                return message;
                            }
                            else
                            {
                                prefferedNames.Add(rd.Name1);

                                if (calculationNames.Contains(rd.Designation))
                                {
                                    message = string.Format("Для нескольких дополнителных результатов функции расчёта результатов задано одинаковое обозначение для расчётов \"{0}\". Задайте разные обозначения для расчётов для всех дополнителных результатов функции расчёта результатов.",
                                        rd.Designation);
                                    return message;
                                }
                                else
                                {
                                    calculationNames.Add(rd.Designation);
                                }
                            }
                        }
                    }
                    #endregion CalculationFunction

                    #region Matrixes
                    // Sample and reagent matrices share one name set, so a sample matrix and a
                    // reagent matrix cannot have the same name.
                    prefferedNames.Clear();
                    // Matrices need only a unique Name; they have no designation.
                    foreach (vmSampleMatrixEdit vmRME in sampleMatrixes)
                    {
                        if (string.IsNullOrEmpty(vmRME.Matrix.Name))
                        {
                            message = "Для одной из матриц интерпретации результатов образцов не задано наименование (основной язык).";
                            return message;
                        }
                        else if (prefferedNames.Contains(vmRME.Matrix.Name))
                        {
                            message = string.Format("Для нескольких матриц интерпретации результатов задано одинаковое наименование (основной язык) \"{0}\". Задайте разные наменования для всех матриц.",
                                vmRME.Matrix.Name);
                            return message;
                        }
                        else if (vmRME.IsNeedUpdateStructure)
                        {
                            message = string.Format("У матрицы интерпретации результатов образцов \"{0}\" структура не соответствует исходным данным и рассчитываемым тестам. Обновите структуру матрицы.",
                                vmRME.Matrix.Name);
                            return message;
                        }
                        else
                        {
                            // Sample names stay in the set, so the reagent loop below compares
                            // against them too.
                            prefferedNames.Add(vmRME.Matrix.Name);
                        }
                    }

                    // Reagent matrices get the same three checks, with the control wording in the
                    // messages.
                    foreach (vmReagentMatrixEdit vmRME in reagentMatrixes)
                    {
                        if (string.IsNullOrEmpty(vmRME.Matrix.Name))
                        {
                            message = "Для одной из матриц интерпретации результатов контролей не задано наименование (основной язык).";
                            return message;
                        }
                        else if (prefferedNames.Contains(vmRME.Matrix.Name))
                        {
                            message = string.Format("Для нескольких матриц интерпретации результатов задано одинаковое наименование (основной язык) \"{0}\". Задайте разные наменования для всех матриц.",
                                vmRME.Matrix.Name);
                            return message;
                        }
                        else if (vmRME.IsNeedUpdateStructure)
                        {
                            message = string.Format("У матрицы интерпретации результатов контролей \"{0}\" структура не соответствует исходным данным и рассчитываемым тестам. Обновите структуру матрицы.",
                                vmRME.Matrix.Name);
                            return message;
                        }
                        else
                        {
                            prefferedNames.Add(vmRME.Matrix.Name);
                        }
                    }
                    #endregion Matrixes

                    // Reaching this point means every rule above passed.
                    message = null;
                }
            }

            return message;
        }

        /// <summary>
        /// Returns the first completeness problem, or null. A problem here still allows a draft
        /// save. It covers Name2 values, at least one biomaterial, values for discrete tests,
        /// values for configurable parameters that do not depend on a series, the function file,
        /// filled matrices and full result coverage.
        /// </summary>
        protected string CheckMethodicForDataIntegrity()
        {
            // Unlike the correctness check, any message here can be accepted by saving as a draft.
            string message;
            if (string.IsNullOrEmpty(methodic.Name2))
            {
                message = "Для методики не задано наименование (дополнительный язык).";
            }
            else if (DataAccess.Entities.Methodic.Exists(o => o.Name2.Equals(methodic.Name2) && !o.Id.Equals(this.methodic.Id)))
            {
                message = "Методика с заданным наименованием (дополнительный язык) уже существует.";
            }
            else if (string.IsNullOrEmpty(methodic.ShortName2))
            {
                message = "Для методики не задано краткое наименование (дополнительный язык).";
            }
            else if (DataAccess.Entities.Methodic.Exists(o => o.ShortName2.Equals(methodic.ShortName2) && !o.Id.Equals(this.methodic.Id)))
            {
                message = "Методика с заданным кратким наименованием (дополнительный язык) уже существует.";
            }
            else if (this.methodic.BiomaterialIds.Count == 0)
            {
                message = string.Format("Для методики не выбрано ни одного биоматериала");
            }
            else
            {
                // Only second-language names are compared here; first-language names and
                // designations are checked by CheckMethodicForDataCorrectness, which SaveMethodic
                // runs first.
                Set<string> names = new Set<string>();
                foreach (TestDescription td in methodic.Tests)
                {
                    var t = td;
                    if( string.IsNullOrEmpty( t.Name2 ) )
                    {
                        message = "Для одного из результатов методики не задано наименование (дополнительный язык).";
                        return message;
                    }
                    else if( names.Contains( t.Name2 ) )
                    {
                        message = string.Format("Для нескольких результатов методики задано одинаковое наименование (дополнительный язык) \"{0}\".", t.Name2);
                        return message;
                    }
                    else if( t.TestType == E_ValueType.Enum && t.AvailableValues.Count == 0 )
                    {
                        message = string.Format("Для результата \"{0}\" не задано не одного возможного значения.", t.Name1);
                        return message;
                    }
                    else
                    {
                        // The name is recorded only after all three checks pass for this test.
                        names.Add(t.Name2);
                    }
                }

                names.Clear();
                foreach (ReactionMixDescription rmd in methodic.ReactionMixes)
                {
                    if (string.IsNullOrEmpty(rmd.Name2))
                    {
                        message = "Для одной из реакционных смесей не задано наименование (дополнительный язык).";
                        return message;
                    }
                    else if (names.Contains(rmd.Name2))
                    {
                        message = string.Format("Для нескольких реакционных смесей задано одинаковое наименование (дополнительный язык) \"{0}\".", rmd.Name2);
                        return message;
                    }
                    else
                    {
                        names.Add(rmd.Name2);
                    }
                }

                names.Clear();
                foreach (ConfigurableParameterDescription ccd in methodic.ConfigurableParameters)
                {
                    if (string.IsNullOrEmpty(ccd.Name2))
                    {
                        message = "Для одного из параметров набора реагентов не задано наименование (дополнительный язык).";
                        return message;
                    }
                    else if (names.Contains(ccd.Name2))
                    {
                        message = string.Format("Для нескольких параметров набора реагентов задано одинаковое наименование (дополнительный язык) \"{0}\".", ccd.Name2);
                        return message;
                    }
                    else if (!ccd.IsSerieValue && string.IsNullOrEmpty(ccd.Value))
                    {
                        message = string.Format("Для параметра \"{0}\" набора реагентов не задано значение. (Для параметров, не зависящих от серии должно быть задано значение.)", ccd.Name1);
                        return message;
                    }
                    else
                    {
                        names.Add(ccd.Name2);
                    }
                }

                names.Clear();
                foreach(ReagentDescription r in methodic.Reagents)
                {
                    if( string.IsNullOrEmpty( r.Name2 ) )
                    {
                        message = "Для одного из реагентов не задано наименование (дополнительный язык).";
                        return message;
                    }
                    else if( names.Contains( r.Name2 ) )
                    {
                        message = string.Format("Для нескольких реагентов задано одинаковое наименование (дополнительный язык) \"{0}\".", r.Name2);
                        return message;
                    }
                    else
                    {
                        names.Add(r.Name2);
                    }
                }

                names.Clear();
                Set<string> componentNames = new Set<string>();
                // Graph and component Name2 values follow the pattern of the correctness check,
                // with components compared per graph.
                foreach( GraphDescription gd in methodic.Graphs )
                {
                    if( string.IsNullOrEmpty( gd.Name2 ) )
                    {
                        message = "Для одного из графиков не задано наименование (дополнительный язык).";
                        return message;
                    }
                    else if( names.Contains( gd.Name2 ) )
                    {
                        message = string.Format("Для нескольких графиков задано одинаковое наименование (дополнительный язык) \"{0}\".", gd.Name2);
                        return message;
                    }
                    else
                    {
                        names.Add(gd.Name2);

                        // The component set is cleared per graph, so equal Name2 values in
                        // different graphs are allowed.
                        componentNames.Clear();
                        foreach (GraphComponentDescription gc in gd.Components)
                        {
                            if (string.IsNullOrEmpty(gc.Name2))
                            {
                                message = string.Format("Для одного из компонентов графика \"{0}\" не задано наименование (дополнительный язык).", gd.Name1);
                                return message;
                            }
                            else if (componentNames.Contains(gc.Name2))
                            {
                                message = string.Format("Для нескольких компонентов графика \"{0}\" задано одинаковое наименование (дополнительный язык) \"{1}\".", gd.Name2, gc.Name2);
                                return message;
                            }
                            else
                            {
                                componentNames.Add(gc.Name2);
                            }
                        }
                    }
                }

                // Tests computed by the function count as covered for every biomaterial and for
                // controls, so the coverage check below skips them.
                Set<TestDescription> availableTestsInSample = new Set<TestDescription>();

                if (isUseCalculationFunction)
                {
                    names.Clear();
                    // Extra function results need distinct Name2 values, checked only while the
                    // function is used.
                    foreach (ResultCalculationFunctionResultDescription r in methodic.ResultCalculationFunction.CalculatedResults)
                    {
                        var td = r;
                        if (string.IsNullOrEmpty(td.Name2))
                        {
                            message = "Для одного из дополнителных результатов функции расчёта результатов не задано наименование (дополнительный язык).";
                            return message;
                        }
                        else if (names.Contains(td.Name2))
                        {
                            message = string.Format("Для нескольких дополнителных результатов функции расчёта результатов задано одинаковое наименование (дополнительный язык) \"{0}\". Задайте разные наменования для всех дополнителных результатов функции расчёта результатов.",
                                td.Name2);
                            return message;
                        }
                        else
                        {
                            names.Add(td.Name2);
                        }
                    }

                    foreach (TestDescription t in methodic.ResultCalculationFunction.CalculatedTests)
                    {
                        // Calculated tests go into the set that the coverage loop uses to skip a
                        // test.
                        availableTestsInSample.Add(t);
                    }

                    // Using the function requires its files. An empty resource name means no file
                    // was attached.
                    if (string.IsNullOrEmpty(resultCalculationFunction.Name))
                    {
                        message = "Для методики не заданы файлы, содержащие функцию расчёта результатов.";
                        return message;
                    }
                }

                // Collects, for each test, the biomaterials some sample matrix interprets it for.
                // A test counts as covered only when this set contains every methodic biomaterial.
                // For example, T1 present for blood but not urine reports urine.
                Dictionary<TestDescription, Set<BiomaterialDescription>> availableBiomaterialsForSampleTest = new Dictionary<TestDescription, Set<BiomaterialDescription>>();
                // Each sample matrix must be non-empty and have complete cells before its pairs
                // count towards coverage.
                foreach (vmSampleMatrixEdit vmRME in sampleMatrixes)
                {
                    // An empty matrix is reported before its structure and cells are checked.
                    if( vmRME.Matrix.BiomaterialTests.Count == 0 )
                    {
                        message = string.Format("Для матрицы интерпретации результатов образцов \"{0}\" не задано не одного биоматериала и теста",
                            vmRME.Matrix.Name);
                        return message;
                    }

                    // vmSampleMatrixEdit is accepted where vmReagentMatrixEdit is declared, so the
                    // same cell check serves both matrix kinds.
                    string matrixError = checkMatrixDataIntegrity(vmRME);
                    if (matrixError != null)
                    {
                        message = matrixError;
                        return message;
                    }

                    foreach (MatrixBiomaterialTestDescription mbt in vmRME.Matrix.BiomaterialTests)
                    {
                        Set<BiomaterialDescription> availableBiomaterialsForTest;
                        // The per-test set is created the first time the test is seen and reused
                        // for later pairs, across all sample matrices.
                        if (availableBiomaterialsForSampleTest.ContainsKey(mbt.Test))
                        {
                            availableBiomaterialsForTest = availableBiomaterialsForSampleTest[mbt.Test];
                        }
                        else
                        {
                            availableBiomaterialsForTest = new Set<BiomaterialDescription>();
                            availableBiomaterialsForSampleTest.Add(mbt.Test, availableBiomaterialsForTest);
                        }

                        if (!availableBiomaterialsForTest.Contains(mbt.Biomaterial))
                        {
                            availableBiomaterialsForTest.Add(mbt.Biomaterial);
                        }
                    }
                }

                // Control matrices get the same emptiness and cell checks.
                Set<TestDescription> availableTestsInReagents = new Set<TestDescription>();
                foreach (vmReagentMatrixEdit vmRME in reagentMatrixes)
                {
                    if (vmRME.Matrix.BiomaterialTests.Count == 0)
                    {
                        message = string.Format("Для матрицы интерпретации результатов контролей \"{0}\" не задано не одного теста",
                            vmRME.Matrix.Name);
                        return message;
                    }

                    string matrixError = checkMatrixDataIntegrity(vmRME);
                    if (matrixError != null)
                    {
                        message = matrixError;
                        return message;
                    }

                    foreach (MatrixBiomaterialTestDescription mbt in vmRME.Matrix.BiomaterialTests)
                    {
                        // For controls only the test matters, so a plain set of tests is enough.
                        availableTestsInReagents.Add(mbt.Test);
                    }
                }

                // Every non-calculated test must be interpreted by a sample matrix for every
                // biomaterial and also by some reagent matrix. The first gap found is reported.
                foreach( TestDescription td in methodic.Tests)
                {
                    var t = td;
                    // A test that is not calculated must pass three checks in order: some sample
                    // matrix uses it, each biomaterial is covered, and some reagent matrix uses
                    // it. For example, T2 covered for all biomaterials but absent from every
                    // reagent matrix fails the third.
                    if (!availableTestsInSample.Contains(t))
                    {
                        if (!availableBiomaterialsForSampleTest.ContainsKey(t))
                        {
                            message = string.Format("Тест \"{0}\" для образцов не расчитывается в методике. (Тест должен расчитываться либо в функции расчёта результатов, либо в одной из матриц интерпретации результатов для контролей.",
                                t.Name1);
                            return message;
                        }
                        else
                        {
                            Set<BiomaterialDescription> availableBiomaterials = availableBiomaterialsForSampleTest[t];
                            foreach (BiomaterialDescription bmd in methodic.Biomaterials)
                            {
                                // Biomaterials are checked in the order of methodic.Biomaterials,
                                // so the first uncovered one is named.
                                if (!availableBiomaterials.Contains(bmd))
                                {
                                    message = string.Format("Тест \"{0}\" для образцов с биоматериалом \"{1}\" не расчитывается в методике. (Тест должен расчитываться либо в функции расчёта результатов, либо в одной из матриц интерпретации результатов для контролей.",
                                        t.Name1, bmd.Name1);
                                    return message;
                                }
                            }

                            if (!availableTestsInReagents.Contains(t))
                            {
                                message = string.Format("Тест \"{0}\" для контролей не расчитывается в методике. (Тест должен расчитываться либо в функции расчёта результатов, либо в одной из матриц интерпретации результатов для контролей.",
                                    t.Name1);
                                return message;
                            }
                        }
                    }
                }

                // Every completeness rule passed, so SaveMethodic will mark the methodic finished.
                message = null;
            }

            return message;
        }

        /// <summary>
        /// A matrix is complete when it has clause and result columns, at least one record, and
        /// every quantitative cell with both bounds. Every discrete cell must have a value, and a
        /// record loaded without a value for a column has an empty cell. Cells of other types are
        /// not checked.
        /// </summary>
        protected string checkMatrixDataIntegrity(vmReagentMatrixEdit matrixEdit)
        {
            // A structure needs at least one clause column and one result column; either one
            // missing gives the structure message.
            if (matrixEdit.MatrixClauseColumns.Count == 0 ||
                matrixEdit.MatrixResultColumns.Count == 0)
            {
                return string.Format( "Для матрицы \"{0}\" не задана структура.", matrixEdit.Matrix.Name);
            }
            else if ( matrixEdit.MatrixRecords.Count == 0 )
            {
                return string.Format( "Для матрицы \"{0}\" не задано содержимое.", matrixEdit.Matrix.Name);
            }

            // Only the result values of each record are checked; clause values are not looked at
            // here.
            foreach (vmMatrixRecord mmdr in matrixEdit.MatrixRecords)
            {
                foreach (ResultInterpretationMatrixResultValueDescription rimrv in mmdr.RecordResValues)
                {
                    if (rimrv == null)
                        return string.Format("В матрице \"{0}\" заполнены не все ячейки.", matrixEdit.Matrix.Name);
                    // The column's test type decides which fields must be filled; the same message
                    // is used for each kind of gap.
                    switch (rimrv.MatrixResultColumn.Test.TestType)
                    {
                        case E_ValueType.Numeric:
                            // A quantitative cell needs both bounds, TestValue1 and TestValue2;
                            // one alone counts as unfilled.
                            if (string.IsNullOrEmpty(rimrv.TestValue1) ||
                                string.IsNullOrEmpty(rimrv.TestValue2))
                            {
                                return string.Format("В матрице \"{0}\" заполнены не все ячейки.", matrixEdit.Matrix.Name);
                            }
                            break;
                        case E_ValueType.Enum:
                            // An enumerated cell needs a chosen value.
                            if (rimrv.AvailableValue == null)
                            {
                                return string.Format("В матрице \"{0}\" заполнены не все ячейки.", matrixEdit.Matrix.Name);
                            }
                            break;
                    }
                }
            }

            // Null means the matrix passed, as the callers expect.
            return null;
        }

        #endregion Methods 

        #region Properties

        public string DisplayName 
        {
            get
            {
                // The caption has three forms: a generic one with no methodic, a new-methodic one
                // while Name1 is empty, and one quoting Name1 otherwise.
                if (methodic != null)
                {
                    if (string.IsNullOrEmpty(methodic.Name1))
                        return "Новая методика";
                    else
                        return string.Format("Методика: \"{0}\"", methodic.Name1);
                }
                else
                    return "Методика";
            }
        } 

        public VirtualizingCollection<MethodicGroup> MethodicGroups
        {
            get
            {
                return this.methodicGroups;
            }
        } 

        public VirtualizingCollection<MethodicCmptGroup> MethodicCmptGroups
        {
            get
            {
                return this.methodicCmptGroups;
            }
        } 

        /// <summary>
        /// The getter returns the instance from the virtualized list that has the description's id,
        /// so the selector can match it. The setter stores a description loaded from the entity.
        /// </summary>
        public MethodicGroup MethodicGroup
        {
            get
            {
                // A missing group gives null, so nothing is selected.
                if (this.methodic == null || methodic.MethodicGroup == null) return null;

                // SingleOrDefault walks the paged list and throws if two groups share the id.
                return methodicGroups.SingleOrDefault(o => o.Id == methodic.MethodicGroup.Id);
            }
            set
            {
                // The selected entity is turned into a description before it is stored;
                // methodic_PropertyChanged does not handle MethodicGroup.
                methodic.MethodicGroup = MethodicExportImport.LoadMethodicGroup(value);
            }
        } 

        public MethodicCmptGroup MethodicCmptGroup
        {
            get
            {
                if (this.methodic == null || this.methodic.MethodicCmptGroup == null) return null;

                return methodicCmptGroups.SingleOrDefault(o => o.Id == methodic.MethodicCmptGroup.Id);
            }
            // The device model is updated only for a non-null group. The filter functions and
            // reaction mixes are updated through methodic_PropertyChanged.
            set
            {
                methodic.MethodicCmptGroup = MethodicExportImport.LoadMethodicCmptGroup(value);


                // Here deviceInfo takes the new group's model even when that model is null,
                // whereas methodic_PropertyChanged keeps the old one in that case.
                if (methodic.MethodicCmptGroup != null)
                {
                    deviceInfo = methodic.MethodicCmptGroup.DeviceInfo;
                }
            }
        } 

        public DeviceModel DeviceInfo
        {
            get
            {
                return this.deviceInfo;
            }
        } 

        public MethodicDescription Methodic
        {
            get
            {
                // Commands raise a change for this property after altering one of the
                // description's lists.
                return this.methodic;
            }
        } 

        /// <summary>
        /// Handlers change this list in place and also raise a change for the property name.
        /// </summary>
        public ObservableCollection<TestDescription> TestsForChoose
        {
            get
            {
                return this.testsForChoose;
            }
        } 

        /// <summary>
        /// The same instance is handed to each sample matrix view model when it is built.
        /// </summary>
        public ObservableCollection<MatrixBiomaterialTestDescription> SampleBiomaterialTestsForChoose
        {
            get
            {
                return this.sampleBiomaterialTestsForChoose;
            }
        } 

        /// <summary>
        /// The same instance is handed to each reagent matrix view model when it is built.
        /// </summary>
        public ObservableCollection<MatrixBiomaterialTestDescription> ReagentBiomaterialTestsForChoose
        {
            get
            {
                return this.reagentBiomaterialTestsForChoose;
            }
        } 

        public ObservableCollection<vmSampleMatrixEdit> SampleMatrixes
        {
            get
            {
                return this.sampleMatrixes;
            }
        } 

        public ObservableCollection<vmReagentMatrixEdit> ReagentMatrixes
        {
            get
            {
                return this.reagentMatrixes;
            }
        } 

        public ObservableCollection<vmGraphEdit> Graphs
        {
            get
            {
                return this.graphs;
            }
        } 

        public ObservableCollection<vmChannelSettingsEdit> ChannelsSettings
        {
            get
            {
                return this.channelsSettings;
            }
            set
            {
                this.channelsSettings = value;
            }
        } 

        /// <summary>
        /// Turning the function on replaces any previous description with an empty one and
        /// subscribes to its calculated tests. Turning it off returns each calculated test to every
        /// choice list, one sample pair per biomaterial, then unsubscribes and removes the
        /// description.
        /// </summary>
        public bool IsUseCalculationFunction
        {
            get
            {
                return this.isUseCalculationFunction;
            }
            set
            {
                // An unchanged value does nothing, so the function description is not recreated.
                if (this.isUseCalculationFunction != value)
                {
                    this.isUseCalculationFunction = value;

                    if (isUseCalculationFunction)
                    {
                        methodic.ResultCalculationFunction = new ResultCalculationFunctionDescription();
                        // Subscribing right after creation means each test the user marks as
                        // calculated is taken out of the matrix candidate lists by
                        // FunctionCalculatedTests_CollectionChanged.
                        methodic.ResultCalculationFunction.CalculatedTests.CollectionChanged += new NotifyCollectionChangedEventHandler(FunctionCalculatedTests_CollectionChanged);
                    }
                    else
                    {
                        if (methodic.ResultCalculationFunction != null)
                        {
                            // Calculated tests go back to all three choice lists before the
                            // description is dropped. For example, with 2 biomaterials each test
                            // adds one reagent entry and two sample pairs.
                            foreach (TestDescription t in methodic.ResultCalculationFunction.CalculatedTests)
                            {
                                testsForChoose.Add(t);
                                // Unlike the constructor, this path also returns Текстовый tests
                                // to the matrix candidate lists.
                                reagentBiomaterialTestsForChoose.Add(new MatrixBiomaterialTestDescription()
                                {
                                    Test = t
                                });

                                foreach (BiomaterialDescription b in methodic.Biomaterials)
                                {
                                    sampleBiomaterialTestsForChoose.Add(new MatrixBiomaterialTestDescription()
                                    {
                                        Test = t,
                                        Biomaterial = b
                                    });
                                }
                            }

                            // A new delegate for the same method and instance removes the earlier
                            // subscription, since delegates compare by target and method.
                            methodic.ResultCalculationFunction.CalculatedTests.CollectionChanged -= new NotifyCollectionChangedEventHandler(FunctionCalculatedTests_CollectionChanged);
                        }

                        // With the flag false, the correctness and integrity checks skip the
                        // function sections.
                        methodic.ResultCalculationFunction = null;
                    }
                }
            }
        }

        /// <summary>
        /// Moves a test between "computed by function" and "free for matrices". Text tests affect
        /// only TestsForChoose elsewhere, so they are skipped here. Replace and Move throw.
        /// </summary>
        private void FunctionCalculatedTests_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    //select test
                    foreach (var x in e.NewItems)
                    {
                        TestDescription t = (TestDescription)x;
                        if(t.TestType != E_ValueType.String)
                        {
                            MatrixBiomaterialTestDescription mbt = this.reagentBiomaterialTestsForChoose.FirstOrDefault(o => o.Test == t);
                            if (mbt != null) reagentBiomaterialTestsForChoose.Remove(mbt);

                            RemoveTestFromMatrixBiomaterialTests(t, sampleBiomaterialTestsForChoose);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Reset:
                    //return test to choise
                    // A reset (Clear) carries no old items; its caller clears the choice lists itself.
                    if (e.OldItems == null) break;
                    foreach (var x in e.OldItems)
                    {
                        TestDescription t = (TestDescription)x;
                        if(t.TestType != E_ValueType.String)
                        {
                            // Each test returned from the function gets one reagent entry and one
                            // sample pair per biomaterial. For example, with 3 biomaterials one
                            // test adds 1 reagent entry and 3 sample pairs.
                            reagentBiomaterialTestsForChoose.Add(new MatrixBiomaterialTestDescription()
                            {
                                Test = t
                            });
                            AddTestToMatrixBiomaterialTests(t, sampleBiomaterialTestsForChoose);
                        }
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public bool IsUseFilterFunction
        {
            get
            {
                return this.isUseFilterFunction;
            }
            set
            {
                // Turning the flag on only records the choice; the correctness check then requires
                // a function to be picked.
                if (value != this.isUseFilterFunction)
                {
                    this.isUseFilterFunction = value;

                    // Turning the flag off also clears the chosen function, which clears its
                    // parameter values through methodic_PropertyChanged.
                    if (!value && methodic.IdFilterFunction != null) methodic.IdFilterFunction = null;

                    // The flag change is announced after any clearing of the function id.
                    OnPropertyChanged<vmMethodicEdit>(o => o.IsUseFilterFunction);
                }
            }
        } 

        /// <summary>
        /// Editor rows for tests, kept in step with methodic.Tests by AddTest and DelTest.
        /// </summary>
        public ObservableCollection<vmTestEdit> Tests
        {
            get
            {
                return this.tests;
            }
        } 

        public ObservableCollection<vmReactionMixEdit> ReactionMixes
        {
            get
            {
                return this.reactionMixes;
            }
        } 

        /// <summary>
        /// Read-only from outside; the constructor and SaveMethodic replace the object and raise
        /// the change themselves.
        /// </summary>
        public Resource PrintTemplate
        {
            get
            {
                return this.printTemplate;
            }
        } 

        public Resource ResultCalculationFunction
        {
            get
            {
                return this.resultCalculationFunction;
            }
        } 

        public VirtualizingCollection<FilterFunction> FilterFunctions
        {
            get
            {
                return this.filterFunctions;
            }
            set
            {
                this.filterFunctions = value;
                // Assigning here raises the change, which methodic_PropertyChanged and the
                // constructor rely on when they rebuild the list.
                OnPropertyChanged<vmMethodicEdit>(o => o.FilterFunctions);
            }
        } 

        public ObservableCollection<vmFilterFunctionParameterValue> FilterFunctionParameterValues
        {
            get
            {
                return this.filterFunctionParameterValues;
            }
            set
            {
                this.filterFunctionParameterValues = value;
            }
        } 

        public ObservableCollection<Biomaterial> AllBiomaterials
        {
            get
            {
                return this.allBiomaterials;
            }
            set
            {
                this.allBiomaterials = value;
            }
        } 

        public ObservableChangesControlCollection<Biomaterial> SelectedBiomaterials
        {
            get
            {
                return this.selectedBiomaterials;
            }
            set
            {
                this.selectedBiomaterials = value;
            }
        } 

        #endregion Properties 

        #region Commands

        #region AddTest (2) 

        public ObjectRelayCommand AddTestCommand
        {
            // Each read creates a new command object. The same applies to every command property
            // below.
            get { return new ObjectRelayCommand(OnAddTestExecute, OnAddTestCanExecute); }
        }

        protected void OnAddTestExecute(object obj)
        {
            // The new test is blank; names and designations are filled in by the user and checked
            // on save.
            TestDescription td = new TestDescription();
            // Adding to methodic.Tests first runs Tests_CollectionChanged, which makes the test
            // free everywhere. The editor row is added afterwards.
            methodic.Tests.Add(td);

            this.Tests.Add(new vmTestEdit(td, enumerableValues));

            OnPropertyChanged("Methodic");
        }

        protected bool OnAddTestCanExecute(object obj)
        {
            // Adding needs only a loaded description.
            return this.methodic != null;
        }

        #endregion AddTest

        #region DelTest (2) 

        public RelayCommand<vmTestEdit> DelTestCommand
        {
            get { return new RelayCommand<vmTestEdit>(OnDelTestExecute, OnDelTestCanExecute); }
        }

        protected void OnDelTestExecute(vmTestEdit t)
        {
            // The editor row is removed first; its Test property is the description removed next.
            this.Tests.Remove(t);
            // Removing from methodic.Tests removes the test from the function, the choice lists
            // and the sample matrices.
            this.methodic.Tests.Remove(t.Test);
            OnPropertyChanged("Methodic");
        }

        protected bool OnDelTestCanExecute(vmTestEdit t)
        {
            return this.methodic != null  && t != null;
        }

        #endregion DelTest 

        #region AddReactionMix

        public ObjectRelayCommand AddReactionMixCommand
        {
            get { return new ObjectRelayCommand(OnAddReactionMixExecute, OnAddReactionMixCanExecute); }
        }

        protected void OnAddReactionMixExecute(object obj)
        {
            // The new mix is blank; its names, designation and channels are checked on save.
            ReactionMixDescription rmd = new ReactionMixDescription();
            // Requires a compatibility group with a device model, which OnAddReactionMixCanExecute
            // checks.
            vmReactionMixEdit rmed = new vmReactionMixEdit(rmd, methodic.MethodicCmptGroup.DeviceInfo);
            // Existing channels are not counted here. A new mix is expected to start with no
            // channels, and later adds are counted by ReactionMixChannels_CollectionChanged.
            rmed.Channels.CollectionChanged += ReactionMixChannels_CollectionChanged;
            // The row joins ReactionMixes before the description joins methodic.ReactionMixes;
            // both lists keep the same order.
            ReactionMixes.Add(rmed);
            methodic.ReactionMixes.Add(rmd);

            OnPropertyChanged("Methodic");
        }

        /// <summary>
        /// Keeps the channel use counts and the single settings entry per name in step when a
        /// channel is renamed from OldName to Name. If the old name was used only once, its
        /// settings are renamed when the new name is unused, or dropped when the new name already
        /// has settings. If the old name is still used, a new default entry is created for the new
        /// name. For example, A=2 renamed to a new B gives A=1 and B=1 with fresh settings.
        /// </summary>
        void ReactionMixChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                // Other senders are ignored.
                vmChannelEdit vmCD = sender as vmChannelEdit;
                if (vmCD != null)
                {
                    if (!string.IsNullOrEmpty(vmCD.OldName))
                    {
                        // A name that is not counted leaves everything unchanged, including the
                        // new name.
                        if (channelsCountDict.ContainsKey(vmCD.OldName))
                        {
                            bool isLast = false;
                            // A count of 1 means this channel was the last user of the old name.
                            if (channelsCountDict[vmCD.OldName] == 1)
                            {
                                channelsCountDict.Remove(vmCD.OldName);
                                isLast = true;
                            }
                            else
                            {
                                channelsCountDict[vmCD.OldName] -= 1;
                            }

                            // Without a settings entry for the old name, the new name is neither
                            // counted nor given settings.
                            if (channelsSettingsDict.ContainsKey(vmCD.OldName))
                            {
                                vmChannelSettingsEdit vmCSD = channelsSettingsDict[vmCD.OldName];
                                if (isLast)
                                {
                                    // The old name's index entry is dropped only when no channel
                                    // uses it any more; the settings object itself is handled by
                                    // the branches below.
                                    channelsSettingsDict.Remove(vmCD.OldName);
                                }

                                // Clearing the name drops the settings even when other channels
                                // still use the old name. The count above is already lowered.
                                if (string.IsNullOrEmpty(vmCD.Name))
                                {
                                    channelsSettings.Remove(vmCSD);
                                    methodic.ChannelsSettings.Remove(vmCSD.ChannelSettings);
                                }
                                else
                                {
                                    // The new name is already in use, so it keeps its own settings
                                    // and only its count rises; the old settings go if they were
                                    // the last. For example, A=1 renamed to B=2 gives B=3 and
                                    // removes A's settings.
                                    if (channelsCountDict.ContainsKey(vmCD.Name))
                                    {
                                        channelsCountDict[vmCD.Name] += 1;
                                        if (isLast)
                                        {
                                            channelsSettings.Remove(vmCSD);
                                            methodic.ChannelsSettings.Remove(vmCSD.ChannelSettings);
                                        }
                                    }
                                    else
                                    {
                                        if (isLast)
                                        {
                                            // The settings object is renamed in place and indexed
                                            // under the new name; it stays in channelsSettings and
                                            // methodic.ChannelsSettings. For example, A=1 renamed
                                            // to an unused C gives C=1 with A's former settings.
                                            vmCSD.ChannelSettings.ChannelName = vmCD.Name;
                                            channelsSettingsDict.Add(vmCD.Name, vmCSD);
                                            channelsCountDict.Add(vmCD.Name, 1);
                                        }
                                        else
                                        {
                                            // Other channels still use the old name and keep its
                                            // settings, so the new name gets a fresh default
                                            // entry.
                                            vmChannelSettingsEdit vmCSDNew = new vmChannelSettingsEdit(new ChannelSettingsDescription()
                                            {
                                                ChannelName = vmCD.Name,
                                                CalculationSettings = ""
                                            }, deviceInfo);
                                            channelsCountDict.Add(vmCD.Name, 1);
                                            channelsSettingsDict.Add(vmCD.Name, vmCSDNew);
                                            channelsSettings.Add(vmCSDNew);
                                            methodic.ChannelsSettings.Add(vmCSDNew.ChannelSettings);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(vmCD.Name))
                    {
                        // An empty OldName means the channel is named for the first time, which is
                        // counted like an added channel.
                        if (channelsCountDict.ContainsKey(vmCD.Name))
                        {
                            channelsCountDict[vmCD.Name] += 1;
                        }
                        else
                        {
                            channelsCountDict.Add(vmCD.Name, 1);
                        }

                        // Settings are created only if the name has none, so a second channel with
                        // the same name shares the existing entry.
                        if (!channelsSettingsDict.ContainsKey(vmCD.Name))
                        {
                            vmChannelSettingsEdit vmCSD = new vmChannelSettingsEdit(new ChannelSettingsDescription()
                            {
                                ChannelName = vmCD.Name,
                                CalculationSettings = ""
                            }, deviceInfo);
                            channelsSettingsDict.Add(vmCD.Name, vmCSD);
                            channelsSettings.Add(vmCSD);
                            methodic.ChannelsSettings.Add(vmCSD.ChannelSettings);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes to each added channel for later renames and counts named channels. A removal
        /// lowers the count, and the settings entry is dropped with the last user of that name.
        /// </summary>
        void ReactionMixChannels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var x in e.NewItems)
                    {
                        vmChannelEdit vmCD = (vmChannelEdit)x;
                        // Each added channel is subscribed, named or not, so a later first naming
                        // goes through ReactionMixChannel_PropertyChanged.
                        vmCD.PropertyChanged += ReactionMixChannel_PropertyChanged;
                        if (!string.IsNullOrEmpty(vmCD.Name))
                        {
                            // Every added channel is counted; settings are created only for a
                            // name that has none yet.
                            if (channelsCountDict.ContainsKey(vmCD.Name))
                            {
                                channelsCountDict[vmCD.Name] += 1;
                            }
                            else
                            {
                                channelsCountDict.Add(vmCD.Name, 1);
                            }

                            if (!channelsSettingsDict.ContainsKey(vmCD.Name))
                            {
                                vmChannelSettingsEdit vmCSD = new vmChannelSettingsEdit(new ChannelSettingsDescription()
                                {
                                    ChannelName = vmCD.Name,
                                    CalculationSettings = ""
                                }, deviceInfo);
                                channelsSettingsDict.Add(vmCD.Name, vmCSD);
                                channelsSettings.Add(vmCSD);
                                methodic.ChannelsSettings.Add(vmCSD.ChannelSettings);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Reset:
                    // A Reset carries no OldItems.
                    if (e.OldItems == null) break;
                    foreach (var x in e.OldItems)
                    {
                        vmChannelEdit vmCD = (vmChannelEdit)x;
                        // The rename handler is detached so a removed channel no longer changes
                        // the counts.
                        vmCD.PropertyChanged -= ReactionMixChannel_PropertyChanged;
                        if (!string.IsNullOrEmpty(vmCD.Name))
                        {
                            if (channelsCountDict.ContainsKey(vmCD.Name))
                            {
                                // The last user of a name takes its settings out of all three
                                // places: the index, the editor list and the description.
                                if (channelsCountDict[vmCD.Name] == 1)
                                {
                                    channelsCountDict.Remove(vmCD.Name);

                                    if (channelsSettingsDict.ContainsKey(vmCD.Name))
                                    {
                                        vmChannelSettingsEdit vmCSD = channelsSettingsDict[vmCD.Name];
                                        channelsSettingsDict.Remove(vmCD.Name);
                                        channelsSettings.Remove(vmCSD);
                                        methodic.ChannelsSettings.Remove(vmCSD.ChannelSettings);
                                    }
                                }
                                else
                                {
                                    channelsCountDict[vmCD.Name] -= 1;
                                }
                            }
                        }
                    }
                    break;
                // Replace and Move leave counts and settings unchanged.
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    break;
            }
        }

        protected bool OnAddReactionMixCanExecute(object obj)
        {
            // A reaction mix row needs the group's device model when it is created, so the command
            // is disabled until one is known.
            return this.methodic != null && 
                methodic.MethodicCmptGroup != null && 
                methodic.MethodicCmptGroup.DeviceInfo != null;
        }

        #endregion AddReactionMix 

        #region DelReactionMix (2) 

        public RelayCommand<vmReactionMixEdit> DelReactionMixCommand
        {
            get { return new RelayCommand<vmReactionMixEdit>(OnDelReactionMixExecute, OnDelReactionMixCanExecute); }
        }

        protected void OnDelReactionMixExecute(vmReactionMixEdit rmdEdit)
        {
            // Row and description are removed first, then the mix's channel collection is
            // detached.
            ReactionMixes.Remove(rmdEdit);
            methodic.ReactionMixes.Remove(rmdEdit.ReactionMix);
            rmdEdit.Channels.CollectionChanged -= ReactionMixChannels_CollectionChanged;

            OnPropertyChanged("Methodic");
        }

        protected bool OnDelReactionMixCanExecute(vmReactionMixEdit rmdEdit)
        {
            return this.methodic != null && rmdEdit != null;
        }

        #endregion DelReactionMix 

        #region AddReagent (2) 

        public ObjectRelayCommand AddReagentCommand
        {
            get { return new ObjectRelayCommand(OnAddReagentExecute, OnAddReagentCanExecute); }
        }

        protected void OnAddReagentExecute(object obj)
        {
            // A blank reagent is appended; its names and designation are checked on save.
            methodic.Reagents.Add(new ReagentDescription());

            OnPropertyChanged("Methodic");
        }

        protected bool OnAddReagentCanExecute(object obj)
        {
            return this.methodic != null;
        }

        #endregion AddReagent 

        #region DelReagent (2) 

        public RelayCommand<ReagentDescription> DelReagentCommand
        {
            get { return new RelayCommand<ReagentDescription>(OnDelReagentExecute, OnDelReagentCanExecute); }
        }

        protected void OnDelReagentExecute(ReagentDescription r)
        {
            // Deleting the last control reagent asks whether to delete all control matrices. Yes
            // deletes them, No keeps them, and Cancel stops the deletion of the reagent itself.
            if (r.Type == E_ReagentType.Control)
            {
                // A count of 1 means r is the only control reagent left, because r has not been
                // removed yet.
                if (this.methodic.Reagents.Count(o => o.Type == E_ReagentType.Control) == 1)
                {
                    MessageBoxResult mbr = MessageBox.Show("Вы удаляете последний контроль из методики. Удалить все матрицы интерпретации результатов для контролей?",
                        "Внимание", MessageBoxButton.YesNoCancel);
                    if (mbr == MessageBoxResult.Yes)
                    {
                        // The matrices are copied first because each delete removes its matrix
                        // from reagentMatrixes during the loop.
                        List<vmReagentMatrixEdit> vmRmatrixForDel = new List<vmReagentMatrixEdit>();
                        foreach (vmReagentMatrixEdit vmRM in reagentMatrixes)
                        {
                            var t = vmRM;
                            vmRmatrixForDel.Add(t);
                        }

                        foreach (vmReagentMatrixEdit vmRM in vmRmatrixForDel)
                        {
                            var t = vmRM;
                            // r is still in methodic.Reagents during these calls, so the reagent
                            // count read by OnDelReagentMatrixCanExecute is above zero.
                            DelReagentMatrixCommand.Execute(t);
                        }
                    }
                    else if (mbr == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }
            }

            // Reached for a non-control reagent, for a control that is not the last, and after Yes
            // or No.
            methodic.Reagents.Remove(r);
            OnPropertyChanged("Methodic");
        }

        protected bool OnDelReagentCanExecute(ReagentDescription r)
        {
            return this.methodic != null && r != null;
        }

        #endregion DelReagent 

        #region AddConfParameter (2) 

        public ObjectRelayCommand AddConfParameterCommand
        {
            get { return new ObjectRelayCommand(OnAddConfParameterExecute, OnAddConfParameterCanExecute); }
        }

        protected void OnAddConfParameterExecute(object obj)
        {
            // A blank parameter is appended; the save checks require its names and designation,
            // and a value unless it depends on the series.
            methodic.ConfigurableParameters.Add(new ConfigurableParameterDescription());

            OnPropertyChanged("Methodic");
        }

        protected bool OnAddConfParameterCanExecute(object obj)
        {
            return this.methodic != null;
        }

        #endregion AddConfParameter 

        #region DelConfParameter (2) 

        public RelayCommand<ConfigurableParameterDescription> DelConfParameterCommand
        {
            get { return new RelayCommand<ConfigurableParameterDescription>(OnDelConfParameterExecute, OnDelConfParameterCanExecute); }
        }

        protected void OnDelConfParameterExecute(ConfigurableParameterDescription mcp)
        {
            methodic.ConfigurableParameters.Remove(mcp);
            OnPropertyChanged("Methodic");
        }

        protected bool OnDelConfParameterCanExecute(ConfigurableParameterDescription mcp)
        {
            return this.methodic != null && mcp != null;
        }

        #endregion DelConfParameter

        #region AddResultToFunction (2) 

        public ObjectRelayCommand AddResultToFunctionCommand
        {
            get { return new ObjectRelayCommand(OnAddResultToFunctionExecute, OnAddResultToFunctionCanExecute); }
        }

        protected void OnAddResultToFunctionExecute(object obj)
        {
            ResultCalculationFunctionResultDescription rd = new ResultCalculationFunctionResultDescription();
            // The command is enabled only while the function description exists, as
            // OnAddResultToFunctionCanExecute checks.
            methodic.ResultCalculationFunction.CalculatedResults.Add(rd);

            OnPropertyChanged("Methodic");
        }

        protected bool OnAddResultToFunctionCanExecute(object obj)
        {
            return this.methodic != null && methodic.ResultCalculationFunction != null;
        }

        #endregion AddResultToFunction 

        #region DelResultFromFunction (2) 

        public RelayCommand<ResultCalculationFunctionResultDescription> DelResultFromFunctionCommand
        {
            get { return new RelayCommand<ResultCalculationFunctionResultDescription>(OnDelResultFromFunctionExecute, OnDelResultFromFunctionCanExecute); }
        }

        protected void OnDelResultFromFunctionExecute(ResultCalculationFunctionResultDescription r)
        {
            methodic.ResultCalculationFunction.CalculatedResults.Remove(r);
            OnPropertyChanged("Methodic");
        }

        protected bool OnDelResultFromFunctionCanExecute(ResultCalculationFunctionResultDescription r)
        {
            return this.methodic != null && r != null;
        }

        #endregion DelResultFromFunction 

        #region GenerateCode (2) 

        public ObjectRelayCommand GenerateSrcCodeCommand
        {
            get { return new ObjectRelayCommand(OnGenerateSrcCodeExecute, OnGenerateSrcCodeCanExecute); }
        }

        protected void OnGenerateSrcCodeExecute(object obj)
        {
            // The folder dialog is a shared instance on App; its SelectedPath is read after OK.
            if (App.AppFolderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Generates code for the calculated tests and the selected biomaterials into the
                // chosen folder. Only an OK in the folder dialog starts it.
                CalcFunctionCodeGenerator.GenerateCode(methodic, selectedBiomaterials, App.AppFolderBrowserDialog.SelectedPath);
            }
        }

        protected bool OnGenerateSrcCodeCanExecute(object obj)
        {
            // Code is generated only when the function computes at least one test.
            return this.methodic != null && methodic.ResultCalculationFunction != null &&
                methodic.ResultCalculationFunction.CalculatedTests.Count > 0;
        }

        #endregion GenerateCode 

        #region AddSampleMatrix

        public ObjectRelayCommand AddSampleMatrixCommand
        {
            get { return new ObjectRelayCommand(OnAddSampleMatrixExecute, OnAddSampleMatrixCanExecute); }
        }

        protected void OnAddSampleMatrixExecute(object obj)
        {
            // IsForReagents false marks a sample matrix, the flag the constructor uses to sort
            // stored matrices.
            ResultInterpretationMatrixDescription rimd = new ResultInterpretationMatrixDescription();
            rimd.IsForReagents = false;
            // The description joins methodic.Matrixes before its view model is built.
            methodic.Matrixes.Add(rimd);

            // The matrix gets the shared sample candidate list, and its pair changes are tracked
            // so TestsForChoose follows them.
            vmSampleMatrixEdit vmRME = new vmSampleMatrixEdit(rimd, methodic, this.sampleBiomaterialTestsForChoose);
            vmRME.Matrix.BiomaterialTests.CollectionChanged += SampleMatrixBiomaterialTests_CollectionChanged;
            sampleMatrixes.Add(vmRME);

            OnPropertyChanged("Methodic");
        }

        /// <summary>
        /// A test placed in a reagent matrix stops being free. When it is removed from one, it
        /// returns to TestsForChoose only if every selected biomaterial still has its sample pair
        /// free. For example, with 3 biomaterials, 3 free pairs return the test.
        /// </summary>
        void ReagentMatrixBiomaterialTests_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // A test placed in a reagent matrix leaves TestsForChoose at once, even if its
                    // sample pairs are still free.
                    foreach (var x in e.NewItems)
                    {
                        MatrixBiomaterialTestDescription mbt = (MatrixBiomaterialTestDescription)x;
                        this.testsForChoose.Remove(mbt.Test);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var x in e.OldItems)
                    {
                        MatrixBiomaterialTestDescription mbt = (MatrixBiomaterialTestDescription)x;
                        // Only sample pairs are counted here; the reagent candidates are not
                        // consulted.
                        if (sampleBiomaterialTestsForChoose.Count(o => o.Test == mbt.Test) ==
                            this.SelectedBiomaterials.Count)
                            this.testsForChoose.Add(mbt.Test);
                    }
                    break;
                // Reset does nothing here; a cleared reagent matrix leaves TestsForChoose as it
                // was.
                case NotifyCollectionChangedAction.Reset:
                    break;
            }
        }

        protected bool OnAddSampleMatrixCanExecute(object obj)
        {
            return this.methodic != null;
        }

        #endregion AddSampleMatrix

        #region AddReagentMatrix

        public ObjectRelayCommand AddReagentMatrixCommand
        {
            get { return new ObjectRelayCommand(OnAddReagentMatrixExecute, OnAddReagentMatrixCanExecute); }
        }

        protected void OnAddReagentMatrixExecute(object obj)
        {
            ResultInterpretationMatrixDescription rimd = new ResultInterpretationMatrixDescription();
            // IsForReagents true marks a control matrix for the constructor's split on load.
            rimd.IsForReagents = true;
            methodic.Matrixes.Add(rimd);

            // Here the view model is built before the handler is attached, the same order as for
            // stored sample matrices.
            reagentMatrixes.Add(new vmReagentMatrixEdit(rimd, methodic, this.reagentBiomaterialTestsForChoose));

            rimd.BiomaterialTests.CollectionChanged += ReagentMatrixBiomaterialTests_CollectionChanged;

            OnPropertyChanged("Methodic");
        }

        /// <summary>
        /// A test placed in a sample matrix stops being free. When it is removed from one, it
        /// returns only if it is still free for controls and the shared list holds one pair fewer
        /// than the biomaterial count. For example, with 3 biomaterials, 2 free pairs return the
        /// test.
        /// </summary>
        protected void SampleMatrixBiomaterialTests_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var x in e.NewItems)
                    {
                        MatrixBiomaterialTestDescription mbt = (MatrixBiomaterialTestDescription)x;
                        // Placing a test for any one biomaterial removes it from TestsForChoose.
                        this.testsForChoose.Remove(mbt.Test);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var x in e.OldItems)
                    {
                        MatrixBiomaterialTestDescription mbt = (MatrixBiomaterialTestDescription)x;
                        if (reagentBiomaterialTestsForChoose.FirstOrDefault(o => o.Test == mbt.Test) != null &&
                            sampleBiomaterialTestsForChoose.Count(o => o.Test == mbt.Test) ==
                            this.SelectedBiomaterials.Count - 1) this.testsForChoose.Add(mbt.Test);
                    }
                    break;
                // Reset does nothing here either; only single removals can return a test.
                case NotifyCollectionChangedAction.Reset:
                    break;
            }
        }

        protected bool OnAddReagentMatrixCanExecute(object obj)
        {
            return this.methodic != null;
        }

        #endregion AddReagentMatrix 

        #region DelSampleMatrix (2) 

        public RelayCommand<vmSampleMatrixEdit> DelSampleMatrixCommand
        {
            get { return new RelayCommand<vmSampleMatrixEdit>(OnDelSampleMatrixExecute, OnDelSampleMatrixCanExecute); }
        }

        /// <summary>
        /// Returns the matrix's pairs to the shared candidates. Each test goes back to
        /// TestsForChoose when all its biomaterial pairs are free again, before the matrix and its
        /// subscription are removed.
        /// </summary>
        protected void OnDelSampleMatrixExecute(vmSampleMatrixEdit m)
        {
            // Collects each test of the matrix once, however many biomaterials it was placed for.
            Set<TestDescription> availableTests = new Set<TestDescription>();
            foreach (MatrixBiomaterialTestDescription mtd in m.Matrix.BiomaterialTests)
            {
                // The matrix's pair objects themselves go back into the shared list.
                sampleBiomaterialTestsForChoose.Add(mtd);
                if (!availableTests.Contains(mtd.Test))
                {
                    availableTests.Add(mtd.Test);
                }
            }

            foreach (TestDescription t in availableTests)
            {
                // A test returns only when each selected biomaterial has its pair free again. For
                // example, a test placed here for blood and in another matrix for urine stays out,
                // because urine's pair is still used.
                if (sampleBiomaterialTestsForChoose.Count(o => o.Test == t) == this.SelectedBiomaterials.Count)
                    testsForChoose.Add(t);
            }

            // The matrix leaves both lists without its pairs being cleared, so
            // SampleMatrixBiomaterialTests_CollectionChanged does not run for them.
            methodic.Matrixes.Remove(m.Matrix);
            sampleMatrixes.Remove(m);
            m.Matrix.BiomaterialTests.CollectionChanged -= SampleMatrixBiomaterialTests_CollectionChanged;

            OnPropertyChanged("Methodic");
        }

        protected bool OnDelSampleMatrixCanExecute(vmSampleMatrixEdit m)
        {
            return this.methodic != null && m != null;
        }

        #endregion DelSampleMatrix 

        #region DelReagentMatrix (2) 

        public RelayCommand<vmReagentMatrixEdit> DelReagentMatrixCommand
        {
            get { return new RelayCommand<vmReagentMatrixEdit>(OnDelReagentMatrixExecute, OnDelReagentMatrixCanExecute); }
        }

        /// <summary>
        /// Returns each test of the matrix to the reagent candidates. It goes back to
        /// TestsForChoose when all its sample pairs are free.
        /// </summary>
        protected void OnDelReagentMatrixExecute(vmReagentMatrixEdit m)
        {
            // The free-pair count is taken before the reagent entry is returned, and it decides by
            // sample pairs alone.
            foreach (MatrixBiomaterialTestDescription mbt in m.Matrix.BiomaterialTests)
            {
                var t = mbt;
                if (sampleBiomaterialTestsForChoose.Count(o => o.Test == t.Test) == this.SelectedBiomaterials.Count)
                    testsForChoose.Add(t.Test);

                // The matrix's entry object itself becomes a reagent candidate again.
                reagentBiomaterialTestsForChoose.Add(mbt);
            }

            methodic.Matrixes.Remove(m.Matrix);
            reagentMatrixes.Remove(m);
            m.Matrix.BiomaterialTests.CollectionChanged -= ReagentMatrixBiomaterialTests_CollectionChanged;

            OnPropertyChanged("Methodic");
        }

        protected bool OnDelReagentMatrixCanExecute(vmReagentMatrixEdit m)
        {
            // Control matrices can be deleted only while the methodic has reagents.
            return this.methodic != null && m != null && methodic.Reagents.Count > 0;
        }

        #endregion DelReagentMatrix

        #region AddGraph (2) 

        public ObjectRelayCommand AddGraphCommand
        {
            get { return new ObjectRelayCommand(OnAddGraphExecute, OnAddGraphCanExecute); }
        }

        protected void OnAddGraphExecute(object obj)
        {
            GraphDescription gd = new GraphDescription();
            // Graphs have no candidate bookkeeping; only the description and its row are added.
            methodic.Graphs.Add(gd);

            this.graphs.Add(new vmGraphEdit(gd, methodic));

            OnPropertyChanged("Methodic");
        }

        protected bool OnAddGraphCanExecute(object obj)
        {
            return this.methodic != null;
        }

        #endregion AddGraph 

        #region DelGraph (2) 

        public RelayCommand<vmGraphEdit> DelGraphCommand
        {
            get { return new RelayCommand<vmGraphEdit>(OnDelGraphExecute, OnDelGraphCanExecute); }
        }

        protected void OnDelGraphExecute(vmGraphEdit g)
        {
            // Description and row are removed together.
            methodic.Graphs.Remove(g.Graph);
            this.graphs.Remove(g);

            OnPropertyChanged("Methodic");
        }

        protected bool OnDelGraphCanExecute(vmGraphEdit g)
        {
            return this.methodic != null && g != null;
        }

        #endregion DelGraph 

        #region SaveMethodic

        public ObjectRelayCommand SaveMethodicCommand
        {
            get { return new ObjectRelayCommand(OnSaveMethodicExecute, OnSaveMethodicCanExecute); }
        }

        protected void OnSaveMethodicExecute(object obj)
        {
            try
            {
                // A plain save keeps the id and name.
                SaveMethodic(false);
            }
            catch (Exception exc)
            {
                // Errors escaping SaveMethodic outside its own try block go to UnknownException.
                new UnknownException(exc);
            }
        }

        /// <summary>
        /// Saves the methodic in three stages. First, when saving as new, it asks for a name, sets
        /// the id to -1 and replaces Name1. Next it runs CheckMethodicForDataCorrectness, which
        /// blocks the save. Last it runs CheckMethodicForDataIntegrity: with no message the status
        /// becomes Готова, and with a message the user may save as Черновик or return to editing.
        /// </summary>
        protected void SaveMethodic(bool saveAsNew)
        {
            // A Save as that does not save gives the description its id and name back.
            long idBeforeSaveAs = methodic.Id;
            string name1BeforeSaveAs = methodic.Name1;
            #region SaveAsNew
            if (saveAsNew)
            {
                // An empty answer ends Save as before anything has changed.
                string newMethodicName = EditBoxBase<EditBoxView>.Show("Введите новое наименоване методики", "Наименование методики: ",
                    EditBoxMode.String, "");

                if (string.IsNullOrEmpty(newMethodicName))
                {
                    return;
                }
                else
                {
                    // An id of -1 is set before the correctness check, so the uniqueness queries
                    // compare against -1 and the new name must differ from every stored methodic,
                    // including the one it was copied from. A refused save restores both.
                    methodic.Id = -1;
                    methodic.Name1 = newMethodicName;
                }
            }
            #endregion SaveAsNew

            // Correctness errors are never saved, not even as a draft. The user only sees a
            // warning, and nothing is written.
            string message = CheckMethodicForDataCorrectness();
            if (message != null)
            {
                // The warning shows the first rule that failed; nothing has been written or
                // uploaded at this point.
                MessageBox.Show(message, "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                if (saveAsNew)
                {
                    methodic.Id = idBeforeSaveAs;
                    methodic.Name1 = name1BeforeSaveAs;
                }
            }
            else
            {
                // A non-null integrity message does not block the save. It only downgrades the
                // status, and the same message later decides which success text is shown.
                message = CheckMethodicForDataIntegrity();
                if (message == null)
                {
                    // Finished status is set only when the completeness check finds nothing.
                    methodic.Status = E_MethodicStatus.Complete;
                }
                else
                {
                    if (MessageBox.Show(string.Format("{0} Сохранить методику со статусом черновик? (Нажмите \"Нет\", если хотите изменить методику.)", message), "Внимание",
                        MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        methodic.Status = E_MethodicStatus.Draft;
                    }
                    else
                    {
                        if (saveAsNew)
                        {
                            methodic.Id = idBeforeSaveAs;
                            methodic.Name1 = name1BeforeSaveAs;
                        }
                        return;
                    }
                }

                // The progress dialog appears only after all questions are answered and is hidden
                // on both success and failure.
                ProgressBarDialog.Show();
                try
                {
                    // Channel settings are edited through CalculationSettings.SettingsString. They
                    // are copied back into the description only here, so an edit that is not
                    // copied before MethodicExportImport.SaveMethodic runs is not stored.
                    foreach (vmChannelSettingsEdit vmCSE in channelsSettings)
                    {
                        // Only settings strings that differ are copied back.
                        if (!vmCSE.ChannelSettings.CalculationSettings.Equals(vmCSE.CalculationSettings.SettingsString))
                        {
                            vmCSE.ChannelSettings.CalculationSettings = vmCSE.CalculationSettings.SettingsString;
                        }
                    }

                    // A copy owns its files: an unchanged stored file is copied on the server under a
                    // new resource, whose id is passed; a changed one is uploaded below as a new resource.
                    if (saveAsNew && !resultCalculationFunction.IsNew())
                    {
                        resultCalculationFunction = resultCalculationFunction.IsDirty() ? new Resource() { Name = resultCalculationFunction.Name }
                            : DataAccess.Providers.ResourceProvider.CopyResource(resultCalculationFunction);
                        OnPropertyChanged<vmMethodicEdit>(o => o.ResultCalculationFunction);
                    }
                    if (saveAsNew && !printTemplate.IsNew())
                    {
                        printTemplate = printTemplate.IsDirty() ? new Resource() { Name = printTemplate.Name }
                            : DataAccess.Providers.ResourceProvider.CopyResource(printTemplate);
                        OnPropertyChanged<vmMethodicEdit>(o => o.PrintTemplate);
                    }
                    // For Save as, a copied stored resource passes its new id; otherwise the id
                    // starts null and is set below only if a file is uploaded.
                    long? resultCalcFunctionId = (saveAsNew && !resultCalculationFunction.IsNew()) ? resultCalculationFunction.Id : (long?)null;
                    long? printTemplateId = (saveAsNew && !printTemplate.IsNew()) ? printTemplate.Id : (long?)null;
                    // A resource file is uploaded only when it has a name and is new or changed.
                    // Otherwise, on a plain save, its id stays null, which is what SaveMethodic
                    // receives for an unchanged resource.
                    if (!string.IsNullOrEmpty(printTemplate.Name) && (printTemplate.IsNew() || printTemplate.IsDirty()))
                    {
                        // SaveFilesFromResource returns the id of the uploaded resource, which
                        // replaces the id chosen above.
                        printTemplateId = DataAccess.Providers.ResourceProvider.SaveFilesFromResource(printTemplate);
                    }

                    if (!string.IsNullOrEmpty(resultCalculationFunction.Name) &&
                        (resultCalculationFunction.IsNew() || resultCalculationFunction.IsDirty()))
                    {
                        resultCalcFunctionId = DataAccess.Providers.ResourceProvider.SaveFilesFromResource(resultCalculationFunction);
                        // The function file name is recorded on the description only when the file
                        // is actually uploaded in this save.
                        if (methodic.ResultCalculationFunction != null)
                            methodic.ResultCalculationFunction.FileName = resultCalculationFunction.Name;
                    }

                    // Null ids are passed for resources that were neither copied nor uploaded.
                    MethodicExportImport.SaveMethodic(methodic, printTemplateId, resultCalcFunctionId, saveAsNew);
                    ProgressBarDialog.Hide();

                    // message still holds the integrity result, null for a finished methodic.
                    if (message == null)
                        MessageBox.Show("Методика успешно сохранена со статусом \"Готова\".");
                    else
                        MessageBox.Show("Методика сохранена со статусом \"Черновик\".");
                }
                catch
                {
                    // Any failure during upload or save hides the progress dialog and shows a
                    // general error, without rethrowing.
                    ProgressBarDialog.Hide();
                    MessageBox.Show("При сохранении методики возникла ошибка.");
                }

                // MethodicSaved is raised even after a failed save. Its entity is read again by
                // methodic.Id and can be null if nothing with that id exists.
                if( this.MethodicSaved != null )
                    this.MethodicSaved(this, new MethodicSavedEventArgs(DataAccess.Entities.Methodic.SingleOrDefault(o => o.Id == methodic.Id)));
            }
        }

        protected bool OnSaveMethodicCanExecute(object obj)
        {
            return this.methodic != null;
        }

        #endregion SaveMethodic 

        #region SaveAsMethodic (2) 

        public ObjectRelayCommand SaveAsMethodicCommand
        {
            get { return new ObjectRelayCommand(OnSaveAsMethodicExecute, OnSaveAsMethodicCanExecute); }
        }

        protected void OnSaveAsMethodicExecute(object obj)
        {
            // Save as runs the same checks, with the new-name step first.
            SaveMethodic(true);
        }

        protected bool OnSaveAsMethodicCanExecute(object obj)
        {
            return this.methodic != null;
        }

        #endregion SaveAsMethodic

        #endregion Commands 
    }
}
