/*
 * Builds lines of VB.NET source text as strings or into a StringBuilder. Every MakeDimString
 * overload ends in the five-argument string overload, which emits one Public field line. For
 * example, ("    ", "Temp", "temperature", "Double") gives "    Public Temp As Double
 * 'temperature". The two Generate methods write If blocks that move a property value between an
 * object variable and a dictionary-like expression keyed by the property name.
 */
using System;
using System.Text;
using DeviceDriverLib;

namespace MethodicConstructor.CodeGeneration
{
    public class CodeGenerationUtils
    {
        /// <summary>
        /// Uses SingleValue as the default dimension, so the field is declared as a scalar.
        /// </summary>
        public static String MakeDimString(String prefix, String designation, String comment, E_ValueType valueType)
        {
            return MakeDimString(prefix, designation, comment, valueType, E_ValueDimension.SingleValue);
        }

        public static String MakeDimString(String prefix, String designation, String comment, E_ValueType valueType, E_ValueDimension valueDimension)
        {
            // Numeric maps to Double; every other value type becomes String.
            return MakeDimString(prefix, designation, comment, (valueType == E_ValueType.Numeric ? "Double" : "String"), valueDimension);
        }

        public static String MakeDimString(String prefix, String designation, String comment, String type)
        {
            return MakeDimString(prefix, designation, comment, type, E_ValueDimension.SingleValue);
        }

        /// <summary>
        /// Arrays are never instantiated, for example "As Foo()". Double and String scalars are
        /// declared bare. Any other scalar type gets an initializer, so "Foo" becomes "As Foo = New
        /// Foo".
        /// </summary>
        public static String MakeDimString(String prefix, String designation, String comment, String type, E_ValueDimension valueDimension)
        {
            String instancingString;

            if (valueDimension == E_ValueDimension.Array)
            {
                instancingString = String.Format("As {0}()", type);
            }
            else
            {
                // The comparison is exact and case-sensitive, so "double" takes the New branch. A
                // null type throws here.
                if (type.Equals("Double") || type.Equals("String"))
                {
                    instancingString = String.Format("As {0}", type);
                }
                else
                {
                    instancingString = String.Format("As {0} = New {1}", type, type);
                }
            }

            // The comment is appended after a VB apostrophe, so an empty comment still leaves a
            // trailing "'".
            return String.Format("{0}Public {1} {2} '{3}", prefix, designation, instancingString, comment);
        }

        public static String MakeDimString(String prefix, String comment, Prop prop)
        {
            // A PropType ending in "()" is an array, so "Double()" becomes element type Double
            // with Array. PropType needs at least two characters, or Substring throws.
            if (prop.PropType.Substring(prop.PropType.Length - 2, 2) == "()")
                return MakeDimString(prefix, prop.PropName, comment, prop.PropType.Substring(0, prop.PropType.Length - 2), E_ValueDimension.Array);
            else
                return MakeDimString(prefix, prop.PropName, comment, prop.PropType, E_ValueDimension.SingleValue);
        }

        #region Property assignment
        /// <summary>
        /// Writes the object's property into the dictionary. If the key exists the entry is
        /// overwritten, and otherwise it is added, so both cases end with the key present. The
        /// block ends with a blank line.
        /// </summary>
        public static void GenerateInvPropAssignment(StringBuilder sb, string prefix, string varName, string dataPath, Prop prop)
        {
            sb.AppendLine(String.Format("{0}If ({1}.ContainsKey(\"{2}\")) Then", prefix, dataPath, prop.PropName));
            sb.AppendLine(String.Format("{0}    {1}(\"{2}\") = {3}.{4}", prefix, dataPath, prop.PropName, varName, prop.PropName));
            sb.AppendLine(String.Format("{0}Else", prefix));
            sb.AppendLine(String.Format("{0}    {1}.Add(\"{2}\", {3}.{4})", prefix, dataPath, prop.PropName, varName, prop.PropName));
            sb.AppendLine(String.Format("{0}End If", prefix));
            sb.AppendLine();
        }

        /// <summary>
        /// Reads the dictionary entry back into the object's property. There is no Else branch, so
        /// when the key is missing the generated code leaves the property as it was.
        /// </summary>
        public static void GeneratePropAssignment(StringBuilder sb, string prefix, string varName, string dataPath, Prop prop)
        {
            sb.AppendLine(String.Format("{0}If ({1}.ContainsKey(\"{2}\")) Then", prefix, dataPath, prop.PropName));
            sb.AppendLine(String.Format("{0}    {1}.{2} = {3}(\"{4}\")", prefix, varName, prop.PropName, dataPath, prop.PropName));
            sb.AppendLine(String.Format("{0}End If", prefix));
            sb.AppendLine();
        }
        #endregion
    }
}
