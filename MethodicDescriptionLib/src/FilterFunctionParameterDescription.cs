/*
 * Holds one filter function parameter as plain data. Each property has a backing field, and the
 * text setters pass their own property name to the inherited NotifyPropertyChanged.
 */
using System.Xml.Serialization;


namespace MethodicDescriptionLib
{
    /// <summary>
    /// Named parameter of a filter function; Id changes raise no notification, unlike Name and
    /// Designation.
    /// </summary>
    public class FilterFunctionParameterDescription : DescriptionBase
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

        private string name;
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // The value is stored before notifying, so a handler that reads Name sees the new
                // text. Assigning an equal value still notifies, since no comparison is made.
                name = value;
                NotifyPropertyChanged("Name");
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
    }
}
