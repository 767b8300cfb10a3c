/*
 * Manages reagent series in one of two modes chosen at construction. Testing mode shows every
 * series and methodic and lets only test series be edited or removed. Normal mode shows the
 * non-test series of the selected methodic, and only methodics in Actual or InMarketing status.
 * The series list is a virtualizing collection whose filter reads selectedMethodicId, so changing
 * SelectedMethodic and refreshing re-queries it. New series are created against a methodic and
 * handed to the base Edit flow. PrintSerieDoc turns the selected series into a Word document with
 * a parameter table and Code 128 barcode rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using DataAccess.Entities;
using DataAccess.Providers;
using MethodicCreationLib.BaseViewModels;
using MethodicCreationLib.View;
using MethodicDescriptionLib.Enums;
using MethodicDescriptionLib.Publication;
using ResourceLibrary.Resources;
using SubSonic.DataProviders;
using SubSonic.Query;
using Utilities.DataVirtualization;
using Word = Microsoft.Office.Interop.Word;

namespace MethodicCreationLib.ViewModel
{
    public class vmReagentSeries : vmRecordList<ReagentSerie, viewReagentSeries, vmReagentSerieEdit, viewReagentSerieEdit>
    {
        /// <summary>
        /// Static, so every instance shares one provider; it is used for the direct SerieValue
        /// deletes when test series are removed.
        /// </summary>
        private static IDataProvider provider = new MethodicConstructorDB().Provider;
        private bool isInTestingMode;
        private VirtualizingCollection<Methodic> methodics;
        /// <summary>
        /// -1 stands for no methodic selected; the normal-mode series filter compares against this
        /// field each time the list refreshes.
        /// </summary>
        private long selectedMethodicId = -1;
        private Methodic selectedMethodic;
        readonly BarcodeConfiguration barcodeConf = new BarcodeConfiguration();

        #region Constructors

        public vmReagentSeries()
        {
            try
            {
                SpecialInitialize();
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        public vmReagentSeries(bool isInTestingMode)
        {
            this.selectedMethodicId = -1;
            this.barcodeConf = new BarcodeConfiguration();
            try
            {
                this.isInTestingMode = isInTestingMode;
                OnPropertyChanged<vmReagentSeries>(o => o.IsInTestingMode);
                SpecialInitialize();
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        #endregion

        /// <summary>
        /// Left empty; the collections are built in SpecialInitialize, which the constructors call
        /// once the mode is known, because the providers depend on it.
        /// </summary>
        protected override void Initialize()
        {
        }

        protected void SpecialInitialize()
        {
            try
            {
                barcodeConf.BarcodeSize = 32;

                // Во время тестирования выгружаем все записи
                if (isInTestingMode)
                {
                    records = new VirtualizingCollection<ReagentSerie>(new ItemsProvider<ReagentSerie>());
                    methodics = new VirtualizingCollection<Methodic>(new ItemsProvider<Methodic>());
                }
                else
                {
                    // The lambda captures the field, not its value, so each refresh after
                    // SelectedMethodic changes filters by the new id; with no selection the id is
                    // -1.
                    records = new VirtualizingCollection<ReagentSerie>(new ItemPreFilteredProvider<ReagentSerie>(o => o.IsTestSerie == 0 && o.IdMethodic == selectedMethodicId));
                    // Normal mode lists only Actual and InMarketing methodics, though adding a
                    // series also accepts NotActual ones.
                    methodics = new VirtualizingCollection<Methodic>(new ItemPreFilteredProvider<Methodic>(o => (o.Status == (int)MethodicStatus.Actual) || (o.Status == (int)MethodicStatus.InMarketing)));
                }
                OnPropertyChanged<vmReagentSeries>(o => o.Records);
                OnPropertyChanged<vmReagentSeries>(o => o.Methodics);
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        public override string DisplayName
        {
            get 
            {
                return isInTestingMode ? "Серии реагентов для тестирования методик" : "Управление сериями наборов реагентов";
            }
        }

        public override string RecordName
        {
            get
            {
                return "Серия набора реагентов";
            }
        }

        protected override bool OnEditCanExecute(object obj)
        {
            try
            {
                if (obj != null && obj is ReagentSerie)
                {
                    if (isInTestingMode)
                    {
                        // In testing mode only series flagged IsTestSerie == 1 may be edited; in
                        // normal mode any series may be.
                        return (obj as ReagentSerie).IsTestSerie == 1;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
            return false;
        }

        protected override bool OnAddCanExecute(object obj)
        {
            try
            {
                // The add command parameter is the target methodic; testing mode accepts any
                // status, normal mode only Actual, NotActual or InMarketing.
                Methodic m = obj as Methodic;
                if (m != null)
                {
                    if(isInTestingMode) 
                        return true;
                    if (m.Status == (int)MethodicStatus.Actual || m.Status == (int)MethodicStatus.NotActual ||
                        m.Status == (int)MethodicStatus.InMarketing) return true;
                }
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
            return false;
        }

        protected override void OnAddExecute(object obj)
        {
            try
            {
                ReagentSerie serie = new ReagentSerie();
                serie.IdMethodic = (obj as Methodic).Id;
                // The test flag follows the mode, so series added in testing mode become test
                // series and stay editable there.
                serie.IsTestSerie = isInTestingMode ? 1 : 0;
                Edit(serie);
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        public VirtualizingCollection<Methodic> Methodics
        {
            get { return methodics; }
        }

        public bool IsInTestingMode
        {
            get { return isInTestingMode; }
        }

        protected override bool OnRemoveCanExecute(object obj)
        {
            try
            {
                // In testing mode the selection is removable if at least one item is a test
                // series, e.g. one test and two regular series gives true; in normal mode any
                // enumerable selection qualifies.
                if (obj != null && obj is IEnumerable)
                {
                    if (isInTestingMode)
                    {
                        IEnumerable items = obj as IEnumerable;
                        if (items != null)
                        {
                            foreach (var o in items)
                            {
                                ReagentSerie serie = o as ReagentSerie;
                                if (serie != null && serie.IsTestSerie == 1) return true;
                            }
                            return false;
                        }
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
            return false;
        }

        protected override void OnRemoveExecute(object obj)
        {
            try
            {
                if (isInTestingMode)
                {
                    IEnumerable items = obj as IEnumerable;
                    if (items != null)
                    {
                        foreach (var item in items)
                        {
                            ReagentSerie serie = item as ReagentSerie;
                            if (serie != null && serie.IsTestSerie == 1)
                            {
                                // Each test series' SerieValue rows are deleted first, then the
                                // series itself; non-test items in the selection are skipped here.
                                new Delete<SerieValue>(provider).Where<SerieValue>(o => o.IdSerie == serie.Id).Execute();
                                serie.Delete();
                            }
                        }
                        // Refreshed after the loop so the deleted rows leave the view; the base
                        // remove then runs in both modes with the same selection.
                        records.Refresh();
                    }
                }
                base.OnRemoveExecute(obj);
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        public Methodic SelectedMethodic
        {
            get { return selectedMethodic; }
            set
            {
                selectedMethodic = value;

                if (selectedMethodic != null)
                {
                    // The id is copied out before the refresh, since the records filter reads
                    // selectedMethodicId rather than the Methodic object.
                    this.selectedMethodicId = SelectedMethodic.Id;
                }
                else
                {
                    this.selectedMethodicId = -1;
                }
                records.Refresh();
            }
        }

        private ReagentSerie selectedSerie;
        public ReagentSerie SelectedSeie
        {
            get { return selectedSerie; }
            set
            {
                selectedSerie = value;
            }
        }

        /// <summary>
        /// Requires SelectedSeie to be set. Builds display rows and barcode values from the series,
        /// encodes the barcodes, then fills a new Word document while the thread culture is
        /// switched to en-US.
        /// </summary>
        public void PrintSerieDoc()
        {
            List<KeyValuePair<string, string>> printingValues = new List<KeyValuePair<string, string>>();
            printingValues.Add(new KeyValuePair<string, string>("Параметр", "Значение"));

            // One slot per serie value plus three trailing ones: with two values, indices 0–1 hold
            // the parsed values, 2 holds DateBefore, 3 holds Serie and 4 holds the methodic id.
            BarcodeValue[] barcodeValues = new BarcodeValue[SelectedSeie.SerieValues.Count() + 3];
            int i = 0;
            foreach (SerieValue value in SelectedSeie.SerieValues)
            {
                // Each value must parse as a double; its parameter name and raw text also go into
                // the printed table.
                barcodeValues[i++] = new BarcodeValue(double.Parse(value.Value));
                printingValues.Add(new KeyValuePair<string, string>(value.ConfParam.Name1, value.Value));
            }
            barcodeValues[i++] = new BarcodeValue(SelectedSeie.DateBefore);
            barcodeValues[i++] = new BarcodeValue(SelectedSeie.Serie);
            barcodeValues[i] = new BarcodeValue(SelectedSeie.IdMethodic, BarcodeValueSystemType.MethodicId);

            List<string> barcodeStrings = new List<string>();
            // Each generated string yields two consecutive entries, the Code128-encoded form and
            // then the plain text, so later the even rows are barcodes and the odd rows their
            // captions.
            foreach (string encodeString in barcodeConf.GenerateBarcodesAlt(barcodeValues))
            {
                barcodeStrings.Add(Code128.Encode(encodeString));
                barcodeStrings.Add(encodeString);
            }

            Word.Application app = new Word.ApplicationClass();
            
            // The culture is saved here and restored on both the success path and the exception
            // path.
            var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");

                app.Visible = false;

                object missing = System.Type.Missing;
                object falseParam = false;
                object documentType = Word.WdDocumentType.wdTypeDocument;
                object visible = true;

                Word.Document doc = app.Documents.Add(ref missing, ref falseParam, ref documentType, ref visible);
                object start = 0;
                object endOfDocStart = null;
                Word.Range wrdRng = doc.Range(ref start, ref start);
                object behavior = Word.WdDefaultTableBehavior.wdWord9TableBehavior;
                wrdRng.Text = String.Format("Серия {0}, дата окончания срока годности {1}", SelectedSeie.Serie,
                                            SelectedSeie.DateBefore.ToShortDateString());
                // The parameter table is inserted right after the heading text; its first row is
                // the header pair added at the start.
                int endOfDocText = wrdRng.End;
                wrdRng.SetRange(endOfDocText, endOfDocText);
                Word.Table printingTable = doc.Tables.Add(wrdRng, printingValues.Count(), 2, ref endOfDocStart, ref behavior);
                printingTable.Borders.Enable = 1;
                printingTable.Borders.OutsideLineStyle = Word.WdLineStyle.wdLineStyleSingle;
                for (i = 0; i < printingValues.Count(); i++)
                {
                    Word.Cells cells = printingTable.Rows[i + 1].Cells;
                    cells[1].Range.Text = printingValues[i].Key;
                    cells[2].Range.Text = printingValues[i].Value;
                }
                // Positions are tracked by character offset: the caption goes one past the first
                // table's end, and the offset then moves past the caption so the barcode table
                // starts after it.
                endOfDocText = printingTable.Range.End + 1;
                wrdRng.SetRange(endOfDocText, endOfDocText);
                wrdRng.InsertAfter("Штрих-коды");
                endOfDocText += "Штрих-коды".Length;
                wrdRng.SetRange(endOfDocText, endOfDocText);
                printingTable = doc.Tables.Add(wrdRng, barcodeStrings.Count(), 1, ref endOfDocStart, ref behavior);
                printingTable.Borders.Enable = 0;
                printingTable.Borders.OutsideLineStyle = Word.WdLineStyle.wdLineStyleNone;
                for (i = 0; i < barcodeStrings.Count(); i++)
                {
                    Word.Row row = printingTable.Rows[i + 1];
                    Word.Range cell = row.Cells[1].Range;
                    cell.Text = barcodeStrings[i];
                    // The cell range is narrowed to the text just written, and the extra 2 moves
                    // the offset past the cell's end marker.
                    cell.SetRange(endOfDocText, endOfDocText += barcodeStrings[i].Length);
                    endOfDocText += 2;
                    cell.Select();
                    // Even rows hold encoded barcodes in the Code 128 font at size 32, with a
                    // fixed row height of 1.25 * 72 / 2.54 ≈ 35.4 points, which is 1.25 cm; odd
                    // rows hold the small centred caption.
                    if (i % 2 == 0)
                    {
                        cell.Font.Name = "Code 128";
                        cell.Font.Size = 32;
                        row.Height = (float)(1.25 * 72 / 2.54);
                        row.HeightRule = Word.WdRowHeightRule.wdRowHeightExactly;
                    }
                    else
                    {
                        cell.Font.Name = "Arial";
                        cell.Font.Size = 8;
                        cell.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphCenter;
                    }
                }
                printingTable.AutoFitBehavior(Word.WdAutoFitBehavior.wdAutoFitContent);
                wrdRng.Select();
                // Word stays hidden while the document is built and is shown only once it is
                // complete.
                app.Visible = true;

                System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
            }
            catch (Exception e)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                // Failures are written to the console rather than surfaced.
                Console.WriteLine(e);
            }
        }
    }
}
