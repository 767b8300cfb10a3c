/*
 * Pairs a channel's stored settings with a device-specific calculation settings editor. The device
 * model creates the editor, which is then loaded from the settings' CalculationSettings string.
 * With no device model there is no editor.
 */
using DeviceDriverLib;
using MethodicDescriptionLib;
using System.Linq.Expressions;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel {
    public class vmChannelSettingsEdit : ViewModelBase {

        #region Поля

        ChannelSettingsDescription channelSettings;
        ICalculationSettings calculationSettings;

        #endregion

        #region Свойства
        
        /// <summary>
        /// Настройки расчёта
        /// </summary>
        public ICalculationSettings CalculationSettings {
            get { return calculationSettings; }
            set {
                calculationSettings = value;
                OnPropertyChanged<vmChannelSettingsEdit>(o => o.CalculationSettings);
            }
        }

        /// <summary>
        /// Настройки измерения
        /// </summary>
        public ChannelSettingsDescription ChannelSettings {
            get { return channelSettings; }
            set { channelSettings = value; }
        }

        #endregion

        /// <summary>
        /// Инициализирующий конструктор
        /// </summary>
        public vmChannelSettingsEdit(ChannelSettingsDescription channelSettings, DeviceModel deviceInfo) {
            this.channelSettings = channelSettings;
            // channelSettings has to be stored first, because updateCalculationSettings reads its
            // CalculationSettings. It must be non-null whenever the device model returns an
            // editor.
            updateCalculationSettings(deviceInfo);
        }

        #region Создание всех моделей

        /// <summary>
        /// Создаём представление для настроек расчёта
        /// </summary>
        protected void updateCalculationSettings(DeviceModel deviceInfo) {

            if (deviceInfo != null) {

                // Assigning through the property raises the CalculationSettings notification. If
                // the model returns null, the editor stays null and the stored string is not
                // loaded.
                CalculationSettings = deviceInfo.CreateSettingsViewModel();
                if (CalculationSettings != null) CalculationSettings.SettingsString = channelSettings.CalculationSettings;
            
            } else {
                CalculationSettings = null;
            }
        }

        #endregion
        
    }
}
