namespace DataAccess.Entities
{
    /// <summary>
    /// Stages of a methodic stored in Methodic.Status, as the item providers of the developer,
    /// publication and series registration lists filter them. The programs store
    /// MethodicDescriptionLib.E_MethodicStatus, so each name has the value of the status it stands
    /// for: the developer list shows Draft, Complete, AtPublication and Repair, the publication list
    /// Analysing, Publicate, Repair, Publicated and Archive, the series list Publicate and Publicated.
    /// </summary>
    public enum MethodicStatus
    {
        NotDone = 0,
        SentOnDispatch = 1,
        Dispatched = 2,
        DidNotPassConfirmation = 5,
        PassedConfirmation = 3,
        PassedIneterpretation = 4,
        PassedInternalInterpretation = 5,
        PassedOuterInterpretation = 7,
        Published = 6,
        Actual = 6,
        InMarketing = 4,
        NotActual = 7
    }
}
