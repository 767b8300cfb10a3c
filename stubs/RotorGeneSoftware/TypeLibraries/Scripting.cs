// Stand-in for the Microsoft Scripting Runtime type library that the vendor software's interop names:
// only the type Dictionary is used (as the return type of _clsRegressionTest.GetControlInfo).
namespace Scripting
{
    /// <summary> Scripting Runtime dictionary (none of its members is used here) </summary>
    public interface Dictionary
    {
    }
}
