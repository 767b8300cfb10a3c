namespace MethodicDescriptionLib.Enums
{
    /// <summary>
    /// What a barcode value holds: methodic id (long), serie name (string), ordinal (double) or
    /// expiration date (DateTime).
    /// </summary>
    public enum BarcodeValueSystemType
    {
        MethodicId,
        SerieName,
        Ordinal,
        ExpirationOn
    }
}
