/*
 * Returns fixed Russian message texts through read-only static properties; each getter yields the
 * same literal on every call.
 */
namespace ResourceLibrary.Resources
{
    /// <summary> Тексты сообщений </summary>
    public static class ResDictionaryText
    {
        public static string WarningWord
        {
            get { return "Внимание"; }
        }

        public static string QuestionSureToDelete
        {
            get { return "Вы уверены, что хотите удалить выбранные записи?"; }
        }

        /// <summary> {0} - группа методик, {1} - методика </summary>
        public static string ErrMethodicGroupCantBeRemoved
        {
            // The escaped quotes put each inserted name inside double quotes in the message.
            get { return "Группа методик \"{0}\" не может быть удалена, потому что в неё входит методика \"{1}\"."; }
        }
    }
}
