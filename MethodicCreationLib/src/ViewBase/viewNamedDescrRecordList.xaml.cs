using System.Windows;
using System.Windows.Controls;

namespace MethodicCreationLib.ViewBase
{
    /// <summary>
    /// Логика взаимодействия для viewNamedDescrRecordList.xaml
    /// </summary>
    /// задание шаблоном в этом случае в принципе необязательно.
    /// Можно использовать напрямую viewNamedDescrRecord, в binding DataGrid задать класс NamedDescriptionRecord
    /// и получить эквивалентное отображение
    public partial class viewNamedDescrRecordList : UserControl
    {
        /// <summary>
        /// Only loads the XAML; all display comes from the template defined there.
        /// </summary>
        public viewNamedDescrRecordList()
        {
            InitializeComponent();
        }
    }
}
