// Stand-in for the vendor's XML type library that the interop names as FarEdgeLibrary.XML.
namespace FarEdgeLibrary
{
    /// <summary> XML document object of the vendor software (none of its members is used here) </summary>
    public interface XML
    {
    }
}
