using System.Collections.Generic;
using System.Collections.ObjectModel;
using DeviceDriverLib;
using RotorGene6000;

namespace DeviceManager
{
    /// <summary> Модели приборов, с которыми работает программа </summary>
    public static class DeviceManager
    {
        private static ReadOnlyCollection<DeviceModel> deviceModels;

        /// <summary>
        /// Модели приборов (создаются при первом обращении; Initialize() моделей здесь не вызывается)
        /// </summary>
        public static IList<DeviceModel> DeviceModels
        {
            get
            {
                if (deviceModels == null)
                    deviceModels = new List<DeviceModel> { new RotorGene_6000() }.AsReadOnly();
                return deviceModels;
            }
        }

        /// <summary> Модель прибора по наименованию; null, если такой нет </summary>
        public static DeviceModel GetDeviceModel(string name)
        {
            foreach (DeviceModel deviceModel in DeviceModels)
            {
                if (deviceModel.Name == name)
                    return deviceModel;
            }
            return null;
        }
    }
}
