/*
 * Integration tests for the data layer against live services. They cover an entity's save, find,
 * update and delete cycle, a paged grid collection over a filtered and sorted provider, and a
 * resource file's upload, download and delete through the file server. Each test tags the rows it
 * creates with a random marker, so its queries find only its own rows and its cleanup deletes only
 * those.
 */
using System;
using System.IO;
using System.Linq;
using ControlLibrary.DataGridExtensions.DataGridFilters.Filters;
using ControlLibrary.DataGridExtensions.DataGridFilters.Filters.EnumFilter;
using ControlLibrary.DataGridExtensions.DataGridFilters.Filters.TextFilter;
using DataAccess.Entities;
using DataAccess.Providers;
using Utilities.DataVirtualization;
using Xunit;

namespace DataAccess.Tests
{
    /// <summary>Needs the services of scripts/services.sh (see App.config).</summary>
    public class DataAccessTests
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so the marker is "t" plus 12 hex
        /// digits, 13 characters in all.
        /// </summary>
        static string Marker()
        {
            return "t" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        [Fact]
        public void ActiveRecordSavesFindsUpdatesAndDeletes()
        {
            string name = Marker();
            var created = new Biomaterial { Name1 = name, Designation = "A", SystemType = 1 };
            // Save assigns the generated key, which the next line expects to be positive.
            created.Save();
            Assert.True(created.Id > 0);

            // Single throws unless exactly one row carries the marker, so a duplicate insert would
            // fail here.
            Biomaterial found = Biomaterial.Find(o => o.Name1 == name).Single();
            Assert.Equal(created.Id, found.Id);
            found.Designation = "B";
            found.Save();

            Assert.Equal("B", Biomaterial.SingleOrDefault(o => o.Id == created.Id).Designation);
            // Counting after the update shows that the second Save changed the existing row
            // instead of inserting another.
            Assert.Equal(1, Biomaterial.All().Count(o => o.Name1 == name));

            found.Delete();
            Assert.Null(Biomaterial.SingleOrDefault(o => o.Id == created.Id));
        }

        [Fact]
        public void ItemsProviderPagesFilteredSortedRows()
        {
            string prefix = Marker();
            // Six rows get suffixes 0..5 and SystemType i % 3, giving 0,1,2,0,1,2.
            for (int i = 0; i < 6; i++)
                new Biomaterial { Name1 = prefix + i, Designation = prefix, SystemType = i % 3 }.Save();

            var provider = new ItemsProvider<Biomaterial>
            {
                UntypedSortField = "Name1",
                SortDirection = System.ComponentModel.ListSortDirection.Descending,
            };
            // Keeping SystemType 0 and 2 leaves suffixes 0, 2, 3 and 5. Sorted by Name1 in
            // descending order, they read 5, 3, 2, 0.
            var systemTypes = new EnumFilterValue { PropertyName = "SystemType" };
            systemTypes.Items.Add(0);
            systemTypes.Items.Add(2);
            provider.FilterData = new BasicFilterValue[]
            {
                systemTypes,
                new TextFilterValue { PropertyName = "Name1", Text = prefix, Mode = TextFilterMode.StartsWith }
            };
            // With a page size of 2, the four matching rows span two pages, so indexes 2 and 3
            // need a second fetch.
            var grid = new VirtualizingCollection<Biomaterial>(provider, 2);

            Assert.Equal(4, grid.Count);
            Assert.Equal(new[] { "5", "3", "2", "0" }, Enumerable.Range(0, 4).Select(i => grid[i].Name1.Substring(prefix.Length)));

            // Deleting by Designation also removes the two rows with SystemType 1, which the
            // filter hid.
            Biomaterial.Delete(o => o.Designation == prefix);
        }

        [Fact]
        public void ResourceFileComesBackFromFileServer()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "содержимое " + Marker());
            var template = new AnalisysTemplate();

            // The saved resource takes only the file name, without the temp folder.
            ResourceProvider.SaveFile(template, path);
            Assert.Equal(Path.GetFileName(path), Resource.SingleOrDefault(o => o.Id == template.IdResource.Value).Name);

            var received = new MemoryStream();
            ResourceProvider.GetFile(received, template);
            // The downloaded bytes must equal the uploaded file byte for byte, including the UTF-8
            // Cyrillic text.
            Assert.Equal(File.ReadAllBytes(path), received.ToArray());

            // The id is read before DeleteFile, so the check below does not depend on what the
            // delete leaves in the template.
            long id = template.IdResource.Value;
            ResourceProvider.DeleteFile(template);
            Assert.Null(Resource.SingleOrDefault(o => o.Id == id));
            File.Delete(path);
        }
    }
}
