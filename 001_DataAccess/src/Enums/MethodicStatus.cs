namespace DataAccess.Entities
{
    /// <summary>
    /// Stages of a methodic stored in Methodic.Status, as the item providers of the developer,
    /// publication and series registration lists filter them.
    /// </summary>
    public enum MethodicStatus
    {
        NotDone,
        SentOnDispatch,
        Dispatched,
        DidNotPassConfirmation,
        PassedConfirmation,
        PassedIneterpretation,
        PassedInternalInterpretation,
        PassedOuterInterpretation,
        Published,
        Actual,
        InMarketing,
        NotActual
    }
}
