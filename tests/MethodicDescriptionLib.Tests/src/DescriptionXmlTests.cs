/*
 * Round-trip tests for the XML form of methodic descriptions and packages, plus checks that the
 * description enums show their display labels through TypeDescriptor. Each round trip writes to a
 * fresh temp file with ExportTo and reads it back with LoadFrom, comparing one item from each
 * filled collection.
 */
using System.ComponentModel;
using System.IO;
using Xunit;

namespace MethodicDescriptionLib.Tests
{
    public class DescriptionXmlTests
    {
        [Fact]
        public void MethodicDescription_ExportTo_LoadFrom_KeepsContent()
        {
            MethodicDescription md = new MethodicDescription { Name1 = "Методика", Status = E_MethodicStatus.Complete };
            md.Reagents.Add(new ReagentDescription { Designation = "K1", Type = E_ReagentType.Calibrator });
            // Parent points back to the owning description; only Value is compared after the round
            // trip.
            md.ConfigurableParameters.Add(new ConfigurableParameterDescription { Designation = "P", Value = "1.5", Parent = md });
            md.BiomaterialIds.Add(7);
            string path = Path.GetTempFileName();
            md.ExportTo(path);

            MethodicDescription read = MethodicDescription.LoadFrom(path);
            Assert.Equal("Методика", read.Name1);
            Assert.Equal(E_MethodicStatus.Complete, read.Status);
            Assert.Equal(E_ReagentType.Calibrator, Assert.Single(read.Reagents).Type);
            Assert.Equal("1.5", Assert.Single(read.ConfigurableParameters).Value);
            // BiomaterialIds holds longs, so the expected value is written 7L to match the element
            // type.
            Assert.Equal(7L, Assert.Single(read.BiomaterialIds));
        }

        [Fact]
        public void MethodicPackage_ExportTo_LoadFrom_KeepsMethodics()
        {
            // A package keeps whole descriptions for active methodics but only string ids for
            // inactive ones; the test fills one of each.
            MethodicPackage package = new MethodicPackage();
            package.ActiveMethodics.Add(new MethodicDescription { Code = "M1" });
            package.InactiveMethodicIds.Add("5");
            string path = Path.GetTempFileName();
            package.ExportTo(path);

            MethodicPackage read = MethodicPackage.LoadFrom(path);
            Assert.Equal("M1", Assert.Single(read.ActiveMethodics).Code);
            Assert.Equal("5", Assert.Single(read.InactiveMethodicIds));
        }

        [Fact]
        public void DescriptionEnums_ShowTheirConvertersLabels()
        {
            // The expected texts are labels, not member names such as Repair, so each enum must
            // bring its own converter for ConvertToString to return them.
            Assert.Equal("На доработку", TypeDescriptor.GetConverter(typeof(E_MethodicStatus)).ConvertToString(E_MethodicStatus.Repair));
            Assert.Equal("Калибратор", TypeDescriptor.GetConverter(typeof(E_ReagentType)).ConvertToString(E_ReagentType.Calibrator));
            Assert.Equal("Набор точек", TypeDescriptor.GetConverter(typeof(E_GraphComponentType)).ConvertToString(E_GraphComponentType.Points));
            Assert.Equal("Серия реагентов", TypeDescriptor.GetConverter(typeof(E_GraphSourceType)).ConvertToString(E_GraphSourceType.SerieValues));
        }
    }
}
