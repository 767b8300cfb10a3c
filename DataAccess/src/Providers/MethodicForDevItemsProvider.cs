/*
 * Lists methodics still in development by fixing a search expression that keeps only statuses
 * NotDone, SentOnDispatch, Dispatched or DidNotPassConfirmation.
 */
using System.Linq.Expressions;
using DataAccess.Entities;
using Utilities.DataVirtualization;

namespace DataAccess.Providers
{
    public class MethodicForDevItemsProvider : ItemPreFilteredProvider<Methodic>, IBasicSortableItemsProvider
    {
        public MethodicForDevItemsProvider()
        {
            // Status is stored as long, so each enum value is cast for the comparison.
            SearchExpression = o => o.Status == (long)MethodicStatus.NotDone
                                    || o.Status == (long)MethodicStatus.SentOnDispatch
                                    || o.Status == (long)MethodicStatus.Dispatched
                                    || o.Status == (long)MethodicStatus.DidNotPassConfirmation
            ;
        }
    }
}
