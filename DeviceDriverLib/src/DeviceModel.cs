using CalculationLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DeviceDriverLib
{
    #region Supplemental

    #region ValueDimension

    /// <summary> Размерность значения </summary>
    [TypeConverter(typeof(E_ValueDimensionTypeConverter))]
    public enum E_ValueDimension
    {
        /// <summary>
        /// These numbers are what the int converters pass through, so keep them stable.
        /// </summary>
        SingleValue = 0,
        Array = 1
    }

    /// <summary> Класс с публичными методами вспомогательной обработки для енумератора E_ValueDimension </summary> 
    public static class ValueDimension
    {
        public static Array ValueDimensions
        {
            get
            {
                return Enum.GetValues(typeof(E_ValueDimension));
            }
        }
    }

    /// <summary> Класс, объясняющий редактору свойств, как отображать и преобразовывать енумератор E_ValueDimension </summary>
    public class E_ValueDimensionTypeConverter : TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Strings are matched against member names such as "Array" and against the
                // display labels that ConvertTo produces. Any unmatched string falls back to
                // SingleValue.
                if ((string)value == E_ValueDimension.SingleValue.ToString() || (string)value == "Одно значение") return E_ValueDimension.SingleValue;
                else if ((string)value == E_ValueDimension.Array.ToString() || (string)value == "Массив значений") return E_ValueDimension.Array;
                else return E_ValueDimension.SingleValue;
            }
            else return (int)value;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                switch ((E_ValueDimension)value)
                {
                    case E_ValueDimension.SingleValue:
                        return "Одно значение";
                    case E_ValueDimension.Array:
                        return "Массив значений";
                    default:
                        // Numbers outside the enum, e.g. (E_ValueDimension)5, show as an empty
                        // label.
                        return "";
                }
            }
            // For a destination other than string, the value comes back as the enum member, even
            // when int was asked for.
            return (E_ValueDimension)value;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || sourceType == typeof(int);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(int);
        }
    }

    /// <summary> Класс-конвертер значения енумератора E_ValueDimension в значение int </summary>
    public class E_ValueDimensionToIntConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// The value must be a boxed E_ValueDimension or an int of the same underlying type.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (E_ValueDimension)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed int unboxes here.
            return (int)value;
        }
    }

    #endregion ValueDimension

    #region DeviceResultStatus

    /// <summary>
    /// Completed is 0 and Error is 1, since the values are not written out.
    /// </summary>
    public enum DeviceResultStatus { Completed, Error }

    #endregion DeviceResultStatus

    #region ValueType

    /// <summary> Тип значения </summary>
    [TypeConverter(typeof(E_ValueTypeTypeConverter))]
    public enum E_ValueType
    {
        /// <summary>
        /// These numbers are what the int converters pass through, so keep them stable.
        /// </summary>
        Numeric = 0,
        String = 1,
        Enum = 2
    }

    /// <summary> Класс с публичными методами вспомогательной обработки для енумератора E_ValueType </summary>
    public static class ValueType
    {
        public static Array TestTypes
        {
            get
            {
                return Enum.GetValues(typeof(E_ValueType));
            }
        }

        /// <summary>
        /// Enum is left out on purpose, so this list offers only Numeric and String, while
        /// TestTypes lists all three. The same list instance is shared by every caller, and a
        /// change made through it is seen everywhere.
        /// </summary>
        static List<E_ValueType> valueTypes = new List<E_ValueType>() { E_ValueType.Numeric, E_ValueType.String };
        public static List<E_ValueType> ValueTypes
        {
            get { return valueTypes; }
        }
    }

    /// <summary> Класс, объясняющий редактору свойств, как отображать и преобразовывать енумератор E_ValueType </summary>
    public class E_ValueTypeTypeConverter : TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Strings are matched against member names, not against the labels from ConvertTo.
                // Any unmatched string falls back to Numeric.
                if ((string)value == E_ValueType.Numeric.ToString()) return E_ValueType.Numeric;
                else if ((string)value == E_ValueType.String.ToString()) return E_ValueType.String;
                else if ((string)value == E_ValueType.Enum.ToString()) return E_ValueType.Enum;
                else return E_ValueType.Numeric;
            }
            else return (int)value;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                switch ((E_ValueType)value)
                {
                    case E_ValueType.Numeric:
                        return "Число";
                    case E_ValueType.String:
                        return "Строка";
                    case E_ValueType.Enum:
                        return "Значение из набора";
                    default:
                        // Numbers outside the enum show as an empty label.
                        return "";
                }
            }
            // For a destination other than string, the value comes back as the enum member, even
            // when int was asked for.
            return (E_ValueType)value;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || sourceType == typeof(int);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(int);
        }
    }

    /// <summary> Класс-конвертер значения енумератора E_ValueType в значение int </summary>
    public class E_ValueTypeToIntConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// The value must be a boxed E_ValueType or an int of the same underlying type.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (E_ValueType)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed int unboxes here.
            return (int)value;
        }
    }

    #endregion ValueType
    #endregion Supplemental

    /// <summary>
    ///    Описание единицы прибора (прикрепляемой части, блока, подсистемы)
    /// </summary>
    public class DeviceUnit
    {
        string name;
        /// <summary>
        ///    Наименование единицы прибора
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        int capacity;
        /// <summary>
        ///    Количество позиций, допускаемое единицей прибора
        /// </summary>
        public int Capacity
        {
            get { return capacity; }
            set { capacity = value; }
        }

        /// <summary>
        /// A unit with a null Name never equals anything, not even itself. Names are compared
        /// ordinally and case-sensitively.
        /// </summary>
        public override bool Equals(object obj)
        {
            DeviceUnit unit = obj as DeviceUnit;
            if (unit == null) return false;
            if (Name == null) return false;
            return Name.Equals(unit.Name);
        }

        /// <summary>
        /// The hash follows Name, which is settable. Change Name only while the unit is not a key
        /// in a hash-based collection, or lookups will miss it.
        /// </summary>
        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(Name))
            {
                // Null or empty names fall back to the per-instance hash.
                return base.GetHashCode();
            }
            else
            {
                return Name.GetHashCode();
            }
        }
    }

    /// <summary>
    ///    Класс для описания измеряемых значений
    /// </summary>
    public class DeviceMeasuredValueDescription
    {
        string name;
        string designation;
        E_ValueType valueType;
        E_ValueDimension valueDimension;
        bool isForEachPoint;
        bool isForEachChannel;

        /// <summary>
        ///    Наименование измеряемого значения
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        ///    Тип измеряемого значения
        /// </summary>
        public E_ValueType ValueType
        {
            get { return valueType; }
        }

        /// <summary>
        ///    Размерность измеряемого значения
        /// </summary>
        public E_ValueDimension ValueDimension
        {
            get { return valueDimension; }
        }

        /// <summary>
        ///    Обозначение измеряемого значения
        /// </summary>
        public string Designation
        {
            get { return designation; }
        }

        /// <summary> 
        ///    Признак того, что значение измеряется для каждой позиции
        /// </summary>
        public bool IsForEachPoint
        {
            get
            {
                return isForEachPoint;
            }
        }

        /// <summary> 
        ///    Признак того, что значение измеряется для каждого канала
        /// </summary>
        public bool IsForEachChannel
        {
            get
            {
                return isForEachChannel;
            }
        }

        /// <summary>
        ///    Конструктор для описания измеряемого значения
        /// </summary>
        /// <param name="name">Наименование измеряемого свойства</param>
        public DeviceMeasuredValueDescription(string name, string designation, E_ValueType valueType, E_ValueDimension valueDimension, bool isForEachPoint, bool isForEachChannel)
        {
            this.name = name;
            this.designation = designation;
            this.valueType = valueType;
            this.valueDimension = valueDimension;
            this.isForEachPoint = isForEachPoint;
            this.isForEachChannel = isForEachChannel;
        }
    }

    /// <summary>
    ///    Обработка результатов эксперимента прибора для выдачи оператору
    ///    (не обязательна к реализации, но нужна для отображения результатов протокола прочтения и т.п.)
    /// </summary>
    public interface ICalculationSettings : Utilities.MVVM.IMultiViewWorkspace, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        ///    Возвращает или устанавливает представление эксперимента в виде сжатой строки в формате xml,
        ///    сжатой методом <see cref="Utilities.XmlZip.Compress(string, string)"/>
        /// </summary>
        string SettingsString { get; set; }
    }

    /// <summary>
    ///    Интерфейс взаимодействия модели подсистемы прибора с ансамблем и программой.
    /// </summary>
    public abstract class DeviceModel : IDisposable
    {
        /// <summary>
        ///    Наименование прибора в том виде, в котором должен видеть
        ///    пользователь (на английском)
        /// </summary>
        protected string name;
        public string Name { get { return name; } }

        /// <summary>
        ///    Если прибор единичный, не используется и, соответственно, нет.
        ///    Если прибор имеет различные сменные подсистемы, то здесь будет
        ///    содержаться их описание. Любой уникальный в рамках прибора 
        ///    номер будет присваиваться потом.
        /// </summary>
        public virtual DeviceUnit[] Units
        {
            // A new empty array is returned on each read. An override that returns an array makes
            // each unit's index the unitIndex passed to StartRun and UpdateSavedRunInfo.
            get { return new DeviceUnit[0]; }
        }

        /// <summary>
        ///    Инициализация устройства
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        ///    Начать эксперимент
        /// </summary>
        /// <param name="info">информация о прогоне. 
        ///    В самом начале установлен для него status Started. Если всё успешно, помечен как Completed.
        ///    Если произошла ошибка - Error.
        ///    Результаты будут содержаться в info.Results, после RunFinished будут сохранены в файл
        ///    и доступны через Run.RunDb.GetResults()
        ///    Доступ к результатам последовательных измерений осуществляется путём info.GetResults
        ///    В md5 уже установлен полный. Его можно будет посчитать (через ResultNotifyer.StandardHash) не раньше RunFinished,
        ///    иначе результаты будут недоступны и произойдёт exception.
        /// </param>
        /// <param name="unitIndex">Номер единицы прибора, для которой запускается прогон (для совместимости со старыми моделями).</param>
        /// <param name="totalPositionCount">Суммарное количество позиций, в эксперименте по которым хотят провести протоколирование параметров</param>
        /// <param name="analisysTemplatePath">Расположение файла с шаблоном анализа. Модель должна считать файл (этим же классом) и заполнить settings</param>
        /// <param name="pathToResults">Папка для хранения результатов прогона</param>
        /// <returns>признак успешности измерений (прогона)</returns> 
        public abstract bool StartRun(RunInfo info, int unitIndex, int totalPositionCount, string analisysTemplatePath, string pathToResults);

        /// <summary>
        ///    Открыть ранее обработанный файл в автономном режиме.
        /// </summary>
        /// <param name="context">контекст открытия - см. RunInfo.OpenOfflineSettings.Context</param>
        /// <param name="pathToResults">где лежат и куда будут сохраняться результаты прогона в монорежиме (при закрытии прогона)</param>
        public abstract void OpenRun(object context, string pathToResults);

        /// <summary>
        ///    Открывает результаты обработки ранее снятого эксперимента
        /// </summary>
        /// <param name="pathToFile">Путь к папке с сохраненными результатами работы прибора</param>
        /// <returns>Объект RunInfo, содержащий загруженные результаты эксперимента</returns>
        public virtual RunInfo GetSrcRunResults(string pathToFile)
        {
            // The default means the device cannot load saved results. Callers must handle null.
            return null;
        }

        /// <summary>
        ///    Открывает результаты обработки ранее снятого эксперимента
        /// </summary>
        /// <param name="pathToTemplateFile">Путь к файлу с шаблоном работы с прибором</param>
        /// <param name="runSettings">Настройки модели, для которой будет получен объект RunInfo</param>
        /// <param name="isNeedToUpdateNormalisationSettings">Признак необходимости обновлять настройки неудачной нормализации</param>
        /// <returns>Объект RunInfo, содержащий обработанные результаты эксперимента</returns>
        public virtual RunInfo GetProcessedRunResults(string pathToTemplateFile, RunIntermediateProcessingSettings runSettings, bool isNeedToUpdateNormalisationSettings)
        {
            // The default means the device cannot reprocess saved results. Callers must handle
            // null.
            return null;
        }

        /// <summary>
        ///    Внешняя редактура. Подготовить ПО прибора к открытию интерфейса внешней редактуры
        /// </summary>
        public event Action ExternalEditPrepared = () => { };
        /// <summary>
        /// This can be raised only from a derived class, as the event cannot be invoked from
        /// outside.
        /// </summary>
        protected void RaiseExternalEditPrepared()
        {
            if (ExternalEditPrepared != null) ExternalEditPrepared();
        }

        /// <summary>
        ///    Внешняя редактура. Закрыть интерфейс внешней редактуры. Вернуть ПО к работе.
        /// </summary>
        public event Action<object> ExternalEditFinished;
        protected void RaiseExternalEditFinished(object context)
        {
            // The context object is passed through untouched, so subscribers must know its type.
            if (ExternalEditFinished != null) ExternalEditFinished(context);
        }

        /// <summary>
        ///    Для запуска эксперимента с открытием сохраненных настроек
        /// </summary>
        /// <returns></returns>
        public virtual ICalculationSettings CreateSettingsViewModel()
        {
            // Null means the device offers no calculation settings view.
            return null;
        }

        /// <summary>
        ///    Обновление сохраненных результатов работы прибора с новыми значениями результатов
        /// </summary>
        /// <param name="newInfo">Новый объект RunInfo</param>
        /// <param name="unitIndex">Индекс единицы прибора</param>
        /// <param name="totalPositionCount">Общее количество позиций продолжения эксперимента</param>
        /// <param name="savedRunInfoPath">Путь к папке с сохраненными результатами работы прибора</param>
        public virtual void UpdateSavedRunInfo(RunInfo newInfo, int unitIndex, int totalPositionCount, string savedRunInfoPath)
        {
            // The default reports failure at once, with no RunInfo. RunFinished handlers must
            // accept a null info.
            RaiseRunFinished(null, DeviceResultStatus.Error);
        }

        /// <summary>
        ///    Возвращает массив имён каналов прибора
        /// </summary>
        protected List<string> channels = new List<string>();
        /// <summary>
        /// This returns the live list, not a copy. Callers and derived classes share and can change
        /// the same instance.
        /// </summary>
        public List<string> Channels { get { return channels; } }

        /// <summary>
        ///    Возвращает массив описаний измеряемых значений для каждой позиции
        /// </summary>
        protected List<DeviceMeasuredValueDescription> measuredValuesForPoint = new List<DeviceMeasuredValueDescription>();
        /// <summary>
        ///   Возвращает массив описаний измеряемых значений для каждой позиции
        /// </summary>
        public List<DeviceMeasuredValueDescription> MeasuredValuesForPoint { get { return measuredValuesForPoint; } }

        /// <summary>
        ///    Возвращает массив описаний измеряемых значений для всего эксперимента
        /// </summary>
        protected List<DeviceMeasuredValueDescription> measuredValuesForRun = new List<DeviceMeasuredValueDescription>();
        /// <summary>
        ///   Возвращает массив описаний измеряемых значений для всего эксперимента
        /// </summary>
        public List<DeviceMeasuredValueDescription> MeasuredValuesForRun { get { return measuredValuesForRun; } }

        //- - - - - - - - - - - - - - - - - - - - - - - - -
        // методы для обратной связи обработки

        // события, используемые для нотификации объектов более высокого уровня

        //    Внешние и внутренние события - внешними являются все, генерируемые самой подсистемой
        //    Любые действия внутри подсистемы, проходящие асинхронно, - внешние 
        //    Внутренне - полностью синхронное выполнение алгоритма
        //- - - - - - - - - - - - - - - - - - - - - - - - -

        /// <summary>
        ///    Окончание эксперимента работы
        /// </summary>
        public event Action<RunInfo, DeviceResultStatus> RunFinished;
        protected void RaiseRunFinished(RunInfo info, DeviceResultStatus status)
        {
            // With no subscriber the result is dropped without notice. Raise this exactly once per
            // run, after info.Results is complete.
            if (RunFinished != null) RunFinished(info, status);
        }

        /// <summary>
        ///    Начало эксперимента работы
        /// </summary>
        public event Action RunStarted;
        protected void RaiseRunStarted()
        {
            if (RunStarted != null) RunStarted();
        }

        /// <summary>
        /// Each device must release its own hardware and resources here. There is no shared cleanup
        /// in this base.
        /// </summary>
        public abstract void Dispose();
    }
}
