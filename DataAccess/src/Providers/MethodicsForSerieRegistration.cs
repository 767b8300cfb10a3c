/*
 * Lists only methodics whose Status is 4 or 6, by setting the base provider's SearchExpression in
 * the constructor.
 */
using DataAccess.Entities;

namespace DataAccess.Providers
{
    public class MethodicsForSerieRegistration : ItemPreFilteredProvider<Methodic>, Utilities.DataVirtualization.IBasicSortableItemsProvider
    {
        public MethodicsForSerieRegistration()
        {
            SearchExpression = o => o.Status == 4 || o.Status == 6;
        }
    }
}
