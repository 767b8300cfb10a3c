/*
 * Describes a graph as two names, a designation and a collection of component descriptions, built
 * on DescriptionBase change notification. The text setters store the value and then raise
 * NotifyPropertyChanged with the property name, while Id is stored without any notice.
 * ResetToNonChanged clears the component collection's tracking first and the base object's second.
 */
using Utilities.SpecialCollections;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Graph definition whose components are a change-tracked collection.
    /// </summary>
    public class GraphDescription:DescriptionBase
    {
        private long id;
        public long Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        private string name1;
        public string Name1
        {
            get
            {
                return name1;
            }

            set
            {
                name1 = value;
                NotifyPropertyChanged("Name1");
            }
        }

        private string name2;
        public string Name2
        {
            get
            {
                return name2;
            }

            set
            {
                name2 = value;
                NotifyPropertyChanged("Name2");
            }
        }

        private string designation;
        public string Designation
        {
            get
            {
                return designation;
            }

            set
            {
                designation = value;
                NotifyPropertyChanged("Designation");
            }
        }

        /// <summary>
        /// Starts as an empty collection, so Components is non-null until a setter assigns null.
        /// After that, ResetToNonChanged would throw when it calls through this field.
        /// </summary>
        private ObservableChangesControlCollection<GraphComponentDescription> components =
            new ObservableChangesControlCollection<GraphComponentDescription>();
        public ObservableChangesControlCollection<GraphComponentDescription> Components
        {
            get
            {
                return components;
            }
            set 
            { 
                // Replacing the collection drops the old instance along with its tracking state.
                // Only the single Components notification fires, not one per item.
                components = value;
                NotifyPropertyChanged("Components");
            }
        }
        #region Reset to non changed

        /// <summary>
        /// Components are reset first so the whole graph ends up marked unchanged.
        /// </summary>
        public override void ResetToNonChanged()
        {
            components.ResetToNonChanges();
            base.ResetToNonChanged();
        }

        #endregion
    }
}
