/*
 * Edits one analysis template together with its resource file and saves them. The constructor
 * makes sure the template and its Resource both exist, so the commands can read Resource.Name
 * without null checks. GenerateNameCommand fills the name from the resource file name.
 * SaveAnalisysTemplateCommand is enabled only when the resource name, device model name and name
 * are all set. It saves the file when needed, then the template, raises AnalisysTemplateSaved and
 * closes the workspace. Exceptions in the constructor and the commands are caught and passed to a
 * new UnknownException.
 */
using System;
using System.Windows;
using System.IO;
using Utilities;
using Utilities.MVVM;
using CommonLib;
using DataAccess.Entities;
using DataAccess.Providers;
using MethodicConstructor.View;
using System.ComponentModel;



namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Модель представления редактирования шаблона проведения анализа
    /// </summary>
    public class vmAnalisysTemplateEdit : MultiViewWorkspace<viewAnalisysTemplateEdit>
    {
        //Данные о шаблоне проводимого анализа
        private AnalisysTemplate analisysTemplate = null;

        /// <summary>
        /// Создание экземпляра класса
        /// </summary>
        public vmAnalisysTemplateEdit(AnalisysTemplate analisysTemplate)
            : base()
        {
            try
            {
                // A null argument starts a new template, and a template without a Resource is
                // given an empty one.
                this.analisysTemplate = analisysTemplate ?? new AnalisysTemplate();
                if (this.analisysTemplate.Resource == null)
                    this.analisysTemplate.Resource = new Resource();

                // Notifies bindings that AnalisysTemplate now holds its value.
                OnPropertyChanged<vmAnalisysTemplateEdit>(o => o.AnalisysTemplate);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }
        public event EventHandler<AnalisysTemplateSavedEventArgs> AnalisysTemplateSaved;
        /// <summary>
        /// This hides the base property. Reading always returns the fixed title, while setting
        /// writes the base value.
        /// </summary>
        public new string DisplayName { get { return "Шаблон проведения анализа"; } protected set { base.DisplayName = value; } }

        /// <summary>
        /// Данные о шаблоне проводимого анализа
        /// </summary>
        public AnalisysTemplate AnalisysTemplate { get { return analisysTemplate; } }

        #region Команды
        public ObjectRelayCommand GenerateNameCommand
        {
            // Each read builds a new command, which can run only when the resource has a non-empty
            // name.
            get { return new ObjectRelayCommand(OnGenerateNameExecute, OnGenerateNameCanExecute); }
        }

        /// <summary>
        /// Метод обработки создания наименования профиля
        /// </summary>
        /// <param name="obj"></param>
        protected void OnGenerateNameExecute(object obj)
        {
            try
            {
                // The name becomes the resource file name without its folder or extension; for
                // example, "C:\data\Panel.xml" gives "Panel".
                analisysTemplate.Name = Path.GetFileNameWithoutExtension(analisysTemplate.Resource.Name);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }
        /// <summary>
        /// Условие выполнения создания наименования профиля
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected bool OnGenerateNameCanExecute(object obj)
        {
            return (AnalisysTemplate != null && analisysTemplate.Resource != null && !string.IsNullOrEmpty(analisysTemplate.Resource.Name));
        }

        /// <summary>
        /// Команда сохранения данных
        /// </summary>
        public ObjectRelayCommand SaveAnalisysTemplateCommand
        {
            get { return new ObjectRelayCommand(OnSaveAnalisysTemplateExecute, OnSaveAnalisysTemplateCanExecute); }
        }
        /// <summary>
        /// Метод сохранения данных
        /// </summary>
        /// <param name="obj"></param>
        protected void OnSaveAnalisysTemplateExecute(object obj)
        {
            try
            {
                // For a new template, a stored template with an equal name (case-sensitive comparison)
                // stops the save, and the editor stays open.
                if (analisysTemplate.IsNew() && AnalisysTemplate.Exists(o => o.Name.Equals(analisysTemplate.Name)))
                {
                    MessageBox.Show("Шаблон проведения анализа с заданным наименованием уже зарегистрирован. Задайте другое наименование.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                // The file is saved first, so an exception while saving it reaches the catch
                // before the template is saved, the event is raised or the editor closes.
                if (analisysTemplate.Resource.IsNew() || analisysTemplate.Resource.IsDirty())
                {
                    ResourceProvider.SaveFile(analisysTemplate, analisysTemplate.Resource.Name);
                }
                analisysTemplate.Save();
                // Subscribers receive the saved template before the workspace closes.
                if (AnalisysTemplateSaved != null)
                    AnalisysTemplateSaved(this, new AnalisysTemplateSavedEventArgs(analisysTemplate));
                this.CloseCommand.Execute(null);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        /// <summary>
        /// Условие выполнения сохранения данных
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected bool OnSaveAnalisysTemplateCanExecute(object obj)
        {
            // All four values must be present; an empty resource name, device model name or
            // template name keeps the save disabled.
            return (AnalisysTemplate != null && analisysTemplate.Resource != null && !string.IsNullOrEmpty(analisysTemplate.Resource.Name) 
                && !string.IsNullOrEmpty(analisysTemplate.DeviceModelName)
                && !string.IsNullOrEmpty(analisysTemplate.Name) 
                );
        }

        #endregion
    }

    /// <summary>
    /// Carries the saved template to AnalisysTemplateSaved handlers; the setter lets a handler
    /// replace it.
    /// </summary>
    public class AnalisysTemplateSavedEventArgs:EventArgs
    {
        private AnalisysTemplate savedAnalisysTemplate;

        public AnalisysTemplateSavedEventArgs(AnalisysTemplate analisysTemplate)
        {
            this.savedAnalisysTemplate = analisysTemplate;
        }

        public AnalisysTemplate SavedAnalisysTemplate
        {
            get { return savedAnalisysTemplate; }
            set { savedAnalisysTemplate = value; }
        }
    }
}
