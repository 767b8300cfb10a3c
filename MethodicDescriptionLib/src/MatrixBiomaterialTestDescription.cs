/*
 * Links a test to a biomaterial. XmlSerializer skips the Test and Biomaterial objects, so only the
 * ids carry the link. Each id getter returns the linked object's current Id if one is set, and
 * replacing an object also notifies its id.
 */
namespace MethodicDescriptionLib {
    using System.Xml.Serialization;

    public class MatrixBiomaterialTestDescription : DescriptionBase {
        public long Id { get; set; }

        private TestDescription test;
        private long idTest;
        [XmlIgnore]
        public TestDescription Test {
            get { return test; }
            set {
                test = value;
                NotifyPropertyChanged("Test");
                NotifyPropertyChanged("IdTest");
            }
        }
        /// <summary>
        /// While Test is set, an assigned IdTest is kept in idTest but is not read until Test
        /// becomes null. IdBiomaterial works the same way and is null when neither is set.
        /// </summary>
        public long IdTest {
            get { if (test != null) return test.Id; else return idTest; }
            set {
                idTest = value;
                NotifyPropertyChanged("IdTest");
            }
        }

        private BiomaterialDescription biomaterial;
        long? idBiomaterial;
        [XmlIgnore]
        public BiomaterialDescription Biomaterial {
            get { return biomaterial; }
            set {
                biomaterial = value;
                NotifyPropertyChanged("Biomaterial");
                NotifyPropertyChanged("IdBiomaterial");
            }
        }
        public long? IdBiomaterial {
            get { if (biomaterial != null) return biomaterial.Id; else return idBiomaterial; }
            set {
                idBiomaterial = value;
                NotifyPropertyChanged("IdBiomaterial");
            }
        }
    }
}
