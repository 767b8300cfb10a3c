/*
 * Carries values for barcode publication. BarcodeValueDefinition is a mutable record of system
 * type, length and barcode text. BarcodeValue pairs an immutable value with a system type, either
 * given explicitly or inferred from the value's runtime type.
 */
using System;


namespace MethodicDescriptionLib.Publication
{
    public class BarcodeValueDefinition
    {
        private Enums.BarcodeValueSystemType systemType;
        public Enums.BarcodeValueSystemType SystemType
        {
            get
            {
                return systemType;
            }
            set
            {
                systemType = value;
            }
        }

        private int length;
        public int Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }

        private string barcode;
        public string Barcode
        {
            get
            {
                return barcode;
            }
            set
            {
                barcode = value;
            }
        }
    }

    public struct BarcodeValue
    {
        /// <summary>
        /// The readonly fields fix the pair at construction. default(BarcodeValue) has a null Value
        /// and a SystemType equal to the enum's zero value.
        /// </summary>
        public readonly object Value;
        public readonly Enums.BarcodeValueSystemType SystemType;

        /// <summary>
        /// A string gives SerieName and a DateTime gives ExpirationOn. Anything else, including
        /// null or an int such as 5, gives Ordinal.
        /// </summary>
        public BarcodeValue(object value)
        {
            Value = value;

            if (value is string)
            {
                SystemType = Enums.BarcodeValueSystemType.SerieName;
            }
            else if (value is DateTime)
            {
                SystemType = Enums.BarcodeValueSystemType.ExpirationOn;
            }
            else
            {
                SystemType = Enums.BarcodeValueSystemType.Ordinal;                
            }
        }

        /// <summary>
        /// Takes the given system type as is, with no check that it fits the value's type.
        /// </summary>
        public BarcodeValue(object value, Enums.BarcodeValueSystemType systemType)
        {
            Value = value;
            SystemType = systemType;
        }
    }
}
