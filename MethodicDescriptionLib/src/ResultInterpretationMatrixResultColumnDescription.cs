/*
 * Describes a result column of an interpretation matrix, linking a reagent and a test and carrying
 * an auto-fill id. Reagent and Test each pair a serialized nullable id with an XML-ignored object.
 * The object setters copy the Id and notify for both properties after either branch, while the id
 * setters change only the id.
 */
using System.Xml.Serialization;

namespace MethodicDescriptionLib
{
    public class ResultInterpretationMatrixResultColumnDescription : DescriptionBase
    {
        #region Id
        private long id;
        /// <summary>
        /// The Id setter sends no notification.
        /// </summary>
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
        #endregion

        #region Reagent

        /// <summary>
        /// Serialized form of the reagent link. Setting it directly leaves Reagent as it is.
        /// </summary>
        private long? idReagent;
        public long? IdReagent
        {
            get
            {
                return idReagent;
            }
            set
            {
                idReagent = value;
                NotifyPropertyChanged("IdReagent");
            }
        }

        private ReagentDescription reagent = null;
        /// <summary>
        /// Excluded from XML, so after loading this is null until assigned, even when IdReagent has
        /// a value.
        /// </summary>
        [XmlIgnore]
        public ReagentDescription Reagent
        {
            get
            {
                return reagent;
            }
            set
            {
                // Reassigning the same reagent sends no notification.
                if (reagent != value)
                {
                    reagent = value;
                    if (reagent != null)
                    {
                        // Copies the reagent's Id at assignment; a later change to that reagent's
                        // Id is not followed.
                        idReagent = reagent.Id;
                    }
                    else
                    {
                        idReagent = null;
                    }

                    // As in the threshold and clause classes, notifications fire on both setting
                    // and clearing.
                    NotifyPropertyChanged("IdReagent");
                    NotifyPropertyChanged("Reagent");
                }
            }
        }

        #endregion

        #region Test

        /// <summary>
        /// Same pairing for the test link: setting the id alone does not change Test.
        /// </summary>
        private long? idTest;
        public long? IdTest
        {
            get
            {
                return idTest;
            }
            set
            {
                idTest = value;
                NotifyPropertyChanged("IdTest");
            }
        }

        private TestDescription test;
        [XmlIgnore]
        public TestDescription Test
        {
            get
            {
                return test;
            }
            set
            {
                if (test != value)
                {
                    test = value;
                    if (test != null)
                    {
                        idTest = test.Id;
                    }
                    else
                    {
                        idTest= null;
                    }

                    // Sent after both branches, so clearing Test with null also updates bindings
                    // to IdTest.
                    NotifyPropertyChanged("IdTest");
                    NotifyPropertyChanged("Test");
                }
            }
        }

        #endregion

        /// <summary>
        /// Only an id, with no object counterpart, so nothing else in the class sets it.
        /// </summary>
        private long? idMatrixAutoFill;
        public long? IdMatrixAutoFill
        {
            get
            {
                return idMatrixAutoFill;
            }
            set
            {
                idMatrixAutoFill = value;
                NotifyPropertyChanged("IdMatrixAutoFill");
            }
        }
    }
}
