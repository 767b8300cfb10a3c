/*
 * Exposes all E_ReagentType values as an Array, fetched anew on each read.
 */
using MethodicDescriptionLib;
using System;

namespace MethodicDescriptionLib
{
	public static class ReagentType
	{
		public static Array ReagentTypes
		{
			get
			{
				return Enum.GetValues(typeof(E_ReagentType));
			}
		}
	}
}
