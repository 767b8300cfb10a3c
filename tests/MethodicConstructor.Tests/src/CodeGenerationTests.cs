/*
 * Generates VB source files for a methodic's calculator and for a device's filter function, checks
 * their text for expected declarations and calls, then compiles them with Roslyn. Compilation must
 * confirm that each class implements its library interface. Each test gets a random temp folder,
 * made in the constructor and deleted in Dispose. BuildMethodic supplies a description that uses
 * each value kind, and TestDevice supplies device values of each kind.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using CalculationLib;
using CalculationLib.FilterFunctions;
using DataAccess.Entities;
using DeviceDriverLib;
using MethodicConstructor.CodeGeneration;
using MethodicDescriptionLib;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Emit;
using Microsoft.CodeAnalysis.VisualBasic;
using Xunit;

namespace MethodicConstructor.Tests
{
    /// <summary>
    /// Code generation of the calculation function and of the filter function into a
    /// temporary folder. The generators name their files "folder\name", as on Windows.
    /// </summary>
    public class CodeGenerationTests : IDisposable
    {
        /// <summary>
        /// Because the name is random, each test instance writes into its own folder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string folder;

        public CodeGenerationTests()
        {
            folder = Path.Combine(root, "gen");
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete removes root with everything generated under it, wherever the
            // backslash-joined names end up.
            Directory.Delete(root, true);
        }

        private string Read(string fileName)
        {
            // Joins with a backslash as the generators do, so this reads the same path string they
            // wrote on any OS.
            string path = folder + "\\" + fileName;
            Assert.True(File.Exists(path), fileName + " was not written");
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Builds NAME.vb and NAME.generated.vb as a VB class library with the default project imports
        /// against CalculationLib.dll, as the user builds the function's DLL, and returns the class NAME.
        /// </summary>
        private Type Compile(string name)
        {
            // The global imports of a default VB class library project, so generated code may use
            // their names unqualified.
            string[] imports = { "Microsoft.VisualBasic", "System", "System.Collections", "System.Collections.Generic", "System.Data", "System.Diagnostics", "System.Linq", "System.Xml.Linq", "System.Threading.Tasks" };
            // Each type stands for the assembly to reference. PointContext pulls in
            // CalculationLib.
            Type[] references = { typeof(object), typeof(Uri), typeof(Enumerable), typeof(System.Data.DataSet), typeof(System.Xml.Linq.XElement), typeof(Microsoft.VisualBasic.Constants), typeof(PointContext) };
            VisualBasicCompilation compilation = VisualBasicCompilation.Create(name,
                new[] { VisualBasicSyntaxTree.ParseText(Read(name + ".vb")), VisualBasicSyntaxTree.ParseText(Read(name + ".generated.vb")) },
                references.Select(t => MetadataReference.CreateFromFile(t.Assembly.Location)),
                new VisualBasicCompilationOptions(OutputKind.DynamicallyLinkedLibrary).WithGlobalImports(GlobalImport.Parse(imports)));
            using (MemoryStream dll = new MemoryStream())
            {
                EmitResult result = compilation.Emit(dll);
                // On failure, the message lists only the error diagnostics.
                Assert.True(result.Success, string.Join(Environment.NewLine, result.Diagnostics.Where(d => d.Severity == DiagnosticSeverity.Error)));
                // GetType(name) looks for a class named NAME with no namespace. If it is missing,
                // the result is null, IsAssignableFrom(null) is false, and the callers' asserts
                // fail.
                return Assembly.Load(dll.ToArray()).GetType(name);
            }
        }

        private static TestDescription Test(string designation, E_ValueType type)
        {
            // The name and the designation are the same string.
            return new TestDescription { Name1 = designation, Designation = designation, TestType = type };
        }

        /// <summary> A methodic on the Rotor-Gene 6000 that uses every value kind </summary>
        private static MethodicDescription BuildMethodic()
        {
            MethodicDescription m = new MethodicDescription { Name1 = "M", IsAllowReuseCalibration = true };
            m.MethodicCmptGroup = new MethodicCompatibilityDescription();
            m.MethodicCmptGroup.AnalisysTemplate = new AnalisysTemplateDescription { DeviceModelName = "Rotor-Gene 6000" };

            ReactionMixDescription mix = new ReactionMixDescription { Name1 = "Mix", Designation = "Mix1" };
            mix.Channels.Add(new ChannelDescription { Name = "Green" });
            m.ReactionMixes.Add(mix);
            m.ChannelsSettings.Add(new ChannelSettingsDescription { ChannelName = "Green" });
            m.Reagents.Add(new ReagentDescription { Name1 = "K", Designation = "K1", Type = E_ReagentType.Control });
            m.Reagents.Add(new ReagentDescription { Name1 = "C", Designation = "C1", Type = E_ReagentType.Calibrator });

            // The numeric, string and enum parameters are expected as Double, String and String.
            m.ConfigurableParameters.Add(new ConfigurableParameterDescription { Designation = "Lot", ParameterType = E_ValueType.Numeric, IsSerieValue = true });
            m.ConfigurableParameters.Add(new ConfigurableParameterDescription { Designation = "Note", ParameterType = E_ValueType.String });
            m.ConfigurableParameters.Add(new ConfigurableParameterDescription { Designation = "Kind", ParameterType = E_ValueType.Enum });

            // The enum test with the available value Pos yields the ResTestResult type and a
            // ResAvailableValues.Pos case.
            TestDescription enumTest = Test("Res", E_ValueType.Enum);
            enumTest.AvailableValues.Add(new EnumerableValueDescription { Designation = "Pos", Value1 = "Positive" });
            m.ResultCalculationFunction = new ResultCalculationFunctionDescription();
            m.ResultCalculationFunction.CalculatedTests.Add(Test("Conc", E_ValueType.Numeric));
            m.ResultCalculationFunction.CalculatedTests.Add(Test("Text", E_ValueType.String));
            m.ResultCalculationFunction.CalculatedTests.Add(enumTest);
            // The per-sample, per-point, per-channel enum result Eff is expected as a String
            // field.
            m.ResultCalculationFunction.CalculatedResults.Add(new ResultCalculationFunctionResultDescription { Designation = "Eff", ParameterType = E_ValueType.Enum, IsForEachSample = true, IsForEachPoint = true, IsForEachChannel = true });
            m.ResultCalculationFunction.CalculatedResults.Add(new ResultCalculationFunctionResultDescription { Designation = "Run", ParameterType = E_ValueType.Numeric });

            GraphDescription graph = new GraphDescription { Designation = "G" };
            // One component per enum value, designated by its name, so the field names Point,
            // Line, Polygone and Points come from the enum.
            foreach (E_GraphComponentType type in Enum.GetValues(typeof(E_GraphComponentType)))
                graph.Components.Add(new GraphComponentDescription { Designation = type.ToString(), Type = type });
            m.Graphs.Add(graph);
            return m;
        }

        [Fact]
        public void CalculatorFilesHoldEveryValueKind()
        {
            // The Blood designation is expected in the generated biomaterial check.
            ObservableCollection<Biomaterial> biomaterials = new ObservableCollection<Biomaterial>
            {
                new Biomaterial { Designation = "Blood", Name1 = "Кровь" }
            };

            CalcFunctionCodeGenerator.GenerateCode(BuildMethodic(), biomaterials, folder);

            string calculator = Read("Calculator.vb");
            Assert.Contains("Public Lot As Double", calculator);
            Assert.Contains("Public Note As String", calculator);
            Assert.Contains("Public Kind As String", calculator);
            Assert.Contains("Public Conc As DigitalTestResult = New DigitalTestResult", calculator);
            Assert.Contains("Public Res As ResTestResult = New ResTestResult", calculator);
            Assert.Contains("Public Result As ResAvailableValues", calculator);
            Assert.Contains("Public G As GData = New GData", calculator);
            Assert.Contains("Public Point As GraphPoint = New GraphPoint", calculator);
            Assert.Contains("Public Line As GraphLine = New GraphLine", calculator);
            Assert.Contains("Public Polygone As GraphPolyline = New GraphPolyline", calculator);
            Assert.Contains("Public Points As GraphPoints = New GraphPoints", calculator);
            Assert.Contains("Public Eff As String", calculator);
            Assert.Contains("Public OldCalibratorResults As OldCalibratorsData", calculator);
            // With measured values present, ExecuteCalculate takes serie and const data plus three
            // run result sets.
            Assert.Contains("Public Function ExecuteCalculate(ByVal SerieValues As SerieData, ByVal ConstValues As ConstData, ByVal SrcRunResults As RunResultsData, ByVal ProcessedRunResults As RunResultsData, ByVal FilteredRunResults As RunResultsData) As EndResultsData", calculator);

            string generated = Read("Calculator.generated.vb");
            Assert.Contains("Implements CalculationLib.ICalculator", generated);
            Assert.Contains("Dim endResults = ExecuteCalculate(serieValues, constValues, srcRunResults, processedRunResults, filteredRunResults)", generated);
            Assert.Contains("Case ResAvailableValues.Pos", generated);
            Assert.Contains("If sample.Biomaterial = \"Blood\" Then", generated);
            Assert.Contains("resContext.Graphs(\"G\").Components.Add(\"Points\", endResults.Graphs.G.Points)", generated);

            Assert.True(typeof(ICalculator).IsAssignableFrom(Compile("Calculator")));
        }

        [Fact]
        public void CalculatorWithoutMeasuredValuesStillWritesRunResults()
        {
            MethodicDescription m = BuildMethodic();
            // With no reaction mixes there are no channels, so ExecuteCalculate takes only the
            // serie and const data, yet RunStatus is still declared.
            m.ReactionMixes.Clear();

            CalcFunctionCodeGenerator.GenerateCode(m, new ObservableCollection<Biomaterial>(), folder);

            string calculator = Read("Calculator.vb");
            Assert.Contains("Public RunStatus As E_RunStatus = New E_RunStatus", calculator);
            Assert.Contains("Public Function ExecuteCalculate(ByVal SerieValues As SerieData, ByVal ConstValues As ConstData) As EndResultsData", calculator);
        }

        [Fact]
        public void CalculatorWithoutResultCalculationFunctionCompiles()
        {
            MethodicDescription m = BuildMethodic();
            // A null calculation function must still give code that compiles into an ICalculator.
            m.ResultCalculationFunction = null;

            CalcFunctionCodeGenerator.GenerateCode(m, new ObservableCollection<Biomaterial> { new Biomaterial { Designation = "Blood" } }, folder);

            Assert.True(typeof(ICalculator).IsAssignableFrom(Compile("Calculator")));
        }

        /// <summary> A device model with a value of each kind </summary>
        private class TestDevice : DeviceModel
        {
            /// <summary>
            /// Fills the base model's fields with two channels and four measured values: a numeric
            /// single value, a numeric array, a string and an enum.
            /// </summary>
            public TestDevice()
            {
                name = "Test device";
                channels.Add("Green");
                channels.Add("Red");
                measuredValuesForPoint.Add(new DeviceMeasuredValueDescription("Ct", "Ct", E_ValueType.Numeric, E_ValueDimension.SingleValue, true, true));
                measuredValuesForPoint.Add(new DeviceMeasuredValueDescription("Curve", "Curve", E_ValueType.Numeric, E_ValueDimension.Array, true, true));
                measuredValuesForPoint.Add(new DeviceMeasuredValueDescription("Label", "Label", E_ValueType.String, E_ValueDimension.SingleValue, true, true));
                measuredValuesForPoint.Add(new DeviceMeasuredValueDescription("Grade", "Grade", E_ValueType.Enum, E_ValueDimension.SingleValue, true, true));
            }

            /// <summary>
            /// The run members do nothing, and StartRun returns false.
            /// </summary>
            public override void Initialize() { }
            public override bool StartRun(RunInfo info, int unitIndex, int totalPositionCount, string analisysTemplatePath, string pathToResults) { return false; }
            public override void OpenRun(object context, string pathToResults) { }
            public override void Dispose() { }
        }

        [Fact]
        public void FilterFunctionFilesHoldEveryValueKind()
        {
            // The value becomes a VB comment after the parameter's declaration.
            Dictionary<string, string> parameters = new Dictionary<string, string> { { "Limit", "Порог" } };

            FilterFunctionCodeGenerator.GenerateCode(new TestDevice(), parameters, folder);

            string filter = Read("FilterFunction.vb");
            Assert.Contains("Public Ct As Double", filter);
            // A numeric array becomes Double(), and an enum value becomes String.
            Assert.Contains("Public Curve As Double()", filter);
            Assert.Contains("Public Label As String", filter);
            Assert.Contains("Public Grade As String", filter);
            // Each channel becomes a ChannelData field.
            Assert.Contains("Public Red As ChannelData = New ChannelData", filter);
            Assert.Contains("Public Limit As Double 'Порог", filter);

            string generated = Read("FilterFunction.generated.vb");
            Assert.Contains("Implements FilterFunctions.IFilterFunction.CheckValue", generated);
            Assert.Contains("parameters.Limit = parameterValues(\"Limit\")", generated);
            // A single numeric value is added without a Nothing check, the others inside one.
            Assert.Contains("\n                filteredPointContext.Channels(\"Red\").Values.Add(\"Ct\", filteredPointData.Red.Ct)", generated);
            Assert.Contains("If Not(filteredPointData.Red.Curve Is Nothing) Then", generated);

            // The generated filter must compile and implement IFilterFunction.
            Assert.True(typeof(IFilterFunction).IsAssignableFrom(Compile("FilterFunction")));
        }
    }
}
