namespace DataAccess.Enums
{
    /// <summary>
    /// Values of Biomaterial.SystemType. The column is an int and callers compare it directly
    /// (o.SystemType == E_SystemType.Undetermined), so the values are int constants.
    /// </summary>
    public static class E_SystemType
    {
        public const int Undetermined = 0;
    }
}
