/*
 * Exposes all E_GraphComponentType values as an Array, fetched anew on each read.
 */
using MethodicDescriptionLib;
using System;

namespace MethodicDescriptionLib
{
	public static class GraphComponentType
	{
		public static Array ComponentTypes
		{
			get
			{
				return Enum.GetValues(typeof(E_GraphComponentType));
			}
		}
	}
}
