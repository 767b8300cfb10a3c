/*
 * Publication workspace over a virtualized list of methodics loaded by
 * MethodicsForPublicationItemsProvider. Commands import a methodic from an XML description, delete
 * selected methodics, and move a single methodic between the Analysing, Repair, Archive and
 * Publicate statuses. Each status command checks the current status in its CanExecute. The package
 * command exports every methodic with status Publicate into a zip archive, marks it Publicated and
 * writes an XML list of archive entries beside the archive. Changes are saved on the entities, and
 * the list is refreshed or updated so the view follows them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using MethodicCreationLib.View;
using DataAccess.Entities;
using System.IO;
using DataAccess.Managers;
using Utilities.DataVirtualization;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Utilities.MVVM;
using MethodicDescriptionLib;
using DataAccess.Providers;
using MethodicCreationLib.MethodicExchange;

namespace MethodicCreationLib.ViewModel
{
    /// <summary>
    /// Each command getter builds a new command object on every read.
    /// </summary>
    public class vmMethodicPublication : MultiViewWorkspace<viewMethodicPublication>
    {
        /// <summary>
        /// Информация о методике в пакете публикации
        /// </summary>
        public class MethodicPublicateInfo
        {
            /// <summary>
            /// Название методики
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// Хэш
            /// </summary>
            public Object Hash { get; set; }
            /// <summary>
            /// Дата публикации
            /// </summary>
            public DateTime DatePublicate { get; set; }
        }


        //---------- Properties --------

        /// <summary>
        /// Методики
        /// </summary>
        public VirtualizingCollection<Methodic> Methodics { get => methodics; }
        /// <summary>
        /// Shared by all commands: import and packaging refresh it, and removal takes items out of
        /// it directly.
        /// </summary>
        private readonly VirtualizingCollection<Methodic> methodics = new VirtualizingCollection<Methodic>(new MethodicsForPublicationItemsProvider());

        /// <summary>
        /// Only sets the dialog title.
        /// </summary>
        public vmMethodicPublication() =>
            DisplayName = "Публикация методик";


        //--------- Commands ---------
        
        #region ImportMethodicCommand

        public ObjectRelayCommand ImportMethodicCommand
        {
            get { return new ObjectRelayCommand(OnImportMethodicExecute); }
        }

        protected void OnImportMethodicExecute(object obj)
        {
            // The user picks an XML methodic description; cancelling the dialog does nothing.
            OpenFileDialog fileD = new OpenFileDialog() { DefaultExt = "xml", Filter = "Файлы методик|*.xml", AddExtension = true  };
            if (fileD.ShowDialog() ?? false)
            {
                MethodicDescription md = MethodicDescription.LoadFrom(fileD.FileName);
                // Because the status is forced here, every imported methodic is stored with status
                // Publicate.
                md.Status = E_MethodicStatus.Publicate;

                // An existing record is reused only when exactly one methodic has the same Name1.
                // Zero or several matches both lead to a new record built from the description's
                // names and code.
                IList<Methodic> methodicL = Methodic.Find(o => o.Name1 == md.Name1);
                Methodic methodic;
                if ((methodicL != null) && (methodicL.Count == 1))
                {
                    methodic = methodicL[0];
                }
                else
                {
                    methodic = new Methodic() { Name1 = md.Name1, ShortName1 = md.ShortName1, Code = md.Code };
                }
                methodic.Status = (int)md.Status;
                // The version goes up on every import. A reused record with version 3 becomes 4,
                // and a new one starts from the entity's default plus one.
                methodic.Version += 1;

                // Group lookup follows the same rule: reuse the id on exactly one match by Name1,
                // otherwise create a new group.
                IList<MethodicCmptGroup> ListOfMethodicCmptGroups = MethodicCmptGroup.Find(o => o.Name1 == md.MethodicCmptGroup.Name1);
                if ((ListOfMethodicCmptGroups != null) && (ListOfMethodicCmptGroups.Count == 1))
                {
                    methodic.IdMethodicCmptGroup = ListOfMethodicCmptGroups[0].Id;
                }
                else
                {
                    MethodicCmptGroup methodicGroup = new MethodicCmptGroup() { Name1 = md.MethodicCmptGroup.Name1 };
                    // The new group is saved before its Id is copied into the methodic.
                    methodicGroup.Save();

                    methodic.IdMethodicCmptGroup = methodicGroup.Id;
                }

                IList<MethodicGroup> ListOfMethodicGroups = MethodicGroup.Find(o => o.Name1 == md.MethodicGroup.Name1);
                if ((ListOfMethodicGroups != null) && (ListOfMethodicGroups.Count == 1))
                {
                    methodic.IdMethodicGroup = ListOfMethodicGroups[0].Id;
                }
                else
                {
                    // Unlike the component group, this group also carries Name2 from the
                    // description.
                    MethodicGroup methodicGroup = new MethodicGroup() { Name1 = md.MethodicGroup.Name1,Name2=md.MethodicGroup.Name2 };
                    methodicGroup.Save();

                    methodic.IdMethodicGroup = methodicGroup.Id;
                }


                // Saved last, once both group ids are set, then the list is reloaded to show the
                // record.
                methodic.Save();
                methodics.Refresh();
            }
        }
        #endregion ImportMethodicCommand

        #region RemoveMethodicCommand

        public RelayCommand<IEnumerable> RemoveMethodicCommand
        {
            get { return new RelayCommand<IEnumerable>(OnRemoveMethodicExecute, OnRemoveMethodicCanExecute); }
        }

        protected void OnRemoveMethodicExecute(IEnumerable methodicsToRemove)
        {
            // Nothing is removed unless the user answers Yes.
            if (System.Windows.MessageBox.Show("Вы уверены, что хотите удалить выбранные методики?", "Внимание", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
            {
                // The selection is copied into a separate list first, so the removal loop below
                // does not iterate the passed sequence while items leave methodics. Items that are
                // not Methodic are skipped.
                List<Methodic> list = new List<Methodic>();
                foreach (Object obj in methodicsToRemove)
                {
                    Methodic methodic = obj as Methodic;
                    if (methodic != null) list.Add(methodic);
                }
                foreach (Methodic methodic in list)
                {
                    // Each item is deleted through MethodicManager and also removed from the
                    // in-memory list, so no refresh is needed.
                    MethodicManager.Remove(methodic);
                    methodics.Remove(methodic);
                }
            }
        }

        protected bool OnRemoveMethodicCanExecute(IEnumerable methodicsToRemove)
        {
            // Only null is refused; an empty selection still shows the confirmation and removes
            // nothing.
            return (!(methodicsToRemove == null));
        }
        #endregion RemoveMethodicCommand

        #region MakeMethodicStatusPublicateCommand

        public ObjectRelayCommand MakeMethodicStatusPublicateCommand
        {
            get { return new ObjectRelayCommand(OnMakeMethodicStatusPublicateExecute, OnMakeMethodicStatusPublicateCanExecute); }
        }

        protected void OnMakeMethodicStatusPublicateExecute(object methodic)
        {
            Methodic m = methodic as Methodic;
            if (m != null)
            {
                // The change is saved at once together with the change time.
                m.Status = (int)MethodicDescriptionLib.E_MethodicStatus.Publicate;
                m.LastStatusChangeDate = DateTime.Now;
                m.Save();
            }
        }

        protected bool OnMakeMethodicStatusPublicateCanExecute(object methodic)
        {
            if ((methodic == null) || !(methodic is Methodic)) return false;

            MethodicDescriptionLib.E_MethodicStatus status = (MethodicDescriptionLib.E_MethodicStatus)((Methodic)methodic).Status;
            // Publicate can be set from Analysing, Repair or Archive. Publicated is not listed, so
            // an already packaged methodic cannot go back to Publicate this way.
            return ((status == MethodicDescriptionLib.E_MethodicStatus.Analysing) || (status == MethodicDescriptionLib.E_MethodicStatus.Repair) || (status == MethodicDescriptionLib.E_MethodicStatus.Archive));
        }
        #endregion MakeMethodicStatusPublicateCommand

        #region MakeMethodicStatusAnalysingCommand

        public ObjectRelayCommand MakeMethodicStatusAnalysingCommand
        {
            get { return new ObjectRelayCommand(OnMakeMethodicStatusAnalysingExecute, OnMakeMethodicStatusAnalysingCanExecute); }
        }

        protected void OnMakeMethodicStatusAnalysingExecute(object methodic)
        {
            Methodic m = methodic as Methodic;
            if (m != null)
            {
                m.Status = (int)E_MethodicStatus.Analysing;
                m.LastStatusChangeDate = DateTime.Now;
                m.Save();
            }
        }

        protected bool OnMakeMethodicStatusAnalysingCanExecute(object methodic)
        {
            if ((methodic == null) || !(methodic is Methodic)) return false;

            E_MethodicStatus status = (E_MethodicStatus)((Methodic)methodic).Status;
            // Analysing is reachable from Publicate, Repair or Archive.
            return ((status == E_MethodicStatus.Publicate) || (status == E_MethodicStatus.Repair) || (status == E_MethodicStatus.Archive));
        }
        #endregion MakeMethodicStatusAnalysingCommand

        #region MakeMethodicStatusRepairCommand

        public ObjectRelayCommand MakeMethodicStatusRepairCommand
        {
            get { return new ObjectRelayCommand(OnMakeMethodicStatusRepairExecute, OnMakeMethodicStatusRepairCanExecute); }
        }

        protected void OnMakeMethodicStatusRepairExecute(object methodic)
        {
            Methodic m = methodic as Methodic;
            if (m != null)
            {
                m.Status = (int)E_MethodicStatus.Repair;
                m.LastStatusChangeDate = DateTime.Now;
                m.Save();
            }
        }

        protected bool OnMakeMethodicStatusRepairCanExecute(object methodic)
        {
            if ((methodic == null) || !(methodic is Methodic)) return false;

            E_MethodicStatus status = (E_MethodicStatus)((Methodic)methodic).Status;
            // Repair is reachable from Publicate, Analysing or Archive.
            return ((status == E_MethodicStatus.Publicate) || (status == E_MethodicStatus.Analysing) || (status == E_MethodicStatus.Archive));
        }
        #endregion MakeMethodicStatusRepairCommand

        #region MakeMethodicStatusArchiveCommand

        public ObjectRelayCommand MakeMethodicStatusArchiveCommand
        {
            get { return new ObjectRelayCommand(OnMakeMethodicStatusArchiveExecute, OnMakeMethodicStatusArchiveCanExecute); }
        }

        protected void OnMakeMethodicStatusArchiveExecute(object methodic)
        {
            Methodic m = methodic as Methodic;
            if (m != null)
            {
                m.Status = (int)E_MethodicStatus.Archive;
                m.LastStatusChangeDate = DateTime.Now;
                m.Save();
            }
        }

        protected bool OnMakeMethodicStatusArchiveCanExecute(object methodic)
        {
            if ((methodic == null) || !(methodic is Methodic)) return false;

            E_MethodicStatus status = (E_MethodicStatus)((Methodic)methodic).Status;
            // Archive is allowed only from Publicated, the status given by the package command.
            return (status == E_MethodicStatus.Publicated);
        }
        #endregion MakeMethodicStatusArchiveCommand

        #region MakeMethodicPackageCommand

        public ObjectRelayCommand MakeMethodicPackageCommand
        {
            get { return new ObjectRelayCommand(OnMakeMethodicPackageExecute); }
        }

        protected void OnMakeMethodicPackageExecute(object obj)
        {
            // Reloads first so the loop below reads current statuses.
            methodics.Refresh();

            var fileD = new SaveFileDialog() { DefaultExt = "mcs", Filter = "Файлы пакетов методик|*.mcs", AddExtension = true };
            if (fileD.ShowDialog() ?? false)
            {
                // Any file already at the chosen path is deleted before a new archive is created
                // there.
                if (File.Exists(fileD.FileName)) File.Delete(fileD.FileName);
                List<MethodicPublicateInfo> mpil = new List<MethodicPublicateInfo>();

                using (ZipFile zipFile = ZipFile.Create(fileD.FileName))
                {
                    foreach (Methodic methodic in methodics)
                    {
                        // Only methodics waiting with status Publicate are packaged; each is
                        // marked Publicated and saved before its export.
                        if (methodic.Status == (int)E_MethodicStatus.Publicate)
                        {
                            methodic.Status = (int)E_MethodicStatus.Publicated;
                            methodic.LastStatusChangeDate = DateTime.Now;
                            methodic.Save();

                            // The export is written to a relative path named after the id, for
                            // example 42.mca, and that is also the entry name inside the archive.
                            string fileName = methodic.Id + ".mca";
                            MethodicExport.ExportMethodic(methodic, fileName);
                            // Each file is committed in its own update, so its entry exists and
                            // its CRC can be read before the loose file is deleted.
                            zipFile.BeginUpdate();
                            zipFile.Add(fileName, fileName);
                            zipFile.CommitUpdate();
                            ICSharpCode.SharpZipLib.Zip.ZipEntry zipEntry = zipFile.GetEntry(fileName);
                            File.Delete(fileName);

                            // The entry's CRC is stored as the hash next to the entry name and the
                            // packaging time.
                            mpil.Add(new MethodicPublicateInfo()
                            {
                                DatePublicate = DateTime.Now,
                                Hash = zipEntry.Crc,
                                Name = zipEntry.Name
                            });
                        }
                    }

                    StreamWriter sw = null;
                    try
                    {
                        // The list goes beside the archive with the extension changed, so pkg.mcs
                        // gets pkg.lst, as UTF-8 XML. With nothing to package, the archive has no
                        // entries and the list is empty.
                        using (sw = new StreamWriter(Path.ChangeExtension(fileD.FileName, ".lst"), false, System.Text.Encoding.UTF8))
                        {
                            XmlSerializer x = new XmlSerializer(typeof(List<MethodicPublicateInfo>));
                            x.Serialize(sw, mpil);
                            sw.Close();
                        }
                    }
                    catch (Exception) { if (sw != null) sw.Close(); }

                    zipFile.Close();
                }
            }
        }
        #endregion MakeMethodicPackageCommand
    }
}
