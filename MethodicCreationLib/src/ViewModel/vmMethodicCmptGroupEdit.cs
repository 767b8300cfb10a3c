using System;
using System.Collections.ObjectModel;
using CommonLib;
using DataAccess.Entities;
using DataAccess.Providers;
using DeviceDriverLib;
using MethodicCreationLib.BaseViewModels;
using MethodicCreationLib.View;
using MethodicCreationLib.ViewModel.MethodicCompatibility;
using Utilities.DataVirtualization;
using Wintellect.PowerCollections;

namespace MethodicCreationLib.ViewModel
{
    /// <summary>
    /// Модель представления редактирования группы совместимости методик:
    /// шаблон анализа (а по нему модель прибора) и приоритеты калибровки каналов методик группы
    /// </summary>
    public class vmMethodicCmptGroupEdit : vmEditRecordBase<MethodicCmptGroup, viewMethodicCmptGroupEdit>
    {
        #region Fields

        private VirtualizingCollection<AnalisysTemplate> analisysTemplates = new VirtualizingCollection<AnalisysTemplate>(new ItemsProvider<AnalisysTemplate>());
        private ObservableCollection<vmMethodicMixCalibrationPriority> methodicMixes = new ObservableCollection<vmMethodicMixCalibrationPriority>();
        private DeviceModel deviceModel;

        #endregion //Fields

        #region Methods

        public override void Initialize(MethodicCmptGroup record, string recordName)
        {
            base.Initialize(record, recordName);
            try
            {
                UpdateDeviceModel();
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        /// <summary>
        /// Finds the device model of the group's analysis template and builds one row per methodic
        /// and reaction mix of the group, with one priority entry per channel of the model.
        /// </summary>
        protected void UpdateDeviceModel()
        {
            methodicMixes.Clear();

            AnalisysTemplate template = record.AnalisysTemplate;
            deviceModel = (template != null && !String.IsNullOrEmpty(template.DeviceModelName))
                              ? DeviceManager.DeviceManager.GetDeviceModel(template.DeviceModelName)
                              : null;

            // A group not yet saved has no methodics (its Id of 0 would match the ungrouped ones).
            if (deviceModel != null && !record.IsNew())
            {
                Set<string> channelNames = new Set<string>();
                foreach (string channel in deviceModel.Channels)
                    channelNames.Add(channel);

                foreach (Methodic methodic in record.Methodics)
                    foreach (ReactionMix mix in methodic.ReactionMixes)
                        methodicMixes.Add(new vmMethodicMixCalibrationPriority(methodic, mix, channelNames));
            }

            OnPropertyChanged("DeviceModel");
        }

        protected override bool OnSaveCanExecute(object obj)
        {
            return record != null && !String.IsNullOrEmpty(record.Name1);
        }

        /// <summary>
        /// Saves the group, then the calibration priorities of the channels.
        /// </summary>
        protected override void OnSaveExecute(object obj)
        {
            base.OnSaveExecute(obj);
            try
            {
                foreach (vmMethodicMixCalibrationPriority methodicMix in methodicMixes)
                    methodicMix.Save();
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        #endregion //Methods

        #region Properties

        public VirtualizingCollection<AnalisysTemplate> AnalisysTemplates
        {
            get { return analisysTemplates; }
        }

        /// <summary>
        /// Шаблон анализа группы; при смене перезагружаются модель прибора и каналы
        /// </summary>
        public AnalisysTemplate AnalisysTemplate
        {
            get { return record == null ? null : record.AnalisysTemplate; }
            set
            {
                record.AnalisysTemplate = value;
                OnPropertyChanged("AnalisysTemplate");
                UpdateDeviceModel();
            }
        }

        public DeviceModel DeviceModel
        {
            get { return deviceModel; }
        }

        public ObservableCollection<vmMethodicMixCalibrationPriority> MethodicMixes
        {
            get { return methodicMixes; }
        }

        #endregion //Properties
    }
}
