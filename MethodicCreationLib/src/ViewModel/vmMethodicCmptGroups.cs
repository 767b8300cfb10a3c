/*
 * Lists methodic compatibility groups using the shared record-list behaviour and supplies the
 * list's title and record name. MoveMethodicsToGroup points each given methodic at a group and
 * saves it. CheckBeforeRemove blocks deleting any group that a methodic still belongs to.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonLib;
using DataAccess.Entities;
using MethodicCreationLib.BaseViewModels;
using MethodicCreationLib.View;
using ResourceLibrary.Resources;
using Utilities.MVVM;

#endregion

namespace MethodicCreationLib.ViewModel
{
    public class vmMethodicCmptGroups : vmRecordList<MethodicCmptGroup, viewMethodicCmptGroups, vmMethodicCmptGroupEdit,
                                            viewMethodicCmptGroupEdit>
    {
        #region Properties

        public override String DisplayName
        {
            get { return "Группы совместимости методик"; }
        }

        public override String RecordName
        {
            get { return "Группа совместимости методик"; }
        }

        #endregion //Properties

        #region Methods

        public void MoveMethodicsToGroup(List<Methodic> methodics, MethodicCmptGroup methodicCmptGroup)
        {
            try
            {
                // If either argument is null the call does nothing.
                if (methodicCmptGroup == null || methodics == null)
                    return;

                foreach (Methodic m in methodics)
                {
                    m.IdMethodicCmptGroup = methodicCmptGroup.Id;
                    // Each methodic is saved separately, so an exception partway leaves the
                    // earlier ones already moved.
                    m.Save();
                }
                // Tells bindings on the target group that its Methodics have changed after the
                // moves.
                methodicCmptGroup.OnPropertyChanged("Methodics");
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        protected override bool CheckBeforeRemove(List<MethodicCmptGroup> recordsToRemove)
        {
            foreach (MethodicCmptGroup methodicCmptGroup in recordsToRemove)
            {
                // Looks for a methodic still assigned to this group; finding one blocks deletion.
                Methodic methodic = Methodic.SingleOrDefault(o => o.IdMethodicCmptGroup == methodicCmptGroup.Id);
                if (methodic != null)
                {
                    MessageBox.Show(
                        String.Format(
                            "Группа совместимости методик \"{0}\" не может быть удалена потому, что в неё входит методика \"{1}\". Чтобы удалить данную группу совместимости, удалите сначала все методики, входящие в неё.",
                            methodicCmptGroup.Name1, methodic.Name1), ResDictionaryText.WarningWord);
                    // The first blocked group cancels the whole removal; with groups A (empty) and
                    // B (in use) selected, neither is deleted.
                    return false;
                }
            }

            return true;
        }

        #endregion //Methods
    }
}
