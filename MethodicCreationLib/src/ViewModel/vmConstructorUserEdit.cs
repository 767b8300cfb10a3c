/*
 * Extends user editing with the methodic groups a user belongs to. Initialize loads the user's
 * current group links into SelectedGroups, and MethodicGroups offers all groups through a
 * virtualizing collection. After the inherited save, the user's links are rewritten from the
 * selection.
 */
using System.Collections.ObjectModel;
using MethodicCreationLib.View;
using DataAccess.Entities;
using DataAccess.Providers;
using Utilities.DataVirtualization;

namespace MethodicCreationLib.ViewModel
{
    public class vmConstructorUserEdit : vmUserRecordEdit<viewConstructorUserEdit>
    {
        #region Fields
        private VirtualizingCollection<MethodicGroup> methodicGroups = new VirtualizingCollection<MethodicGroup>(new ItemsProvider<MethodicGroup>());
        private ObservableCollection<MethodicGroup> selectedGroups = new ObservableCollection<MethodicGroup>();
        #endregion

        #region Methods

        public override void Initialize(User record, string recordName)
        {
            // The groups are filled first: base.Initialize hands the view its DataContext, and the
            // view copies the selection at that moment.
            selectedGroups.Clear();
            if (record != null)
            {
                foreach (UserMethodicGroup umg in record.UserMethodicGroups)
                {
                    selectedGroups.Add(umg.MethodicGroup);
                }
            }

            base.Initialize(record, recordName);
        }

        protected override void OnSaveExecute(object obj)
        {
            // The inherited save runs first, and the group links are written afterwards for
            // record.Id.
            base.OnSaveExecute(obj);

            // Replaces all of the user's group links: every existing link row is deleted, then one
            // row per selected group is written. An empty selection leaves the user with no
            // groups, and a group selected twice gets two rows.
            UserMethodicGroup.Delete(o => o.IdUser == record.Id);
            foreach (MethodicGroup mg in selectedGroups)
            {
                UserMethodicGroup umg = new UserMethodicGroup()
                {
                    IdUser = record.Id,
                    IdMethodicGroup = mg.Id
                };

                umg.Save();
            }
        }

        #endregion


        #region Properties

        public VirtualizingCollection<MethodicGroup> MethodicGroups 
        {
            get { return this.methodicGroups; }
            set { this.methodicGroups = value; }
        }

        public ObservableCollection<MethodicGroup> SelectedGroups 
        {
            get { return selectedGroups; }
            set { selectedGroups = value; }
        }

        #endregion
    }
}
