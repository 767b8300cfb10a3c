/*
 * Bundles methodic descriptions for transfer. Active methodics are carried whole and inactive ones
 * only by id. The package round-trips through XmlSerializer via ExportTo and LoadFrom.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

using DeviceDriverLib;
using MethodicDescriptionLib.Enums;


namespace MethodicDescriptionLib
{
    public class MethodicPackage
    {
        DateTime publicationDate;
        public DateTime PublicationDate
        {
            get { return publicationDate; }
            set { publicationDate = value; }
        }


        /// <summary>
        /// Both lists start empty, so a new package serializes without null collections.
        /// </summary>
        private List<MethodicDescription> activeMethodics = new List<MethodicDescription>();
        public List<MethodicDescription> ActiveMethodics
        {
            get { return activeMethodics; }
            set { activeMethodics = value; }
        }

        private List<string> inactiveMethodicIds = new List<string>();
        public List<string> InactiveMethodicIds
        {
            get { return inactiveMethodicIds; }
            set { inactiveMethodicIds = value; }
        }


        public void ExportTo(string filePath)
        {
            // Stamped with local time just before serialization, so the file records when it was
            // written; this also changes the instance itself.
            PublicationDate = DateTime.Now;

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(MethodicPackage));
            // FileMode.Create truncates any existing file at the path.
            using (FileStream stream = new FileStream(filePath, FileMode.Create))
            {
                xmlSerializer.Serialize(stream, this);
            }
        }

        /// <summary>
        /// Reads a package written by ExportTo.
        /// </summary>
        static public MethodicPackage LoadFrom(string filePath)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(MethodicPackage));
            // FileMode.Open throws if the file does not exist. The using block closes the stream
            // once the deserialized object is returned.
            using (FileStream stream = new FileStream(filePath, FileMode.Open))
            {
                return (MethodicPackage)xmlSerializer.Deserialize(stream);
            }
        }

    }
}
