/*
 * Editor for a filter function record. It loads the record's parameters and resource file names
 * and validates the parameters. It checks that a chosen DLL contains a class implementing
 * IFilterFunction, then saves the record, its files and its parameter changes. Parameters live in
 * a change-tracking collection, so saving deletes only removed items and saves only changed ones,
 * then resets the tracking. The DLL check runs FilterFunctionDllChecker inside an
 * AssemblyTemporaryLoader that is unloaded afterwards. A separate command generates source code
 * for the record's device model from the current parameter designations and names, writing it into
 * a folder the user picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MethodicCreationLib.BaseViewModels;
using DataAccess.Entities;
using Utilities.MVVM;
using DataAccess.Providers;
using CommonLib;
using System.Reflection;
using Utilities.AssemblyUtils;
using Utilities.SpecialCollections;
using MethodicConstructor.CodeGeneration;
using System.Windows.Forms;
using DeviceManager;
using DeviceDriverLib;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Класс редактирования функций фильтрации.
    /// </summary>
    public class vmFilterFunctionEdit : vmEditRecordBase<FilterFunction, View.viewFilterFunctionEdit>
    {
        #region Parameters

        /// <summary>
        /// Поле для хранения коллекции параметров фильтрации кноторые нужно сохранять при отсутствии изменений.
        /// </summary>
        ObservableChangesControlCollection<FilterFunctionParameter> parameters = new ObservableChangesControlCollection<FilterFunctionParameter>();

        /// <summary>
        /// Коллекция параметров фильтрации.
        /// </summary>
        public ObservableChangesControlCollection<FilterFunctionParameter> Parameters { get { return parameters; } }

        #endregion //Parameters

        #region FileNames

        /// <summary>
        /// Поле для хранения наименований файлов с функциями фильтрации.
        /// </summary>
        private List<string> fileNames = new List<string>();

        /// <summary>
        /// Set only by the FileNames setter; Initialize fills the field directly, so loading a
        /// record does not trigger a DLL check or a file save.
        /// </summary>
        bool isChangeFileNames = false;

        /// <summary>
        /// Наименования файлов с функциями фильтрации.
        /// </summary>
        public List<string> FileNames
        {
            get { return fileNames; }
            set 
            {
                fileNames = value;
                isChangeFileNames = true;
                OnPropertyChanged<vmFilterFunctionEdit>(o => o.FileNames);
            }
        }

        #endregion //FileNames

        #region Initialize

        public override void Initialize(FilterFunction record, string recordName)
        {
            try
            {
                base.Initialize(record, recordName);
                if (record != null)
                {
                    if (this.record.Resource != null)
                    {
                        if (!String.IsNullOrEmpty(this.record.Resource.Name))
                        {
                            // The resource name holds the file names joined by commas; for example
                            // "a.dll,b.xml" becomes two entries.
                            fileNames = this.record.Resource.Name.Split(',').ToList();
                        }
                    }
                    foreach (FilterFunctionParameter parameter in record.FilterFunctionParameters)
                    {
                        // Resetting after each add marks every loaded parameter as unchanged, so
                        // only later edits count as changes on save.
                        parameters.Add(parameter);
                        parameters.ResetToNonChanges();
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is handed to UnknownException instead of propagating to the
                // caller, and whatever was loaded before the failure stays in place.
                new UnknownException(e);
            }
        }

        #endregion //Initialize

        #region Save

        protected override void OnSaveExecute(object obj)
        {
            try
            {
                // Validation runs first, so blank or duplicate parameters stop the save before any
                // name check or file work.
                if (!checkIfParametersCorrect())
                    return;
                // Another record with the same name blocks the save; the record's own Id is
                // excluded, so saving an existing record again passes.
                if (FilterFunction.Exists(o => o.Name.Equals(record.Name) && o.Id != record.Id))
                {
                    System.Windows.MessageBox.Show(
                        "Функция фильтрации с заданным наименованием уже существует. Задайте другое наименование.",
                        "Внимание", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                    return;
                }
                if (isChangeFileNames)
                {
                    bool resultGetted = false;
                    // One loader is shared by all files and unloaded only after the loop.
                    AssemblyTemporaryLoader loader = new AssemblyTemporaryLoader("tempLoader");
                    foreach (string fileName in fileNames)
                    {
                        // Only files whose extension is exactly ".dll" are loaded; other files in
                        // the list are saved but not inspected.
                        if (Path.GetExtension(fileName) == ".dll")
                        {
                            FilterFunctionDllChecker checker = loader.GetLoader<FilterFunctionDllChecker>();
                            if (checker != null)
                            {
                                string calassPath = checker.Check(fileName);
                                if (!String.IsNullOrEmpty(calassPath))
                                {
                                    // When several DLLs qualify, the last one examined sets
                                    // ClassPath and ExePath; ExePath keeps only the file name,
                                    // without its folder.
                                    resultGetted = true;
                                    record.ClassPath = calassPath;
                                    record.ExePath = Path.GetFileName(fileName);
                                }
                            }
                        }
                    }
                    loader.Unload();
                    // Without a qualifying DLL the save stops before the files, the record or the
                    // parameters are written.
                    if (!resultGetted)
                    {
                        System.Windows.MessageBox.Show(
                            "Среди указанных файлов не найдено библиотеки в которой присутствует класс, реализующий интерфейс IFilterFunction.");
                        return;
                    }
                    // Files are stored only after a successful check, and only when the file list
                    // was replaced during this edit.
                    ResourceProvider.SaveFiles(record, fileNames);
                }
                // Parameters are written after the base save, so they receive record.Id as it
                // stands once the record itself has been saved.
                base.OnSaveExecute(obj);
                foreach (FilterFunctionParameter parameter in parameters.RemovedItems)
                {
                    parameter.Delete();
                }
                foreach (FilterFunctionParameter parameter in parameters.ChangedItems)
                {
                    parameter.IdFilterFunction = record.Id;
                    parameter.Save();
                }
                // Clearing the change tracking keeps a second save from deleting or saving the
                // same items again.
                parameters.ResetToNonChanges();
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        protected override bool OnSaveCanExecute(object obj)
        {
            // Only a non-empty name is needed to enable Save; the parameter and file checks happen
            // when the command runs.
            return !String.IsNullOrEmpty(record.Name);
        }

        #endregion //Save

        #region GenerateCodeCommand

        public ObjectRelayCommand GenerateCodeCommand
        {
            // A new command object is built on each read of the property.
            get { return new ObjectRelayCommand(OnGenerateCodeExecute, OnGenerateCodeCanExecute); }
        }

        protected void OnGenerateCodeExecute(object obj)
        {
            try
            {
                if (!checkIfParametersCorrect())
                    return;
                // When no device model is found for the name, no dialog appears and nothing is
                // generated.
                DeviceModel deviceModel =
                    DeviceManager.DeviceManager.GetDeviceModel(record.DeviceModelName);
                if (deviceModel != null)
                {
                    FolderBrowserDialog dialog = new FolderBrowserDialog();
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // Keys are designations, which checkIfParametersCorrect has just proven
                        // unique and non-empty, so Add cannot meet a duplicate key here.
                        Dictionary<string, string> designationNames = new Dictionary<string, string>();
                        // The code is generated from the parameters checked above, edits included.
                        foreach (FilterFunctionParameter parameter in parameters)
                        {
                            designationNames.Add(parameter.Designation, parameter.Name);
                        }
                        FilterFunctionCodeGenerator.GenerateCode(deviceModel, designationNames, dialog.SelectedPath);
                    }
                }
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        protected bool OnGenerateCodeCanExecute(object obj)
        {
            // A device model name is required because code generation is driven by the device
            // model.
            return record != null && !String.IsNullOrEmpty(record.DeviceModelName);
        }

        #endregion //GenerateCodeCommand

        #region AddParameterCommand

        public ObjectRelayCommand AddParameterCommand
        {
            get { return new ObjectRelayCommand(OnAddParameterExecute, OnAddParameterCanExecute); }
        }

        protected void OnAddParameterExecute(object obj)
        {
            // New parameters start blank and must get a name and a designation before save or code
            // generation accepts them.
            parameters.Add(new FilterFunctionParameter());
        }

        protected bool OnAddParameterCanExecute(object obj)
        {
            return record != null;
        }

        #endregion //AddParameterCommand

        #region DelParametersCommand

        public RelayCommand<IEnumerable<FilterFunctionParameter>> DelParametersCommand
        {
            get { return new RelayCommand<IEnumerable<FilterFunctionParameter>>(OnDelParametersExecute, OnDelParametersCanExecute); }
        }

        protected void OnDelParametersExecute(IEnumerable<FilterFunctionParameter> parameters)
        {
            foreach (var par in parameters)
            {
                // Removal goes through the tracking collection, which lists the item in
                // RemovedItems so the next save deletes it.
                this.parameters.Remove(par);
            }
        }

        protected bool OnDelParametersCanExecute(IEnumerable<FilterFunctionParameter> parameters)
        {
            // MoveNext on a fresh enumerator tests for at least one selected item without counting
            // the whole sequence.
            return record != null && parameters != null && parameters.GetEnumerator().MoveNext();
        }

        #endregion //DelParametersCommand

        #region checkIfParametersCorrect

        /// <summary>
        /// Метод проверяет корректность параметров.
        /// </summary>
        protected bool checkIfParametersCorrect()
        {
            // A null record passes validation without any checks.
            if (record != null)
            {
                Wintellect.PowerCollections.Set<string> addedNames = new Wintellect.PowerCollections.Set<string>();
                Wintellect.PowerCollections.Set<string> addedDesignations = new Wintellect.PowerCollections.Set<string>();
                // Checks run per parameter in this order: missing name, missing designation,
                // duplicate designation, duplicate name. The first failure shows a message and
                // returns false. Strings are compared exactly, so "Ct" and "ct" count as
                // different.
                foreach (FilterFunctionParameter parameter in parameters)
                {
                    if (String.IsNullOrEmpty(parameter.Name))
                    {
                        System.Windows.MessageBox.Show("Не у всех параметров задано наименование. Задайте наименование.");
                        return false;
                    }
                    if (String.IsNullOrEmpty(parameter.Designation))
                    {
                        System.Windows.MessageBox.Show("Не у всех параметров задано обозначение для расчётов. Задайте обозначение для расчётов.");
                        return false;
                    }
                    if (addedDesignations.Contains(parameter.Designation))
                    {
                        System.Windows.MessageBox.Show(String.Format("У нескольких параметров задано одинаковое обозначение для расчётов (\"{0}\"). Задайте другое обозначение для расчётов.", parameter.Designation));
                        return false;
                    }
                    if (addedNames.Contains(parameter.Name))
                    {
                        System.Windows.MessageBox.Show(String.Format("У нескольких параметров задано одинаковое наименование (\"{0}\"). Задайте другое наименование.", parameter.Name));
                        return false;
                    }
                    addedNames.Add(parameter.Name);
                    addedDesignations.Add(parameter.Designation);
                }
            }
            return true;
        }

        #endregion //checkIfParametersCorrect
    }

    /// <summary>
    /// Класс для проверки dll, содержащих класс, реализующий интерфейс IFilterFunction. Нужен для создания экспемпляра класса на другом домене приложения и выгрузки его впоследствии.
    /// </summary>
    [Serializable]
    public class FilterFunctionDllChecker : Loader
    {
        /// <summary>
        /// Метод выполняет проверку dll.
        /// </summary>
        /// <param name="assemblyPath">Путь к dll.</param>
        public string Check(string assemblyPath)
        {
            // LoadFrom comes from Loader; a null assembly or one without a matching exported type
            // yields null.
            Assembly assembly = LoadFrom(assemblyPath);
            if (assembly != null)
            {
                foreach (Type type in assembly.GetExportedTypes())
                {
                    foreach (Type inter in type.GetInterfaces())
                    {
                        // The interface is matched by its simple name only, so an interface called
                        // IFilterFunction in any namespace qualifies, and the first exported type
                        // found wins.
                        if (inter.Name.Equals("IFilterFunction"))
                        {
                            // Returns the full type name as "Namespace.Name", for example
                            // "Filters.Smooth", which OnSaveExecute stores as ClassPath.
                            return String.Format("{0}.{1}", type.Namespace, type.Name);
                        }
                    }
                }
            }
            return null;
        }
    }
}
