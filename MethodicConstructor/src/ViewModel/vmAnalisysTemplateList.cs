/*
 * Backs a workspace that lists the analysis templates read from the database when the instance is
 * built, and lets the user import, name, save, remove or pick them. New and edited templates are
 * gathered in a pending set by the file import, folder import and SetEdited commands. The save
 * command checks every pending entry before writing any of them, then stores files and records and
 * empties the set. A single template can also be created in a vmAnalisysTemplateEdit shown in
 * place of this content, whose save event feeds the list. In selection mode, picking a template
 * raises AnalisysTemplateSelected and then closes the workspace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using CommonLib;
using DataAccess.Entities;
using DataAccess.Providers;
using DeviceDriverLib;
using Microsoft.Win32;
using Utilities.MVVM;
using MessageBox = System.Windows.MessageBox;
using DialogResult = System.Windows.Forms.DialogResult;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Класс, реализующий `ViewModel` списка хранящихся в базе данных шаблонов проведения анализа.
    /// </summary>
    public class vmAnalisysTemplateList : MultiViewWorkspace<View.viewAnalisysTemplateList>
    {
        /// <summary>
        /// Событие выбора пользователем шаблона проведения анализа.
        /// </summary>
        public event EventHandler<AnalisysTemplateSelectedEventArgs> AnalisysTemplateSelected;

        /// <summary>
        /// Возвращает признак того, можно ли выбирать шаблоны проведения анализа из списка.
        /// </summary>
        public bool IsInSelectionMode
        {
            // The value is fixed at construction; the field is written nowhere else.
            get { return isInSelectionMode; }
        }

        /// <summary>
        /// Признак того, можно ли выбирать шаблоны проведения анализа из списка.
        /// </summary>
        private bool isInSelectionMode = false;

        #region Конструкторы

        public vmAnalisysTemplateList()
        {
            try
            {                
            }
            catch (Exception ex)
            {
                // As in every catch block of this class, the exception is handed to a new
                // UnknownException instance and not rethrown, so the caller carries on as if the
                // call had returned normally.
                new UnknownException(ex);
            }
        }


        public vmAnalisysTemplateList(bool isInSelectionMode)
            : this()
        {
            // The parameterless constructor runs first, so the template list is already loaded
            // when the mode is set.
            try
            {
                this.isInSelectionMode = isInSelectionMode;
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        #endregion

        #region Свойства

        #region Свойство `DisplayName`

        public string DisplayName
        {
            // The getter returns this fixed caption; a value given to the setter goes to
            // base.DisplayName and is not read back through this property.
            get { return "Список шаблонов проведения анализа"; }
            protected set { base.DisplayName = value; }
        }

        #endregion

        #region Свойство `AnalisysTemplates` - шаблоны проведения анализа

        public ObservableCollection<AnalisysTemplate> AnalisysTemplates
        {
            get { return analisysTemplates; }
            set { analisysTemplates = value; }
        }

        /// <summary>
        /// Filled once from AnalisysTemplate.All() when the instance is created; later database
        /// changes reach it only through the add, save and remove paths of this class.
        /// </summary>
        private ObservableCollection<AnalisysTemplate> analisysTemplates
            = new ObservableCollection<AnalisysTemplate>(AnalisysTemplate.All().ToList());

        #endregion


        #region Свойство `GenerateAnalisysTemplateNamesCommand` - сгенерировать недостающие имена шаблонов проведения анализа из имён файлов

        public ObjectRelayCommand GenerateAnalisysTemplateNamesCommand
        {
            get
            {
                // Each read builds a new command object around the same two handlers.
                return new ObjectRelayCommand(OnGenerateAnalisysTemplateNamesExecute, OnGenerateAnalisysTemplateNamesCanExecute);
            }
        }

        protected void OnGenerateAnalisysTemplateNamesExecute(object obj)
        {
            try
            {
                // Only pending templates are touched; stored templates that are not marked as
                // edited keep their names.
                foreach(var analisysTemplate in editedAnalisysTemplates.Values)
                {
                    if (string.IsNullOrEmpty(analisysTemplate.Name) && (analisysTemplate.Resource != null) && !string.IsNullOrEmpty(analisysTemplate.Resource.Name))
                    {
                        // For example, a resource named C:\t\run1.xml gives the name run1; names
                        // the user has already typed are kept.
                        analisysTemplate.Name = Path.GetFileNameWithoutExtension(analisysTemplate.Resource.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        protected bool OnGenerateAnalisysTemplateNamesCanExecute(object obj)
        {
            // Enabled only while at least one template waits to be saved.
            return editedAnalisysTemplates.Count > 0;
        }

        #endregion

        #region Свойство `ImportAnalisysTemplateCommand` - команда импорта шаблона проведения анализа

        public ObjectRelayCommand ImportAnalisysTemplateCommand
        {
            get
            {
                return new ObjectRelayCommand(OnImportAnalisysTemplateExecute);
            }
        }

        /// <summary>
        /// CustomActions.AddAnalisysTemplate executes this command right after activating or
        /// creating the list, so the editor opens at once.
        /// </summary>
        protected void OnImportAnalisysTemplateExecute(object obj)
        {
            ImportAnalisysTemplate();
        }

        #endregion

        #region Свойство `ImportManyAnalisysTemplatesCommand` - команда импорта нескольких шаблонов проведения анализа

        public RelayCommand<DeviceModel> ImportManyAnalisysTemplatesCommand
        {
            get
            {
                return new RelayCommand<DeviceModel>(OnImportManyAnalisysTemplatesExecute, OnImportManyAnalisysTemplatesCanExecute);
            }
        }

        protected void OnImportManyAnalisysTemplatesExecute(DeviceModel device)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                // Several files may be picked at once; each becomes one pending template.
                openFileDialog.Multiselect = true;

                bool? result = openFileDialog.ShowDialog();
                // ShowDialog returns false or null when the user cancels, and then nothing is
                // added.
                if (result.HasValue && result.Value)
                {
                    AddManyAnalisysTemplates(openFileDialog.FileNames, device);
                }
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }


        /// <summary>
        /// Метод, реализующий добавление нескольких шаблонов проведения анализа.
        /// </summary>
        /// <param name="fileNames">Имена файлов шаблонов проведения анализа.</param>
        /// <param name="device">Модель прибора.</param>
        protected void AddManyAnalisysTemplates(string[] fileNames, DeviceModel device)
        {
            // Without files or a device model there is nothing to add; the device supplies
            // DeviceModelName, which the save step requires.
            if ((fileNames == null) || (device == null))
                return;

            try
            {
                AnalisysTemplate newAnalisysTemplate;
                foreach (string fileName in fileNames)
                {
                    newAnalisysTemplate = new AnalisysTemplate();
                    newAnalisysTemplate.Resource = new Resource();
                    // The empty name leaves the template incomplete: the save step refuses it
                    // until a name is typed or generated from the file name.
                    newAnalisysTemplate.Name = "";
                    // Resource.Name holds the full path of the chosen file and is later passed to
                    // ResourceProvider.SaveFile.
                    newAnalisysTemplate.Resource.Name = fileName;                    
                    newAnalisysTemplate.DeviceModelName = device.Name;

                    // Each template goes to both the shown list and the pending set.
                    // Dictionary.Add throws if an equal key is already present; the catch then
                    // ends the loop, and templates added before that stay in both collections.
                    analisysTemplates.Add(newAnalisysTemplate);
                    editedAnalisysTemplates.Add(newAnalisysTemplate, newAnalisysTemplate);
                }
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        /// <summary>
        /// Метод, реализующий добавление всех шаблонов проведения анализа из заданной папки и всех вложенных папок.
        /// </summary>
        /// <param name="path">Имя папки.</param>
        /// <param name="device">Конкретный прибор, для которого будет задана модель прибора (`DeviceModel`) для всех загруженных шаблонов проведения анализа</param>
        protected void AddAnalisysTemplatesFromFolder(string path, DeviceModel device)
        {
            try
            {
                // Files of this folder are added first, then each subfolder is walked by a
                // recursive call with the same device.
                AddManyAnalisysTemplates(Directory.GetFiles(path), device);

                string[] innerFolders = Directory.GetDirectories(path);
                foreach (string innerFolderPath in innerFolders)
                {
                    // Each recursive call has its own try block, so a subfolder that cannot be
                    // read is skipped while its siblings are still processed.
                    AddAnalisysTemplatesFromFolder(innerFolderPath, device);
                }                
            }
            catch(Exception ex)
            {
                new UnknownException(ex);
            }
        }

        protected bool OnImportManyAnalisysTemplatesCanExecute(DeviceModel device)
        {
            // A device model is required because it gives every imported template its
            // DeviceModelName.
            return (device != null);
        }

        #endregion

        #region Свойство `ImportAnalisysTemplatesFromFolderCommand` - добавить все шаблоны проведения анализа из папки и всех вложенных папок

        public RelayCommand<DeviceModel> ImportAnalisysTemplatesFromFolderCommand
        {
            get
            {
                return new RelayCommand<DeviceModel>(OnImportAnalisysTemplatesFromFolderExecute, OnImportAnalisysTemplatesFromFolderCanExecute);
            }
        }

        protected void OnImportAnalisysTemplatesFromFolderExecute(DeviceModel device)
        {
            try
            {
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
                folderBrowserDialog.Description = "Выберите папку для добавления из неё всех шаблонов проведения анализа.";
                // A Windows Forms dialog is used here, so its result is compared with
                // DialogResult.OK rather than read as a nullable bool.
                DialogResult result = folderBrowserDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // An empty path is ignored even when the dialog returned OK.
                    if (!string.IsNullOrEmpty(folderBrowserDialog.SelectedPath))
                    {
                        AddAnalisysTemplatesFromFolder(folderBrowserDialog.SelectedPath, device);
                    }
                }
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        protected bool OnImportAnalisysTemplatesFromFolderCanExecute(DeviceModel device)
        {
            return (device != null);
        }

        #endregion

        #region Свойство `RemoveAnalisysTemplatesCommand` - команда удаления шаблонов проведения анализа

        public RelayCommand<IEnumerable> RemoveAnalisysTemplatesCommand
        {
            get
            {
                return new RelayCommand<IEnumerable>(OnRemoveAnalisysTemplatesExecute, OnRemoveAnalisysTemplatesCanExecute);
            }
        }

        protected void OnRemoveAnalisysTemplatesExecute(IEnumerable analisysTemplatesToRemove)
        {
            try
            {
                // Nothing is removed unless the user answers Yes.
                if (MessageBox.Show("Вы уверены, что хотите удалить выбранные шаблоны проведения анализа?", "Внимание", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    List<AnalisysTemplate> trimmedAnalisysTemplatesToRemove = new List<AnalisysTemplate>();
                    AnalisysTemplate trimmedAnalisysTemplate;
                    // Items that are not AnalisysTemplate instances are dropped from the
                    // selection.
                    foreach (object obj in analisysTemplatesToRemove)
                    {
                        trimmedAnalisysTemplate = obj as AnalisysTemplate;
                        if (trimmedAnalisysTemplate != null)
                            trimmedAnalisysTemplatesToRemove.Add(trimmedAnalisysTemplate);
                    }
                    MethodicCmptGroup usingMethodicCmptGroup;
                    // Every template is checked before any is deleted: if one is used by a
                    // methodic compatibility group, a warning names that template and group, and
                    // the method returns with nothing removed.
                    foreach (AnalisysTemplate analisysTemplate in trimmedAnalisysTemplatesToRemove)
                    {
                        usingMethodicCmptGroup = MethodicCmptGroup.SingleOrDefault(o => o.IdAnalisysTemplate == analisysTemplate.Id);
                        if (usingMethodicCmptGroup != null)
                        {
                            MessageBox.Show(String.Format("Шаблон проведения анализа \"{0}\" не может быть удалён потому, что он используется группой совместимости методик \"{1}\"", analisysTemplate.Name, usingMethodicCmptGroup.Name1), ResourceLibrary.Resources.ResDictionaryText.WarningWord);
                            return;
                        }
                    }
                    foreach (AnalisysTemplate analisysTemplate in trimmedAnalisysTemplatesToRemove)
                    {
                        // Each template is removed from the database, the shown list and the
                        // pending set, in that order; if a step throws, templates handled earlier
                        // stay deleted.
                        AnalisysTemplate.Delete(o => o.Id == analisysTemplate.Id);
                        analisysTemplates.Remove(analisysTemplate);
                        editedAnalisysTemplates.Remove(analisysTemplate);
                    }
                }
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        protected bool OnRemoveAnalisysTemplatesCanExecute(IEnumerable analisysTemplatesToRemove)
        {
            // Only a null argument disables the command; an empty selection is allowed and removes
            // nothing after confirmation.
            return analisysTemplatesToRemove != null;
        }

        #endregion

        #region Свойство `SelectAnalisysTemplateCommand` - команда выбора пользователем шаблона проведения анализа.

        public RelayCommand<AnalisysTemplate> SelectAnalisysTemplateCommand
        {
            get
            {
                return new RelayCommand<AnalisysTemplate>(OnSelectAnalisysTemplateExecute, OnSelectAnalisysTemplateCanExecute);
            }
        }

        protected void OnSelectAnalisysTemplateExecute(AnalisysTemplate analisysTemplate)
        {
            try
            {
                // Subscribers are notified before the workspace closes, and the event carries the
                // chosen template.
                if (AnalisysTemplateSelected != null)
                    AnalisysTemplateSelected(this, new AnalisysTemplateSelectedEventArgs(analisysTemplate));
                // The workspace closes itself after a selection even when nobody listens to the
                // event.
                CloseCommand.Execute(null);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        protected bool OnSelectAnalisysTemplateCanExecute(AnalisysTemplate analisysTemplate)
        {
            // Picking is allowed only in selection mode and only for a non-null template.
            return (isInSelectionMode && (analisysTemplate != null));
        }

        #endregion

        #endregion

        #region Методы

        #region Метод `ImportAnalisysTemplate`

        /// <summary>
        /// Метод, реализующий импорт нового шаблона проведения анализа.
        /// </summary>
        protected void ImportAnalisysTemplate()
        {
            try
            {
                // The editor starts without a template; its save and close events are wired before
                // ChangeContent shows it in place of this list.
                vmAnalisysTemplateEdit analisysTemplateEdit = new vmAnalisysTemplateEdit(null);
                analisysTemplateEdit.AnalisysTemplateSaved += new EventHandler<AnalisysTemplateSavedEventArgs>(analisysTemplateEdit_TermocycleProfileSaved);
                analisysTemplateEdit.RequestClose += new EventHandler(analisysTemplateEdit_RequestClose);
                ChangeContent(analisysTemplateEdit);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }
        
        void analisysTemplateEdit_RequestClose(object sender, EventArgs e)
        {
            try
            {
                // RestorePreviousContent brings back the content that ChangeContent replaced.
                RestorePreviousContent();
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        void analisysTemplateEdit_TermocycleProfileSaved(object sender, AnalisysTemplateSavedEventArgs e)
        {
            try
            {
                // The saved template is added only if the list does not already contain it, so
                // saving it twice does not show it twice; the notification refreshes bindings to
                // AnalisysTemplates.
                if (!analisysTemplates.Contains(e.SavedAnalisysTemplate))
                    analisysTemplates.Add(e.SavedAnalisysTemplate);
                OnPropertyChanged("AnalisysTemplates");
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        #endregion

        #region Команда `SaveCommand` - сохранить выбранные пользователем добавленные или изменённые шаблоны

        /// <summary>
        /// Команда для сохранения выбранных пользователем добавленных или изменённых шаблонов.
        /// </summary>
        public ObjectRelayCommand SaveCommand
        {
            get
            {
                return new ObjectRelayCommand(OnSaveExecute, OnSaveCanExecute);
            }
        }

        protected void OnSaveExecute(object obj)
        {
            try
            {
                                
                string fileName;
                // The first pass only checks the entries; one incomplete or duplicate entry stops
                // the whole save before anything is written.
                foreach (var editedAnalisysTemplate in editedAnalisysTemplates.Values)
	            {
                    // Name, resource, resource file name and device model name must all be set.
                    if (string.IsNullOrEmpty(editedAnalisysTemplate.Name) || (editedAnalisysTemplate.Resource == null) || string.IsNullOrEmpty(editedAnalisysTemplate.Resource.Name) || string.IsNullOrEmpty(editedAnalisysTemplate.DeviceModelName))
                        {
                            MessageBox.Show("Не все поля в таблице заполнены. Заполните все поля.");
                            return;
                        }
                        // The name must differ from every stored template with another Id and from
                        // every other pending template. The string comparison is case-sensitive.
                        if (AnalisysTemplate.Exists(o => (o.Name.Equals(editedAnalisysTemplate.Name) && (!o.Id.Equals(editedAnalisysTemplate.Id))))
                            || editedAnalisysTemplates.Values.Any(o => !ReferenceEquals(o, editedAnalisysTemplate) && editedAnalisysTemplate.Name.Equals(o.Name)))
                        {
                            // For example, two pending templates both named A fail here even when
                            // no stored template has that name, since each finds the other in the
                            // pending set.
                            MessageBox.Show(String.Format("Для нескольких шаблонов проведения анализа задано одинаковое наименование: {0}. Задайте другое наименование.", editedAnalisysTemplate.Name), "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                    fileName = Path.GetFileName(editedAnalisysTemplate.Resource.Name);                    
                }
                // The second pass writes each template: the resource file is stored only when the
                // resource is new or changed, then the template record itself is saved.
                foreach (AnalisysTemplate analisysTemplate in editedAnalisysTemplates.Values)
                {
                    if ((analisysTemplate.Resource.IsNew()) || (analisysTemplate.Resource.IsDirty()))
                    {
                        ResourceProvider.SaveFile(analisysTemplate, analisysTemplate.Resource.Name);
                    }
                    analisysTemplate.Save();
                }
                // Emptying the pending set disables Save and name generation until something is
                // edited again; if a write throws before this line, the set is kept, so the next
                // Save processes every pending entry again.
                editedAnalisysTemplates.Clear();
                OnPropertyChanged<vmAnalisysTemplateList>(o => o.AnalisysTemplates);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        protected bool OnSaveCanExecute(object obj)
        {
            return editedAnalisysTemplates.Count > 0;
        }

        #endregion

        #region Свойство `SetEditedCommand` - назначение шаблона проведения анализа, редактируемого пользователем.

        public RelayCommand<AnalisysTemplate> SetEditedCommand
        {
            get
            {
                return new RelayCommand<AnalisysTemplate>(OnSetEditedExecute, OnSetEditedCanExecute);
            }
        }

        protected void OnSetEditedExecute(AnalisysTemplate analisysTemplate)
        {
            try
            {
                SetEdited(analisysTemplate);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        protected bool OnSetEditedCanExecute(AnalisysTemplate analisysTemplate)
        {
            // A null template cannot be marked as edited.
            return (analisysTemplate != null);
        }

        /// <summary>
        /// Добавить шаблон проведения анализа для сохранения. Этот метод служит для ручного вызова при выборе шаблона пользователем.
        /// </summary>
        /// <param name="analisysTemplate">Шаблон проведения анализа.</param>
        private void SetEdited(AnalisysTemplate analisysTemplate)
        {
            try
            {
                // The pending set maps each template to itself, so it works as a set keyed by
                // AnalisysTemplate equality; the ContainsKey check makes marking repeatable
                // without adding the same template twice.
                if (!editedAnalisysTemplates.ContainsKey(analisysTemplate))
                    editedAnalisysTemplates.Add(analisysTemplate, analisysTemplate);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        /// <summary>
        /// Шаблоны проведения анализа, добавленные или изменённые пользователем и ожидающие сохранения.
        /// </summary>        
        private Dictionary<AnalisysTemplate, AnalisysTemplate> editedAnalisysTemplates
            = new Dictionary<AnalisysTemplate, AnalisysTemplate>();

        #endregion

        #endregion
    }
}
