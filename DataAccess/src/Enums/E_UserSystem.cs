/*
 * Two user system values with explicit integer codes 0 and 1.
 */
namespace DataAccess.Enums
{
    public enum E_UserSystem
    {
        MethodicConstructor = 0,
        MethodicPublicator = 1
    }
}
