/*
 * Converts one reading between space-separated decimal numbers in an element's text and a list of
 * doubles, always using '.' as the decimal separator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace RotorGene6000.XmlParsing
{
  public class Reading
  {
    public Reading()
    {
      Values = new List<double>();
    }

    [XmlIgnore]
    public List<double> Values { get; private set; }

    public void ReadXml(XContainer reading)
    {
      if (reading == null)
        return;
      Values.Clear();
      // The container must be an XElement, or this cast throws InvalidCastException.
      string readingAsText = ((XElement)reading).Value; // Get the text from reading
      string[] splittedText = readingAsText.Split(new[] { ' ' }); // Split the text around blanks
      NumberFormatInfo provider = new NumberFormatInfo();
      provider.NumberDecimalSeparator = ".";
      double currentDouble;
      foreach (string splitted in splittedText)
        if (double.TryParse(splitted, NumberStyles.AllowDecimalPoint, provider, out currentDouble))
          Values.Add(currentDouble);
    }

    public void WriteXml(XContainer reading)
    {
      if (reading == null)
        return;
      StringBuilder readingAsTextWriter = new StringBuilder();
      NumberFormatInfo provider = new NumberFormatInfo();
      provider.NumberDecimalSeparator = ".";
      double currentDouble;
      foreach (double value in Values)
      {
        currentDouble = (double)value;
        // Each value is followed by a space, so [1.5, 2] writes "1.5 2 "; on read, the trailing
        // empty token is skipped.
        readingAsTextWriter.AppendFormat("{0} ", currentDouble.ToString(provider));
      }

      reading.Add(readingAsTextWriter.ToString());
    }
  }
}
