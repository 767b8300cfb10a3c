// Stand-in for the WPF Toolkit (assembly WPFToolkit): the XAML namespace its markup names.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/wpf/2008/toolkit", "Microsoft.Windows.Controls")]
