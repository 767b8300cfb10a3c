/*
 * Declares an empty Enums class with no members in MethodicDescriptionLib.Enums.
 */
namespace MethodicDescriptionLib.Enums {
	public class Enums {
	}
}
