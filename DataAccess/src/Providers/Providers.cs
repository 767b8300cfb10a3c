/*
 * Item providers that narrow their base list by setting SearchExpression once, in the constructor.
 */
using Utilities.DataVirtualization;

using DataAccess.Entities;
using DataAccess.Enums;

namespace DataAccess.Providers
{
	public class UsersProvider : ItemPreFilteredProvider<DataAccess.Entities.User>, IBasicSortableItemsProvider
	{
		public UsersProvider(E_UserSystem userSystem)
		{
			// The enum is cast to int before the lambda, which then compares UserSystem with that
			// captured int.
			int userSystemInt = (int) userSystem;
			this.SearchExpression = o => o.UserSystem == userSystemInt;
		}
	}

	public class AnalisysTemplatesItemsProvider : ItemPreFilteredProvider<DataAccess.Entities.AnalisysTemplate>, IBasicSortableItemsProvider
	{
		private string deviceModelName;

		public AnalisysTemplatesItemsProvider(string deviceModelName)
		{
			this.deviceModelName = deviceModelName;
			// A null or empty deviceModelName leaves SearchExpression as the base class set it, so
			// no model filter is added.
			if (!string.IsNullOrEmpty(deviceModelName))
			{
				this.SearchExpression = o => o.DeviceModelName == deviceModelName;
			}
		}
	}
}
