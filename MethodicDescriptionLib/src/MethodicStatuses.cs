/*
 * Holds two fixed sets of methodic statuses built once in the static constructor: one for
 * developers and one for publicators; Repair belongs to both.
 */
using Wintellect.PowerCollections;

namespace MethodicDescriptionLib
{
    public static class MethodicStatuses
    {
        private static Set<E_MethodicStatus> methodicStatusesForDeveloper;
        public static Set<E_MethodicStatus> MethodicStatusesForDeveloper
        {
            get
            {
                return methodicStatusesForDeveloper;
            }
        }

        private static Set<E_MethodicStatus> methodicStatusesForPublicator;
        public static Set<E_MethodicStatus> MethodicStatusesForPublicator
        {
            get
            {
                return methodicStatusesForPublicator;
            }
        }

        static MethodicStatuses()
        {
            // Developer statuses cover Draft, Complete, AtPublication and Repair.
            methodicStatusesForDeveloper=new Set<E_MethodicStatus>();
            methodicStatusesForDeveloper.Add(E_MethodicStatus.Draft);
            methodicStatusesForDeveloper.Add(E_MethodicStatus.Complete);
            methodicStatusesForDeveloper.Add(E_MethodicStatus.AtPublication);
            methodicStatusesForDeveloper.Add(E_MethodicStatus.Repair);

            // Publicator statuses cover Analysing, Publicate, Repair, Publicated and Archive; the
            // returned sets are the same objects, so changes made by a caller are seen everywhere.
            methodicStatusesForPublicator = new Set<E_MethodicStatus>();
            methodicStatusesForPublicator.Add(E_MethodicStatus.Analysing);
            methodicStatusesForPublicator.Add(E_MethodicStatus.Publicate);
            methodicStatusesForPublicator.Add(E_MethodicStatus.Repair);
            methodicStatusesForPublicator.Add(E_MethodicStatus.Publicated);
            methodicStatusesForPublicator.Add(E_MethodicStatus.Archive);
        }
    }
}
