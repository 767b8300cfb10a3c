/*
 * Lists methodics that passed confirmation or an interpretation stage, or are published, through a
 * status search expression that FetchRange and FetchCount apply before the grid filters.
 */
using System.Linq.Expressions;
using DataAccess.Entities;
using Utilities.DataVirtualization;

namespace DataAccess.Providers
{
    public class MethodicsForPublicationItemsProvider : ItemPreFilteredProvider<Methodic>, IBasicSortableItemsProvider
    {
        public MethodicsForPublicationItemsProvider()
        {
            // Status is compared as long, hence the cast on each enum value.
            SearchExpression = o => o.Status == (long)MethodicStatus.PassedConfirmation
                                    || o.Status == (long)MethodicStatus.PassedIneterpretation
                                    || o.Status == (long)MethodicStatus.PassedInternalInterpretation
                                    || o.Status == (long)MethodicStatus.PassedOuterInterpretation
                                    || o.Status == (long)MethodicStatus.Published;
        }
    }
}
