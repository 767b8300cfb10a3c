/*
 * Tests two utilities. VirtualizingCollection must read items from an IItemsProvider in pages and
 * pick up a changed provider after Refresh. AssemblyTemporaryLoader must list the types of a
 * freshly compiled assembly through a Loader subclass, work again after Unload, and leave that
 * assembly out of the test's own AppDomain.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using Utilities.AssemblyUtils;
using Utilities.DataVirtualization;
using Xunit;

namespace Utilities.Tests
{
    public class UtilitiesTests
    {
        private class ListProvider : IItemsProvider<int>
        {
            public List<int> Items;
            /// <summary>
            /// Records the start index of each FetchRange call, so the test can check which pages
            /// were requested and in what order.
            /// </summary>
            public readonly List<int> Fetched = new List<int>();

            public int FetchCount() { return Items.Count; }

            public IList<int> FetchRange(int startIndex, int count)
            {
                Fetched.Add(startIndex);
                return Items.Skip(startIndex).Take(count).ToList();
            }
        }

        [Fact]
        public void VirtualizingCollectionPagesThroughProvider()
        {
            ListProvider provider = new ListProvider { Items = Enumerable.Range(0, 250).ToList() };
            VirtualizingCollection<int> collection = new VirtualizingCollection<int>(provider, 100);

            Assert.Equal(250, collection.Count);
            Assert.Equal(150, collection[150]);
            Assert.Equal(99, collection[99]);
            Assert.Equal(provider.Items, collection.ToList());
            // With page size 100, reading index 150 requests the page at 100 and index 99 the page
            // at 0. Enumerating all 250 items then requests only the page at 200.
            Assert.Equal(new[] { 100, 0, 200 }, provider.Fetched);

            provider.Items = Enumerable.Range(1000, 5).ToList();
            collection.Refresh();
            Assert.Equal(5, collection.Count);
            Assert.Equal(1004, collection[4]);
        }

        public class TypeLister : Loader
        {
            public string[] List(string path)
            {
                return LoadFrom(path).GetExportedTypes().Select(t => t.FullName).ToArray();
            }
        }

        [Fact]
        public void TemporaryLoaderLoadsPluginOutsideThisDomain()
        {
            // The Guid gives each run its own DLL name.
            string path = Path.Combine(Path.GetTempPath(), "TempLoaderPlugin" + Guid.NewGuid().ToString("N") + ".dll");
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { OutputAssembly = path }, "namespace Plugin { public class Marker { } }");
            Assert.Empty(results.Errors);

            AssemblyTemporaryLoader loader = new AssemblyTemporaryLoader("tempLoader");
            Assert.Equal(new[] { "Plugin.Marker" }, loader.GetLoader<TypeLister>().List(path));
            loader.Unload();
            // After Unload the next GetLoader works in a fresh domain (the matrix auto-fill editor relies on it)
            Assert.Equal(new[] { "Plugin.Marker" }, loader.GetLoader<TypeLister>().List(path));
            loader.Unload();

            // Matches by simple assembly name, which is the file name without ".dll".
            Assert.DoesNotContain(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == Path.GetFileNameWithoutExtension(path));
        }
    }
}
