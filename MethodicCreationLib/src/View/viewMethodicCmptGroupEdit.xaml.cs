/*
 * Builds the columns of a group's methodics grid at run time, because the per-channel columns
 * depend on the channel list of the view model's DeviceModel. When DataContext changes, the
 * control detaches from the old vmMethodicCmptGroupEdit, hooks PropertyChanged of the new one and
 * rebuilds the columns. A later DeviceModel change raised by that view model rebuilds them again.
 * Each rebuild clears the grid and adds two name columns plus one editable calibration-priority
 * column per channel.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using DataAccess.Entities;
using Microsoft.Windows.Controls;
using System.Windows.Data;
using MethodicCreationLib.ViewModel;
using DataGridTextColumn = Microsoft.Windows.Controls.DataGridTextColumn;
using DataGridTemplateColumn = Microsoft.Windows.Controls.DataGridTemplateColumn;


namespace MethodicCreationLib.View
{
    /// <summary>
    /// Логика взаимодействия для viewMethodicCmptGroupEdit.xaml
    /// </summary>
    public partial class viewMethodicCmptGroupEdit : UserControl
    {
        #region ChannelCalibrationPriorityInfo
        /// <summary>
        /// Holds one channel and reports through IsHaveValue whether a channel was given; a null
        /// channel gives false.
        /// </summary>
        public class ChannelCalibrationPriorityInfo
        {
            Channel channel;
            public Channel Channel
            {
                get { return channel; }
                set { channel = value; }
            }

            public bool IsHaveValue
            {
                get
                {
                    return (channel != null) ? true : false;
                }
            }

            public ChannelCalibrationPriorityInfo(Channel channel)
            {
                this.channel = channel;
            }
        }
        #endregion
        #region LoadedChannels
        /// <summary>
        /// Keyed by long; UpdateDgMethodicsColumns clears it on every rebuild.
        /// </summary>
        private Dictionary<long, Channel> loadedChannels = new Dictionary<long, Channel>();
        public Dictionary<long, Channel> LoadedChannels
        {
            get 
            {
                return loadedChannels;
            }
        }
        #endregion


        #region constructor
        public viewMethodicCmptGroupEdit()
        {
            InitializeComponent();            
        }
        #endregion


        #region OnPropertyChanged
        /// <summary>
        /// Переопределение OnPropertyChanged
        /// - добавление включение событий свойств
        /// - добавление реакции на смену номера прибора (нужна перезагрузка каналов прибора)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == UserControl.DataContextProperty)
            {
                vmMethodicCmptGroupEdit oldViewModel = e.OldValue as vmMethodicCmptGroupEdit;
                // Detaching the old view model keeps it from rebuilding this grid's columns after
                // it has been replaced.
                if (oldViewModel != null)
                    oldViewModel.PropertyChanged -= new PropertyChangedEventHandler(vm_PropertyChanged);

                vmMethodicCmptGroupEdit newViewModel = e.NewValue as vmMethodicCmptGroupEdit;
                if (newViewModel != null)
                {
                    newViewModel.PropertyChanged += new PropertyChangedEventHandler(vm_PropertyChanged);
                    UpdateDgMethodicsColumns(newViewModel);
                }
            }
        }
        #endregion

        #region UpdateDgMethodicsColumns
        /// <summary>
        /// перезагрузка колонок таблице методик группы
        /// </summary>
        protected void UpdateDgMethodicsColumns(vmMethodicCmptGroupEdit vm)
        {
            // Columns are cleared before the null checks, so a view model without a DeviceModel
            // leaves the grid with no columns at all.
            dgMethodics.Columns.Clear();
            LoadedChannels.Clear();

            if (vm != null && vm.DeviceModel != null)
            {            
                DataGridTextColumn methodicNameColumn = new DataGridTextColumn();
                methodicNameColumn.Header = "Методика";
                methodicNameColumn.Binding = new Binding("Methodic.Name1");
                dgMethodics.Columns.Add(methodicNameColumn);

                DataGridTextColumn mixNameColumn = new DataGridTextColumn();
                mixNameColumn.Header = "Cмесь";
                mixNameColumn.Binding = new Binding("Mix.Name1");
                dgMethodics.Columns.Add(mixNameColumn);


                // One column per channel name, headed by that name; with an empty channel list
                // only the two name columns remain.
                foreach (string channel in vm.DeviceModel.Channels)
                {
                    DataGridTemplateColumn channelCalibrationPriorityColumn = new DataGridTemplateColumn();
                    channelCalibrationPriorityColumn.Header = channel;

                    // задание шаблона ячейки
                    DataTemplate cdt = new DataTemplate();
                    cdt.VisualTree = new FrameworkElementFactory(typeof(ContentControl));
                    // The cell content is taken from the row item's Channels indexer, keyed by the
                    // channel name; for example, channel "A" gives the path Channels[A]. A row
                    // type with a string-keyed Channels dictionary, such as
                    // vmMethodicMixCalibrationPriority, fits this path.
                    Binding b = new Binding(string.Format("Channels[{0}]", channel));
                    cdt.VisualTree.SetBinding(ContentControl.ContentProperty, b);

                    // задание шаблона содержимого ячейки
                    DataTemplate ct = new DataTemplate();
                    ct.VisualTree = new FrameworkElementFactory(typeof(TextBox));
                    // Two-way with a PropertyChanged trigger, so every keystroke writes the
                    // priority back at once instead of waiting for the box to lose focus.
                    Binding tb = new Binding("Channel.CalibrationPriority") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                    ct.VisualTree.SetBinding(TextBox.TextProperty, tb);
                    // привязка управления полем   
                    tb = new Binding("IsUse") { Mode = BindingMode.OneWay };
                    // The box is editable only while the entry's IsUse is true; being one-way, the
                    // box never writes IsUse.
                    ct.VisualTree.SetBinding(TextBox.IsEnabledProperty, tb);

                    // сохранение шаблона
                    cdt.VisualTree.SetValue(ContentControl.ContentTemplateProperty, ct);
                    channelCalibrationPriorityColumn.CellTemplate = cdt;

                    dgMethodics.Columns.Add(channelCalibrationPriorityColumn);
                }
            }
        }
        #endregion


        #region vm_PropertyChanged
        /// <summary>
        /// - реакция на смену прибора (нужна перезагрузка каналов прибора)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // при смене прибора необходино перезагрузить список каналов            
                case "DeviceModel":
                    // The sender is the current DataContext, since the handler is detached from
                    // any replaced view model; other property names are ignored.
                    UpdateDgMethodicsColumns((vmMethodicCmptGroupEdit)this.DataContext);
                    break;
            }
        }
        #endregion

    }
}
