/*
 * Workspace that lists methodics and holds the commands its list view binds to. Rows come from a
 * VirtualizingCollection fed by MethodicForDevItemsProvider; removals, imports and editor saves
 * call Refresh on it, while status changes save each record in place without refreshing. Adding or
 * editing opens a vmMethodicEdit in App.MainViewModel's workspaces, so these commands need a
 * logged-in session. Status moves from Complete to AtPublication after a successful export, and
 * the make-complete command sets Complete on AtPublication methodics and on others that pass
 * CheckMethodicForComplete.
 */
using System;
using CommonLib;
using DataAccess.Entities;
using DataAccess.Enums;
using DataAccess.Managers;
using DataAccess.Providers;
using MethodicCreationLib.MethodicExchange;
using MethodicConstructor.View;
using System.Windows;
using Utilities.DataVirtualization;
using MethodicDescriptionLib;
using ControlLibrary.Popups;
using MethodicCreationLib;
using System.Collections.Generic;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    public class vmMethodicList : MultiViewWorkspace<viewMethodicList>
    {
        /// <summary>
        /// The rows reflect stored data only after the explicit Refresh calls made after removals,
        /// imports and editor saves.
        /// </summary>
        VirtualizingCollection<Methodic> methodics = new VirtualizingCollection<Methodic>(new MethodicForDevItemsProvider());

        public vmMethodicList()
        {
        }

        public string DisplayName { get { return "Список методик"; } }

        public VirtualizingCollection<Methodic> Methodics { get { return methodics; } }

        #region Add Methodic

        /// <summary>
        /// Комманда добавления методики.
        /// </summary>
        public ObjectRelayCommand AddMethodicCommand
        {
            // Every read of the property builds a new command object, and no CanExecute delegate
            // is passed.
            get { return new ObjectRelayCommand(OnAddMethodicExecute); }
        }

        /// <summary>
        /// Выполнение комманды добавления методики.
        /// </summary>
        protected void OnAddMethodicExecute(object obj)
        {
            try
            {
                // A null argument makes EditMethodic create a new Methodic.
                EditMethodic(null);
            }
            catch (Exception e)
            {
                // The exception is passed to a new UnknownException and is not rethrown, so the
                // command itself completes normally; the other catch blocks here follow the same
                // pattern.
                new UnknownException(e);
            }
        }

        #endregion

        #region EditMethodic

        /// <summary>
        /// Комманда редактирования методики.
        /// </summary>
        public ObjectRelayCommand EditMethodicCommand
        {
            get { return new ObjectRelayCommand(OnEditMethodicExecute, OnEditMethodicCanExecute); }
        }

        /// <summary>
        /// Выполнение комманды редактирования методики.
        /// </summary>
        protected void OnEditMethodicExecute(object methodic)
        {
            try
            {
                // A direct cast, so a non-Methodic parameter throws InvalidCastException into the
                // catch below; OnEditMethodicCanExecute normally prevents that.
                EditMethodic((Methodic)methodic);
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        /// <summary>
        /// Проверка возможности выполнения комманды редактирования методики.
        /// </summary>
        protected bool OnEditMethodicCanExecute(object methodic)
        {
            // Editing is enabled only when the parameter is a Methodic instance; null or any other
            // type disables it.
            return methodic != null && methodic is Methodic;
        }

        #endregion

        #region RemoveMethodic

        /// <summary>
        /// Комманда удаления методики.
        /// </summary>
        public RelayCommand<System.Collections.IEnumerable> RemoveMethodicCommand
        {
            get { return new RelayCommand<System.Collections.IEnumerable>(OnRemoveMethodicExecute, OnRemoveMethodicCanExecute); }
        }

        /// <summary>
        /// Выполнение комманды удаления методики.
        /// </summary>
        protected void OnRemoveMethodicExecute(System.Collections.IEnumerable methodicsToRemove)
        {
            try
            {
                // One confirmation covers the whole selection. Items that are not Methodic are
                // skipped, and Refresh runs once after all removals. An exception from Remove ends
                // the loop, keeping earlier removals, and skips Refresh.
                if (MessageBox.Show("Вы уверены, что хотите удалить выбранные методики?", "Внимание", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    foreach (var item in methodicsToRemove)
                    {
                        Methodic methodic = item as Methodic;
                        if (methodic != null) MethodicManager.Remove(methodic);
                    }
                    methodics.Refresh();
                }
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        /// <summary>
        /// Проверка возможности выполнения комманды удаления методики.
        /// </summary>
        protected bool OnRemoveMethodicCanExecute(System.Collections.IEnumerable methodicsToRemove)
        {
            // Any non-null sequence enables removal, even an empty one; the confirmation is then
            // still shown and nothing is removed.
            return methodicsToRemove != null;
        }

        #endregion

        #region Make Methodic Status Complete

        /// <summary>
        /// Комманда присвоения методикам статуса "Готова".
        /// </summary>
        public RelayCommand<System.Collections.IEnumerable> MakeMethodicStatusCompleteCommand
        {
            get { return new RelayCommand<System.Collections.IEnumerable>(OnMakeMethodicStatusCompleteExecute, OnMakeMethodicStatusCompleteCanExecute); }
        }

        /// <summary>
        /// Выполнение комманды присвоения методикам статуса "Готова".
        /// </summary>
        protected void OnMakeMethodicStatusCompleteExecute(System.Collections.IEnumerable methodics)
        {
            // The try sits inside the loop, so a failure on one methodic is reported and the
            // remaining ones are still processed.
            foreach (var item in methodics)
            {
                try
                {
                    Methodic methodic = item as Methodic;
                    if (methodic != null)
                    {
                        string errorMessage;
                        // AtPublication methodics skip the check; any other status must pass
                        // CheckMethodicForComplete, or its message is shown. For example, a
                        // selection of one AtPublication and one Complete methodic saves both as
                        // Complete when the check succeeds for the second.
                        if (methodic.Status == (int)E_MethodicStatus.AtPublication || CheckMethodicForComplete(methodic, out errorMessage))
                        {
                            methodic.Status = (int)E_MethodicStatus.Complete;
                            methodic.Save();
                        }
                        else
                        {
                            MessageBox.Show(String.Format("Методике {0} не может бфть присвоен статус \"Готова\": {1}", methodic.Name1, errorMessage));
                        }
                    }
                }
                catch (Exception e)
                {
                    new UnknownException(e);
                }
            }
        }

        /// <summary>
        /// Проверка возможности выполнения комманды присвоения методикам статуса "Готова".
        /// </summary>
        protected bool OnMakeMethodicStatusCompleteCanExecute(System.Collections.IEnumerable methodics)
        {
            // Enabled when at least one selected item is an AtPublication methodic; a null or
            // empty selection, or one without such an item, disables it. Execute still visits
            // every item in the selection.
            if (methodics != null)
            {
                foreach (var item in methodics)
                {
                    Methodic methodic = item as Methodic;
                    if (methodic != null)
                    {
                        E_MethodicStatus methodicStatus = (E_MethodicStatus)methodic.Status;
                        if (methodicStatus == E_MethodicStatus.AtPublication) return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Send To Publication

        /// <summary>
        /// Комманда отправки методики на экспорт.
        /// </summary>
        public RelayCommand<System.Collections.IEnumerable> SendToPublicationCommand
        {
            get { return new RelayCommand<System.Collections.IEnumerable>(OnSendToPublicationExecute, OnSendToPublicationCanExecute); }
        }

        /// <summary>
        /// Выполнение комманды отправки методики на экспорт.
        /// </summary>
        protected void OnSendToPublicationExecute(System.Collections.IEnumerable methodics)
        {
            // Only Complete methodics are exported. The status becomes AtPublication and is saved
            // only when ExportMethodic returns true, so an export that returns false leaves the
            // status unchanged.
            foreach (var item in methodics)
            {
                try
                {
                    Methodic methodic = item as Methodic;
                    if (methodic != null)
                    {
                        if (methodic.Status == (int)E_MethodicStatus.Complete)
                        {
                            if (MethodicExport.ExportMethodic(methodic))
                            {
                                methodic.Status = (int)E_MethodicStatus.AtPublication;
                                methodic.Save();
                                MessageBox.Show(String.Format("Методика \"{0}\" успешно экспортирована. Методике присвоен статус \"На публикации\".", methodic.Name1));
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    new UnknownException(e);
                }
            }
        }

        /// <summary>
        /// Проверка возможности выполнения отправки методики на экспорт.
        /// </summary>
        protected bool OnSendToPublicationCanExecute(System.Collections.IEnumerable methodics)
        {
            // Compares the raw status with 1 instead of an E_MethodicStatus member; the command is
            // enabled if any selected methodic has that value.
            if (methodics != null)
            {
                foreach (var item in methodics)
                {
                    Methodic methodic = item as Methodic;
                    if (methodic != null)
                    {
                        if (methodic.Status == 1) return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Export Record

        /// <summary>
        /// Комманда экспортирования записи.
        /// </summary>
        public ObjectRelayCommand ExportMethodicCommand
        {
            get { return new ObjectRelayCommand(OnExportMethodicExecute, OnExportMethodicCanExecute); }
        }

        /// <summary>
        /// Выполнение комманды экспортирования записи.
        /// </summary>
        protected void OnExportMethodicExecute(object methodic)
        {
            try
            {
                // The as-cast means a non-Methodic parameter is ignored without a message, and a
                // success message appears only when ExportMethodic returns true. Unlike sending to
                // publication, the status is not changed here.
                Methodic methodicRecord = methodic as Methodic;
                if (methodicRecord != null)
                {
                    if (MethodicExport.ExportMethodic(methodicRecord)) MessageBox.Show(String.Format("Методика \"{0}\" успешно экспортирована.", methodicRecord.Name1));
                }
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        /// <summary>
        /// Проверка возможности выполнения комманды экспортирования записи.
        /// </summary>
        protected bool OnExportMethodicCanExecute(object methodic)
        {
            // Enabled exactly when the parameter is a Methodic.
            Methodic methodicRecord = methodic as Methodic;
            if (methodicRecord != (Methodic)null)
            {
                return true;
            }
            else return false;
        }

        #endregion

        #region Import Record

        /// <summary>
        /// Комманда импортирования записи.
        /// </summary>
        public ObjectRelayCommand ImportMethodicCommand
        {
            get { return new ObjectRelayCommand(OnImportMethodicExecute); }
        }

        /// <summary>
        /// Выполнение комманды импортирования записи.
        /// </summary>
        protected void OnImportMethodicExecute(object obj)
        {
            // Import runs first and Refresh afterwards so imported methodics appear; unlike the
            // other command bodies this one has no try/catch.
            MethodicImport.ImportMethodic();
            methodics.Refresh();
        }

        #endregion

        /// <summary>
        /// Shows a progress dialog while the editor is built and hides it on both success and
        /// failure. An existing methodic is looked up again by Id through SingleOrNew instead of
        /// reusing the list's row object. The editor is added to App.MainViewModel's workspaces and
        /// made active, which needs a logged-in session.
        /// </summary>
        protected void EditMethodic(Methodic methodic)
        {
            try
            {
                ProgressBarDialog.Show();
                if (methodic == null) methodic = new Methodic();
                else
                {
                    long methodicId = methodic.Id;
                    methodic = Methodic.SingleOrNew(o => o.Id == methodicId);
                }
                vmMethodicEdit methodicEdit = new vmMethodicEdit(methodic);
                // Subscribed so that a save in the editor refreshes this list; the handler removes
                // itself.
                methodicEdit.MethodicSaved += methodicEdit_MethodicSaved;
                App.MainViewModel.Workspaces.Add(methodicEdit);
                App.MainViewModel.SetActiveWorkspace(methodicEdit);
                ProgressBarDialog.Hide();
            }
            catch (Exception e)
            {
                ProgressBarDialog.Hide();
                new UnknownException(e);
            }
        }

        /// <summary>
        /// Unsubscribes from the sender before refreshing, so each opened editor triggers at most
        /// one refresh, on its first save.
        /// </summary>
        private void methodicEdit_MethodicSaved(object sender, MethodicSavedEventArgs e)
        {
            try
            {
                (sender as vmMethodicEdit).MethodicSaved -= methodicEdit_MethodicSaved;
                methodics.Refresh();
            }
            catch (Exception e1)
            {
                new UnknownException(e1);
            }
        }

        /// <summary>
        /// Decides whether a methodic not in AtPublication may become Complete; when it returns
        /// false, errorMessage is inserted into the message that the make-complete command shows.
        /// </summary>
        protected bool CheckMethodicForComplete(Methodic methodic, out string errorMessage)
        {
            errorMessage = "";
            return true;
        }
    }
}
