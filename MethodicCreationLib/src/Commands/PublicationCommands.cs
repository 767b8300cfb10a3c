/*
 * Holds one routed UI command for printing series documents, created once in the static
 * constructor and exposed with a private setter.
 */
using System.Windows.Input;

namespace MethodicCreationLib.Commands
{
    public static class PublicationCommands
    {
        static PublicationCommands()
        {
            PrintSerieDocs = new RoutedUICommand("PrintSerieDocs", "PrintSerieDocs", typeof(PublicationCommands));
        }

        public static RoutedUICommand PrintSerieDocs { get; private set; }
    }
}
