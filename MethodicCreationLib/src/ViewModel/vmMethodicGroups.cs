/*
 * Manages the list of methodic groups on top of the shared record-list base. Methodics are moved
 * into a group by rewriting and saving each one's group id, and the group then reports a Methodics
 * change. Removal is blocked while any methodic still points at a group, and an allowed removal
 * first deletes the group's UserMethodicGroup links.
 */
using System;
using System.Collections.Generic;
using MethodicCreationLib.BaseViewModels;
using MethodicCreationLib.View;
using DataAccess.Entities;
using System.Windows;
using ResourceLibrary.Resources;
using CommonLib;

namespace MethodicCreationLib.ViewModel
{
    /// <summary>
    /// Модель представления для группы методик
    /// </summary>
    public class vmMethodicGroups : vmRecordList<MethodicGroup, viewMethodicGroups, vmMethodicGroupEdit, viewMethodicGroupEdit>
    {
        public override string DisplayName
        {
            get
            {
                return "Группы методик";
            }
        }

        public override string RecordName
        {
            get
            {
                return "Группа методик";
            }
        }

        /// <summary>
        /// Перемещаем методики к выбранной группе методик
        /// </summary>
        /// <param name="methodics">Список методик, которые необходимо переместить</param>
        /// <param name="methodicGroup">Группа методик, к которой необходимо привязать методики</param>
        public void MoveMethodicsToGroup(List<Methodic> methodics, MethodicGroup methodicGroup)
        {
            try
            {
                // Null arguments make this a silent no-op.
                if (methodicGroup == null || methodics == null) return;
                foreach (Methodic methodic in methodics)
                {
                    methodic.IdMethodicGroup = methodicGroup.Id;
                    // Each methodic is saved on its own, so if a save throws, the earlier ones
                    // stay moved and the notification is skipped.
                    methodic.Save();
                }
                methodicGroup.OnPropertyChanged("Methodics");
            }
            catch (Exception e)
            {
                // Errors go to UnknownException and are not rethrown.
                new UnknownException(e);
            }
        }

        /// <summary>
        /// Проверка для группы методик. Если у группы есть методики, то ее удалить нельзя
        /// </summary>
        /// <param name="recordsToRemove">Удаляемые записи</param>
        protected override bool CheckBeforeRemove(List<MethodicGroup> recordsToRemove)
        {
            foreach (var methodicGroup in recordsToRemove)
            {
                // One methodic in the group is enough to refuse; the message names the group and
                // that methodic, and false is returned for the whole batch.
                Methodic m = Methodic.SingleOrDefault(o => o.IdMethodicGroup == methodicGroup.Id);
                if (m != null)
                {
                    MessageBox.Show(string.Format(ResDictionaryText.ErrMethodicGroupCantBeRemoved, methodicGroup.Name1, m.Name1), ResDictionaryText.WarningWord);
                    return false;
                }
            }
            return true;
        }

        protected override void RemoveRecord(MethodicGroup recordToRemove)
        {
            // Link rows for this group are deleted before the base removal runs.
            UserMethodicGroup.Delete(o => o.IdMethodicGroup == recordToRemove.Id);
            base.RemoveRecord(recordToRemove);
        }
    }
}
