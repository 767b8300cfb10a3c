/*
 * Keeps one CalculationSettings object for a settings view and lets callers replace it whole or
 * from its string form; both routes end in the Settings setter, which raises the change
 * notification.
 */
using System.Linq.Expressions;
using System.Windows;
using DeviceDriverLib;
using Utilities.MVVM;

namespace RotorGene6000.CalculationSettings
{
    public class vmSettings : MultiViewWorkspace<viewSettings>,ICalculationSettings
    {
        private CalculationSettings settings = new CalculationSettings(null);

        public string SettingsString
        {
            get { return settings.ToString(); }
            set
            {
                // A null string is ignored, leaving the current settings in place.
                if (value != null)
                {
                    Settings = new CalculationSettings(value);
                }
            }
        }

        public CalculationSettings Settings
        {
            get { return settings; }
            set
            {
                settings = value;
                OnPropertyChanged<vmSettings>(o => o.Settings);
            }
        }

    }


}
