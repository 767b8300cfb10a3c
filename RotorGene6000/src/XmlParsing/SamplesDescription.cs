/*
 * Maps sample settings between XML and a three-level object tree. SamplesDescription holds the
 * table settings and a list of PageDescription, and each page holds a SuitabilitiesDescription and
 * a list of Sample. Every class reads its child elements by name in ReadXml and appends them in
 * the same order in WriteXml. Each parent creates a fresh child object for each matching element
 * and hands that element to it. Lists are created in the constructors and appended to on read.
 */
using Utilities.XmlParsing;
using System.Collections.Generic;
using System.Xml.Linq;

namespace RotorGene6000.XmlParsing
{
  public class SamplesDescription
  {
    public SamplesDescription()
    {
      Pages = new List<PageDescription>();
    }

    public bool? TranslatedRows { get; set; }
    public int? Format { get; set; }
    public string ConcentrationUnit { get; set; }
    public int? IDFormat { get; set; }
    public bool? SyncPages { get; set; }
    public bool? ReadOnly { get; set; }
    public List<PageDescription> Pages { get; private set; }
    public string Groups { get; set; }
    public string CustomColumns { get; set; }
    public string HiddenColumns { get; set; }

    public void ReadXml(XContainer samples)
    {
      if (samples == null)
        return;
      TranslatedRows = samples.GetElementBoolValue("TranslatedRows", Utils.TrueValue, Utils.FalseValue);
      Format = samples.GetElementIntValue("Format");
      ConcentrationUnit = samples.GetElementStringValue("ConcentrationUnit");
      IDFormat = samples.GetElementIntValue("IDFormat");
      SyncPages = samples.GetElementBoolValue("SyncPages", Utils.TrueValue, Utils.FalseValue);
      ReadOnly = samples.GetElementBoolValue("ReadOnly", Utils.TrueValue, Utils.FalseValue);
      // Pages is not cleared before this loop, so reading into the same object twice appends the
      // pages again.
      IEnumerable<XElement> pages = samples.GetElementsByName("Page");
      PageDescription currentPage;
      foreach (XElement page in pages)
      {
        currentPage = new PageDescription();
        currentPage.ReadXml(page);
        Pages.Add(currentPage);
      }
      Groups = samples.GetElementStringValue("Groups");
      CustomColumns = samples.GetElementStringValue("CustomColumns");
      HiddenColumns = samples.GetElementStringValue("HiddenColumns");
    }

    public void WriteXml(XContainer samples)
    {
      if (samples == null)
        return;
      samples.Add(new XElement("TranslatedRows", Utils.ConvertBoolToRotorGene3000String(TranslatedRows)));
      samples.Add(new XElement("Format", Format));
      samples.Add(new XElement("ConcentrationUnit", ConcentrationUnit));
      samples.Add(new XElement("IDFormat", IDFormat));
      samples.Add(new XElement("SyncPages", Utils.ConvertBoolToRotorGene3000String(SyncPages)));
      samples.Add(new XElement("ReadOnly", Utils.ConvertBoolToRotorGene3000String(ReadOnly)));
      foreach (PageDescription page in Pages)
      {
        // The page element is added to samples before PageDescription.WriteXml fills it, which
        // keeps the pages between ReadOnly and Groups in the output.
        XElement pageInstance = new XElement("Page");
        samples.Add(pageInstance);
        page.WriteXml(pageInstance);
      }
      samples.Add(new XElement("Groups", Groups));
      samples.Add(new XElement("CustomColumns", CustomColumns));
      samples.Add(new XElement("HiddenColumns", HiddenColumns));
    }
  }

  public class PageDescription
  {
    public PageDescription()
    {
      Samples = new List<Sample>();
    }

    public string Name { get; set; }
    public SuitabilitiesDescription Suitabilities { get; set; }
    public List<Sample> Samples { get; private set; }

    public void ReadXml(XContainer page)
    {
      if (page == null)
        return;
      Name = page.GetElementStringValue("Name");
      // A new SuitabilitiesDescription is assigned even when the lookup yields null. Its ReadXml
      // then returns early and SuitableForAll stays null, but Suitabilities is non-null, so
      // WriteXml will still emit a Suitabilities element.
      Suitabilities = new SuitabilitiesDescription();
      Suitabilities.ReadXml(page.GetElementByName("Suitabilities"));
      // Samples is likewise not cleared, so each call adds to the existing list.
      IEnumerable<XElement> samples = page.GetElementsByName("Sample");
      Sample currentSample;
      foreach (XElement sample in samples)
      {
        currentSample = new Sample();
        currentSample.ReadXml(sample);
        Samples.Add(currentSample);
      }
    }

    public void WriteXml(XContainer page)
    {
      if (page == null)
        return;
      page.Add(new XElement("Name", Name));
      // Suitabilities is null when nothing has set it, such as before any ReadXml call, and the
      // element is then left out entirely.
      if (Suitabilities != null)
      {
        XElement suitabilitiesInstance = new XElement("Suitabilities");
        page.Add(suitabilitiesInstance);
        Suitabilities.WriteXml(suitabilitiesInstance);
      }
      foreach (Sample sample in Samples)
      {
        XElement sampleInstance = new XElement("Sample");
        page.Add(sampleInstance);
        sample.WriteXml(sampleInstance);
      }
    }
  }

  public class SuitabilitiesDescription
  {
    public bool? SuitableForAll { get; set; }

    public void ReadXml(XContainer suitabilities)
    {
      if (suitabilities == null)
        return;
      // Only SuitableForAll is read from the element, and any other child elements are not kept.
      SuitableForAll = suitabilities.GetElementBoolValue("SuitableForAll", Utils.TrueValue, Utils.FalseValue);
    }

    public void WriteXml(XContainer suitabilities)
    {
      if (suitabilities == null)
        return;
      suitabilities.Add(new XElement("SuitableForAll", Utils.ConvertBoolToRotorGene3000String(SuitableForAll)));
    }
  }

  public class Sample
  {
    public int? ID { get; set; }
    public string Name { get; set; }
    public E_SampleType Type { get; set; }
    public int? GivenConc { get; set; }
    public bool? Selected { get; set; }
    public int? Color { get; set; }
    /// <summary>
    /// Type and TubePosition are the only value-typed properties here without Nullable, so they
    /// always have a value to write.
    /// </summary>
    public int TubePosition { get; set; }
    public int? LinePattern { get; set; }

    public void ReadXml(XContainer sample)
    {
      if (sample == null)
        return;
      ID = sample.GetElementIntValue("ID");
      Name = sample.GetElementStringValue("Name");
      // If GetElementIntValue yields null, .Value throws InvalidOperationException, so Type and
      // TubePosition must be present for a sample to read. The cast to E_SampleType does not check
      // the number against the enum's members, so any integer is stored as it is.
      Type = (E_SampleType)sample.GetElementIntValue("Type").Value;
      GivenConc = sample.GetElementIntValue("GivenConc");
      Selected = sample.GetElementBoolValue("Selected", Utils.TrueValue, Utils.FalseValue);
      Color = sample.GetElementIntValue("Color");
      TubePosition = sample.GetElementIntValue("TubePosition").Value;
      LinePattern = sample.GetElementIntValue("LinePattern");
    }

    public void WriteXml(XContainer sample)
    {
      if (sample == null)
        return;
      sample.Add(new XElement("ID", ID));
      sample.Add(new XElement("Name", Name));
      // Written as its underlying integer, the same form that the cast in ReadXml expects.
      sample.Add(new XElement("Type", (int)Type));
      sample.Add(new XElement("GivenConc", GivenConc));
      sample.Add(new XElement("Selected", Utils.ConvertBoolToRotorGene3000String(Selected)));
      sample.Add(new XElement("Color", Color));
      sample.Add(new XElement("TubePosition", TubePosition));
      sample.Add(new XElement("LinePattern", LinePattern));
    }
  }
}
