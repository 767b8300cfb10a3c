/*
 * Editor for a matrix auto-fill algorithm record. Assigning FileNames loads each DLL in a
 * temporary loader and looks for a class implementing IMatrixAutoFill. From that class it sets the
 * record's class path, executable name and enum-test flag, and rebuilds the list of required
 * enumerable values against the shared enumerableValues collection. Saving checks that the name is
 * unique, stores replaced files, saves the record and then replaces all of the record's stored
 * enum values with the current list. Save is enabled only when there is a name, a non-empty file
 * list and a chosen enumerable value for every required entry.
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
using CalculationLib.MatrixAutoFill;
using System.Collections.ObjectModel;
using Utilities.AssemblyUtils;
using System.Reflection;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Класс редактирования алгоритмов автоматического заполнения матриц.
    /// </summary>
    public class vmMatrixAutoFillFunctionEdit : vmEditRecordBase<MatrixAutoFillFunction, View.viewMatrixAutoFillFunctionEdit>
    {
        #region FileNames

        /// <summary>
        /// Поле для хранения наименований файлов с алгоритмами автоматического заполнения матриц.
        /// </summary>
        private List<string> fileNames = new List<string>();

        /// <summary>
        /// Наименования файлов с алгоритмами автоматического заполнения матриц.
        /// </summary>
        public List<string> FileNames
        {
            get { return fileNames; }
            set
            {
                fileNames = value;
                isChangeFileNames = true;
                // The check runs as soon as the list is assigned, so the record and NeedEnums
                // change before any save.
                bool resultGetted = false;
                // The loader is built once before the loop and unloaded after it.
                AssemblyTemporaryLoader loader = new AssemblyTemporaryLoader("tempLoader");
                foreach (string fileName in fileNames)
                {
                    if (Path.GetExtension(fileName) == ".dll")
                    {
                        MatrixAutoFillDllChecker checker = loader.GetLoader<MatrixAutoFillDllChecker>();
                        if (checker != null)
                        {
                            List<string> getedNeedEnums;
                            bool getedIsForEnumTest;
                            string calassPath = checker.Check(fileName, out getedNeedEnums, out getedIsForEnumTest);
                            if (!String.IsNullOrEmpty(calassPath))
                            {
                                resultGetted = true;
                                record.ClassPath = calassPath;
                                record.ExePath = Path.GetFileName(fileName);
                                // Each qualifying DLL clears the required values first, so only
                                // the last qualifying file's list remains.
                                needEnums.Clear();
                                // The record stores the flag as 1 or 0, while the view model keeps
                                // it as a bool.
                                record.IsForEnumTest = getedIsForEnumTest ? 1 : 0;
                                IsForEnumTest = getedIsForEnumTest;
                                // getedNeedEnums is null when the flag is false, so it is read
                                // only inside this branch.
                                if (getedIsForEnumTest)
                                {
                                    foreach (string needValue in getedNeedEnums)
                                    {
                                        // Each required code gets a new MatrixAutoFillEnumValue
                                        // with no enumerable value chosen yet, which keeps Save
                                        // disabled until the user picks one.
                                        needEnums.Add(new vmMatrixAutoFillEnum(new MatrixAutoFillEnumValue() { ValueCode = needValue }, enumerableValues));
                                    }
                                }
                            }
                        }
                    }
                }
                loader.Unload();
                if (!resultGetted)
                {
                    System.Windows.MessageBox.Show(
                        "Среди указанных файлов не найдена библиотека, содержащая класс, реализующий интерфейс IMatrixAutoFill.");
                    // A failed check nulls the list, which disables Save through OnSaveCanExecute.
                    fileNames = null;
                }
                OnPropertyChanged("FileNames");
            }
        }

        #endregion //FileNames

        #region NeedEnums

        /// <summary>
        /// All enumerable values are loaded once per editor and shared by every
        /// vmMatrixAutoFillEnum it creates.
        /// </summary>
        ObservableCollection<DataAccess.Entities.EnumerableValue> enumerableValues =
            new ObservableCollection<EnumerableValue>(DataAccess.Entities.EnumerableValue.All().ToList());

        ObservableCollection<vmMatrixAutoFillEnum> needEnums = new ObservableCollection<vmMatrixAutoFillEnum>();

        /// <summary>
        /// Необходимые перечислимые значения для выполнения задачи автоматического заполнения матрицы.
        /// </summary>
        public ObservableCollection<vmMatrixAutoFillEnum> NeedEnums
        {
            get { return needEnums; }
            set
            {
                needEnums = value;
                OnPropertyChanged<vmMatrixAutoFillFunctionEdit>(o => o.NeedEnums);
            }
        }

        #endregion //NeedEnums

        #region IsForEnumTest

        bool isForEnumTest = false;

        public bool IsForEnumTest
        {
            get { return isForEnumTest; }
            // Set only from the checked DLL by this class or subclasses; the view can only read
            // it.
            protected set
            {
                isForEnumTest = value;
                OnPropertyChanged<vmMatrixAutoFillFunctionEdit>(o => o.IsForEnumTest);
            }
        }

        #endregion //IsForEnumTest

        /// <summary>
        /// Raised only by the FileNames setter, so files are written on save only after a new list
        /// has been assigned.
        /// </summary>
        bool isChangeFileNames = false;

        #region Initialize

        public override void Initialize(MatrixAutoFillFunction record, string recordName)
        {
            try
            {
                base.Initialize(record, recordName);
                if (record != null)
                {
                    // A record without a resource gets a new Resource object; one that has a
                    // resource has its comma-separated name split into file names.
                    if (this.record.Resource == null)
                        this.record.Resource = new Resource();
                    else
                    {
                        if (!String.IsNullOrEmpty(this.record.Resource.Name))
                        {
                            fileNames = this.record.Resource.Name.Split(',').ToList();
                        }
                    }
                    // Stored enum requirements are wrapped without rerunning the DLL check, so
                    // IsForEnumTest stays false after loading.
                    foreach (MatrixAutoFillEnumValue needEnum in record.MatricesAutoFillEnumValue)
                    {
                        needEnums.Add(new vmMatrixAutoFillEnum(needEnum, enumerableValues));
                    }
                }
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        #endregion //Initialize

        #region Save

        protected override void OnSaveExecute(object obj)
        {
            try
            {
                if (MatrixAutoFillFunction.Exists(o => o.Name.Equals(record.Name) && o.Id != record.Id))
                {
                    System.Windows.MessageBox.Show(
                        "Алгоритм автоматического заполнения матрицы с заданным наименованием уже существует. Задайте другое наименование.",
                        "Внимание", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                    return;
                }
                if (isChangeFileNames)
                {
                    ResourceProvider.SaveFiles(record, fileNames);
                }
                base.OnSaveExecute(obj);

                // All stored enum values for this record are deleted and the current list saved
                // again, so removed entries disappear and kept ones are written back with the
                // record's Id.
                MatrixAutoFillEnumValue.Delete(o => o.IdMatrixAutoFillFunction == record.Id);
                foreach (var needEnum in NeedEnums)
                {
                    needEnum.AutoFillEnumValue.IdMatrixAutoFillFunction = record.Id;
                    needEnum.AutoFillEnumValue.Save();
                }
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        protected override bool OnSaveCanExecute(object obj)
        {
            if (String.IsNullOrEmpty(record.Name) || fileNames == null || fileNames.Count == 0)
                return false;
            else
            {
                foreach (var needEnum in needEnums)
                {
                    // Any required entry without a chosen enumerable value disables Save.
                    if (needEnum.AutoFillEnumValue.EnumerableValue == null)
                        return false;
                }
                return true;
            }
        }

        #endregion //Save
    }

    /// <summary>
    /// Класс для проверки dll, содержащих класс, реализующий интерфейс IMatrixAutoFill. Нужен для создания экспемпляра класса на другом домене приложения и выгрузки его впоследствии.
    /// </summary>
    [Serializable]
    public class MatrixAutoFillDllChecker : Loader
    {
        /// <summary>
        /// Метод выполняет проверку dll.
        /// </summary>
        /// <param name="assemblyPath">Путь к dll.</param>
        public string Check(string assemblyPath, out List<string> needEnums, out bool isForEnumTest)
        {
            Assembly assembly = LoadFrom(assemblyPath);
            if (assembly != null)
            {
                foreach (Type type in assembly.GetExportedTypes())
                {
                    foreach (Type inter in type.GetInterfaces())
                    {
                        // The interface is matched by simple name, then the instance is cast to
                        // IMatrixAutoFill; a type that matches by name but fails the cast is
                        // skipped and the search goes on.
                        if (inter.Name.Equals("IMatrixAutoFill"))
                        {
                            // The instance is created inside the loader so that its IsForEnumTest
                            // and NeedValues can be read.
                            var autoFillClass = assembly.CreateInstance(String.Format("{0}.{1}", type.Namespace, type.Name));
                            var classGetted = autoFillClass as IMatrixAutoFill;
                            if (classGetted != null)
                            {
                                if (classGetted.IsForEnumTest)
                                {
                                    // NeedValues is copied into a new list only for enum tests;
                                    // otherwise the out list is null.
                                    needEnums = new List<string>();
                                    foreach (string needValue in classGetted.NeedValues)
                                    {
                                        needEnums.Add(needValue);
                                    }
                                }
                                else
                                {
                                    needEnums = null;
                                }
                                isForEnumTest = classGetted.IsForEnumTest;
                                return String.Format("{0}.{1}", type.Namespace, type.Name);
                            }
                        }
                    }
                }
            }
            // Every path assigns both out parameters; with no match the list is null and the flag
            // is false.
            needEnums = null;
            isForEnumTest = false;
            return null;
        }
    }
}
