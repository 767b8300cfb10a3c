/*
 * Writes a methodic to an .mca file, which is a zip archive. The archive holds the methodic's
 * description as XML first, then the files of its analysis template, its first result calculation
 * function and its own resource, a nested archive for its filter function, and a list of every
 * biomaterial in the database. The dialog overload asks for a path, shows a progress bar around
 * the path overload and returns its result. The path overload catches failures, deletes the
 * partial file and returns false. All entries go through one ZipOutputStream in sequence, so each
 * step must finish writing its entry before the next PutNextEntry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonLib;
using System.IO;
using DataAccess.Entities;
using DataAccess.Providers;
using ControlLibrary.Popups;
using ICSharpCode.SharpZipLib.Zip;
using DataAccess.MethodicExportImport;
using MethodicDescriptionLib;
using MethodicDescriptionLib.Enums;
using System.Xml.Serialization;
using DataAccess.Enums;

namespace MethodicCreationLib.MethodicExchange
{
    public class MethodicExport
    {
        public static bool ExportMethodic(Methodic methodic)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog()
            {
                DefaultExt = ".mca",
                Filter = "Файлы методик|*.mca",
                AddExtension = true
            };

            // Show save file dialog box
            Nullable<bool> result = dlg.ShowDialog();
            // Only an explicit OK gives true; on cancel the method returns false without creating
            // any file.
            if (result == true)
            {
                try
                {
                    ProgressBarDialog.Show();
                    bool success = ExportMethodic(methodic, dlg.FileName);
                    ProgressBarDialog.Hide();
                    return success;
                }
                catch (Exception e)
                {
                    // The progress bar is hidden before the failure is passed to UnknownException,
                    // so it does not stay open.
                    ProgressBarDialog.Hide();
                    new UnknownException(e);
                }
            }

            return false;
        }

        public static bool ExportMethodic(Methodic m, string filePath)
        {
            try
            {
                // The description is built before the file is opened, so a failure here reaches
                // the catch with no file created, and File.Delete does nothing for a missing file.
                MethodicDescription md = MethodicExportImport.LoadMethodic(m);

                // FileMode.Create overwrites an existing file of the same name.
                using (FileStream archiveStream = new FileStream(filePath, FileMode.Create))
                {
                    using (ZipOutputStream archive = new ZipOutputStream(archiveStream))
                    {
                        ZipEntry archiveEntry;

                        // The description must be the first entry, because MethodicImport reads
                        // entry 0 as the description. Its name follows the chosen file: Flu.mca
                        // gives Flu.xml.
                        archiveEntry = new ZipEntry(Path.GetFileNameWithoutExtension(filePath) + ".xml");
                        archive.PutNextEntry(archiveEntry);
                        XmlSerializer xmlFormat = new XmlSerializer(typeof(MethodicDescription));
                        // Serializes straight into the open entry; the next PutNextEntry closes
                        // that entry.
                        xmlFormat.Serialize(archive, md);

                        if (m.MethodicCmptGroup.AnalisysTemplate != null && m.MethodicCmptGroup.AnalisysTemplate.IdResource.HasValue)
                        {
                            // Only the file name part of the resource name is kept, which is the
                            // name ExtractEntry looks up on import.
                            archiveEntry = new ZipEntry(Path.GetFileName(m.MethodicCmptGroup.AnalisysTemplate.Resource.Name));
                            archive.PutNextEntry(archiveEntry);
                            // GetFile is given the archive stream, so the resource content lands
                            // in the entry just opened.
                            ResourceProvider.GetFile(archive, m.MethodicCmptGroup.AnalisysTemplate.IdResource.Value);
                        }

                        // Only the first result calculation function is exported; any others are
                        // left out.
                        ResultCalculationFunction rcf = m.ResultCalculationFunctions.FirstOrDefault();
                        if (rcf != null && rcf.IdResource.HasValue)
                        {
                            archiveEntry = new ZipEntry(rcf.Resource.Name);
                            archive.PutNextEntry(archiveEntry);
                            ResourceProvider.GetFile(archive, rcf.IdResource.Value);
                        }

                        if (m.IdResource.HasValue)
                        {
                            archiveEntry = new ZipEntry(m.Resource.Name);
                            archive.PutNextEntry(archiveEntry);
                            ResourceProvider.GetFile(archive, m.IdResource.Value);
                        }

                        if (m.IdFilterFunction != null && m.FilterFunction.IdResource != null)
                        {
                            // The filter function goes in as a nested archive whose temporary file
                            // is built in the folder of the target file.
                            ExportFilterFunctions(archive, Path.GetDirectoryName(filePath), new List<FilterFunction>() { m.FilterFunction });
                        }

                        ExportBiomaterials(archive);

                        // Finish writes the zip central directory; without it the file cannot be
                        // opened as an archive.
                        archive.Finish();
                    }
                }
            }
            catch (Exception)
            {
                // Removes the incomplete archive so a failed export does not leave a broken .mca
                // at the chosen path.
                File.Delete(filePath);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes every biomaterial in the database, not only the ones the methodic uses. Import
        /// maps each exported biomaterial id to a designation through this list.
        /// </summary>
        private static void ExportBiomaterials(ZipOutputStream archive)
        {
            ZipEntry archiveEntry;
            archiveEntry = new ZipEntry("Biomaterials.xml");
            archive.PutNextEntry(archiveEntry);

            List<BiomaterialDescription> biocmptDescriptions = new List<BiomaterialDescription>();
            foreach (Biomaterial biomaterial in Biomaterial.All())
            {
                BiomaterialDescription desc = new BiomaterialDescription()
                {
                    Id = biomaterial.Id,
                    Name1 = biomaterial.Name1,
                    Name2 = biomaterial.Name2,
                    Designation = biomaterial.Designation,
                    SystemType = (E_BiomaterialSystemType)biomaterial.SystemType
                };
                biocmptDescriptions.Add(desc);
            }

            XmlSerializer xmlFormat = new XmlSerializer(typeof(List<BiomaterialDescription>));
            xmlFormat.Serialize(archive, biocmptDescriptions);
        }

        /// <summary>
        /// Builds a nested zip in a fixed temporary file tmp.tmp under tempFolderPath. For each
        /// filter function it holds an &lt;Id&gt;.xml description and an &lt;Id&gt; entry with the
        /// function's file. The whole zip is then copied into the outer archive as
        /// FilterFunctions.mca, and the temporary file is deleted. An existing tmp.tmp in that
        /// folder is overwritten.
        /// </summary>
        public static void ExportFilterFunctions(ZipOutputStream archive, string tempFolderPath, IEnumerable<FilterFunction> filterFunctions)
        {
            string filterFunctionsArchivePath = Path.Combine(tempFolderPath, "tmp.tmp");
            using (FileStream ffFileStream = new FileStream(filterFunctionsArchivePath, FileMode.Create))
            {
                using (ZipOutputStream ffArchive = new ZipOutputStream(ffFileStream))
                {
                    foreach (FilterFunction ff in filterFunctions)
                    {
                        ExportFilterFunction(ffArchive, ff);
                    }
                }
            }

            // The nested archive is reopened only after the using blocks above have closed it,
            // since closing the ZipOutputStream writes its central directory.
            using (FileStream ffFileStream = new FileStream(filterFunctionsArchivePath, FileMode.Open))
            {
                ZipEntry archiveEntry;
                archiveEntry = new ZipEntry("FilterFunctions.mca");
                archive.PutNextEntry(archiveEntry);
                byte[] buffer = new byte[2048];
                int bytesRead;
                // Copies in 2048-byte chunks until Read returns 0; the final pass writes zero
                // bytes.
                do
                {
                    bytesRead = ffFileStream.Read(buffer, 0, buffer.Length);
                    archive.Write(buffer, 0, bytesRead);

                } while (bytesRead > 0);
            }

            File.Delete(filterFunctionsArchivePath);
        }

        private static void ExportFilterFunction(ZipOutputStream filterFunctionsArchive, FilterFunction filterFunction)
        {
            // A function without a stored file is skipped entirely, with neither a description nor
            // a file entry, so import finds no <Id>.xml for it.
            if (filterFunction.IdResource == null) return;

            ZipEntry archiveEntry;
            // Entry names come from the exported id: id 15 gives 15.xml and a file entry 15.
            // Import looks both up through the methodic's IdFilterFunction.
            archiveEntry = new ZipEntry(filterFunction.Id + ".xml");
            filterFunctionsArchive.PutNextEntry(archiveEntry);
            
            FilterFunctionDescription ffDescription = new FilterFunctionDescription()
            {
                Id = filterFunction.Id,
                ClassPath = filterFunction.ClassPath,
                DeviceModelName = filterFunction.DeviceModelName,
                ExePath = filterFunction.ExePath,
                FilePath = filterFunction.Resource.Name,
                Name = filterFunction.Name,
                Description = filterFunction.Description
            };

            foreach (FilterFunctionParameter filterFunctionParameter in filterFunction.FilterFunctionParameters)
            {
                ffDescription.Parameters.Add(new FilterFunctionParameterDescription()
                {
                    Id = filterFunctionParameter.Id,
                    Name = filterFunctionParameter.Name,
                    Designation = filterFunctionParameter.Designation
                });
            }

            XmlSerializer xmlFormat = new XmlSerializer(typeof(FilterFunctionDescription));
            xmlFormat.Serialize(filterFunctionsArchive, ffDescription);


            archiveEntry = new ZipEntry(filterFunction.Id.ToString());
            filterFunctionsArchive.PutNextEntry(archiveEntry);
            ResourceProvider.GetFile(filterFunctionsArchive, filterFunction.IdResource.Value);
        }
    }
}
