using System.Windows;
using DataAccess.Entities;
using ICSharpCode.SharpZipLib.Zip;
using ControlLibrary.Popups;
using DataAccess.MethodicExportImport;
using MethodicDescriptionLib;
using System.Xml.Serialization;
using CommonLib;
using DataAccess.Enums;

namespace MethodicCreationLib.MethodicExchange
{
    public class MethodicImport
    {
        public static void ImportMethodic()
        {
        }
    }
}
