/*
 * Tests the change tracking of ObservableChangesControlCollection. After ResetToNonChanges, new
 * and edited items appear in ChangedItems and removed pre-existing items in RemovedItems, until
 * the next reset clears both lists.
 */
using Utilities.SpecialCollections;
using Xunit;

namespace MethodicDescriptionLib.Tests
{
    public class ObservableChangesControlCollectionTests
    {
        [Fact]
        public void Collection_TracksAddedChangedAndRemovedSinceReset()
        {
            var kept = new ReagentDescription { Designation = "K" };
            var edited = new ReagentDescription { Designation = "E" };
            var removed = new ReagentDescription { Designation = "R" };
            var reagents = new ObservableChangesControlCollection<ReagentDescription> { kept, edited, removed };
            reagents.ResetToNonChanges();

            var added = new ReagentDescription();
            reagents.Add(added);
            // Editing a property of a held item counts it as changed, so the collection follows
            // item edits, not only membership.
            edited.Name1 = "Изменён";
            reagents.Remove(removed);
            var transient = new ReagentDescription();
            reagents.Add(transient);
            // An item added and then removed after the reset appears in neither list, as the
            // asserts below expect.
            reagents.Remove(transient);

            Assert.Equal(new[] { added, edited }, reagents.ChangedItems);
            Assert.Equal(new[] { removed }, reagents.RemovedItems);
            reagents.ResetToNonChanges();
            Assert.Empty(reagents.ChangedItems);
            Assert.Empty(reagents.RemovedItems);
        }
    }
}
