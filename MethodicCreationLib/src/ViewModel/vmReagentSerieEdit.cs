/*
 * Edits a reagent series together with one SerieValue for each configurable parameter of its
 * methodic that has IsSerieValue equal to 1. A new series gets the current date and blank values
 * for all such parameters. An existing series shows its stored values plus blanks for any flagged
 * parameter that has none. Saving saves the series through the base first, then links every value
 * to the series Id and saves it.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLib;
using DataAccess.Entities;
using MethodicCreationLib.BaseViewModels;
using MethodicCreationLib.View;
using Wintellect.PowerCollections;

#endregion

namespace MethodicCreationLib.ViewModel
{
    public class vmReagentSerieEdit : vmEditRecordBase<ReagentSerie, viewReagentSerieEdit>
    {
        #region Fields

        /// <summary>
        /// Rebuilt by Initialize and saved one by one by OnSaveExecute; the view binds to it
        /// through ConfParamValues.
        /// </summary>
        private ObservableCollection<SerieValue> confParamValues = new ObservableCollection<SerieValue>();

        public ObservableCollection<SerieValue> ConfParamValues
        {
            get { return confParamValues; }
        }

        #endregion //Fields

        #region Constructors

        public vmReagentSerieEdit()
            : base()
        {
        }

        #endregion //Constructors

        #region Methods

        public override void Initialize(ReagentSerie record, string recordName)
        {
            try
            {
                base.Initialize(record, recordName);

                // Cleared so initializing the same editor again does not accumulate values.
                confParamValues.Clear();

                if (record.IsNew())
                {
                    record.DateBefore = DateTime.Now;

                    foreach (ConfigurableParameter cp in record.Methodic.ConfigurableParameters)
                    {
                        if (cp.IsSerieValue == 1)
                        {
                            var cpv = new SerieValue();
                            cpv.IdConfParam = cp.Id;
                            cpv.Value       = "";
                            confParamValues.Add(cpv);
                        }
                    }
                }
                else
                {
                    // Collects parameter ids that already have a stored value; if stored values
                    // exist for parameters 3 and 5 and the methodic flags 3, 5 and 7, only 7 gets
                    // a blank value.
                    var hs = new Set<long>();

                    foreach (SerieValue cpv in record.SerieValues)
                    {
                        confParamValues.Add(cpv);
                        hs.Add(cpv.IdConfParam);
                    }

                    foreach (ConfigurableParameter cp in record.Methodic.ConfigurableParameters)
                    {
                        if (cp.IsSerieValue == 1 && !hs.Contains(cp.Id))
                        {
                            var cpv = new SerieValue();
                            cpv.IdConfParam = cp.Id;
                            cpv.Value       = "";
                            confParamValues.Add(cpv);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        protected override bool OnSaveCanExecute(object rs)
        {
            // Save stays disabled until the series has a non-empty Serie.
            return record != null && !String.IsNullOrEmpty(record.Serie);
        }

        protected override void OnSaveExecute(object obj)
        {
            try
            {
                if (record != null)
                {
                    // The base save runs first; each value then takes record.Id as it stands after
                    // that call.
                    base.OnSaveExecute(record);

                    foreach (SerieValue cpv in confParamValues)
                    {
                        cpv.IdSerie = record.Id;
                        cpv.Save();
                    }
                }
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        #endregion
    }
}
