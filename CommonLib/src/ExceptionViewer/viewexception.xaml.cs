using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CommonLib.ExceptionViewer
{
    /// <summary>
    /// Interaction logic for viewException.xaml
    /// </summary>
    public partial class viewException : UserControl
    {
        public string StackTrace
        {
            get { return (string)GetValue(StackTraceProperty); }
            set { SetValue(StackTraceProperty, value); }
        }

        /// <summary>
        /// Обработка установки нового стека вызовов в контрол.
        /// </summary>
        /// <param name="d">контрол</param>
        /// <param name="e">св-во</param>
        private static void StackTraceChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            viewException vUC = (viewException)d;
            vUC.FillStackTrace();
        }

        /// <summary>
        /// Вывод трассировки с вычислением длины контрола.
        /// </summary>
        private void FillStackTrace()
        {
            //очистка ранее вывеженных данных
            fdStackTrace.Blocks.Clear();

            // A null or empty trace leaves the document cleared, with no paragraph added.
            if (!String.IsNullOrEmpty(StackTrace))
            {
                //параграф, в который выводится трассировка
                Paragraph para = new Paragraph();
                double maxSizeOfContent = 0d;

                //разделение трассировки по строчкам
                string[] content = StackTrace.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                //просмотр каждой строчки трассировки
                for (int i = 0; i < content.Length; i++)
                {
                    string oneLine = content[i];

                    // Each line is a TextBlock so it can be measured before being placed inline.
                    // Lines containing " System." or " MS." keep normal weight; all others are
                    // bold.
                    TextBlock tbForMeasure = new TextBlock() { Text = oneLine };
                    //строки не из системных сборок выделяются жирным
                    if (!(oneLine.Contains(" System.") || oneLine.Contains(" MS.")))
                        tbForMeasure.FontWeight = FontWeights.Bold;
                    //определяет ширину строки
                    tbForMeasure.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

                    // The width is the widest measured line plus 50. For example, lines measuring
                    // 300 and 420 give 470.
                    if (maxSizeOfContent < tbForMeasure.DesiredSize.Width + 50d)
                    {
                        //ширина контрола - по самой длинной строке с запасом в 50
                        maxSizeOfContent = tbForMeasure.DesiredSize.Width + 50d;
                    }
                    //трассировка добавляется на контрол
                    para.Inlines.Add(tbForMeasure);
                    if (i < content.Length - 1) para.Inlines.Add(new LineBreak());
                }

                // Setting PageWidth this way keeps trace lines from wrapping, so the horizontal
                // scroll bar shows each line whole.
                fdStackTrace.PageWidth = maxSizeOfContent;

                //трассировка добавляется на контрол
                fdStackTrace.Blocks.Add(para);
            }
        }

        public viewException()
        {
            // InitializeComponent runs first so that fdStackTrace exists before the binding can
            // fire the change callback.
            InitializeComponent();

            //применение тяжело понятного биндинга к свойству StackTrace
            this.SetBinding(StackTraceProperty, "StackTrace");
        }

        /// <summary>
        /// The change callback rebuilds the document for every new StackTrace value, including
        /// values set through the binding. The default is null, which leaves the document empty.
        /// </summary>
        public static readonly DependencyProperty StackTraceProperty = DependencyProperty.Register(
            //название св-ва
            "StackTrace",
            //тип св-ва
            typeof(string),
            //тип объекта, в которое оно внедряется
            typeof(viewException),
            //обработчик изменения св-ва
            new PropertyMetadata(null, new PropertyChangedCallback(StackTraceChangedCallback)));
    }
}
