// Stand-in for the VBA type library (Visual Basic for Applications) that the vendor software's
// interop names: only the type VbMsgBoxStyle is used (as a parameter type of _clsIResponder.Notify).
namespace VBA
{
    /// <summary> Message box style flags (none of its values is used here) </summary>
    public enum VbMsgBoxStyle
    {
    }
}
