/*
 * Wraps one threshold description for editing. The threshold comes from one of three sources: a
 * fixed number, a numeric configurable parameter of the methodic, or a numeric result of its
 * result calculation function. Setting SourceType clears links that belong to other sources and
 * refills AvailableValues with candidates for the chosen source. SelectedSource then reads or
 * writes whichever link matches the current SourceType. The constructor infers the starting source
 * from the links already set on the description.
 */
using DataAccess.Enums;
using DeviceDriverLib;
using MethodicDescriptionLib;
using System;
using System.Collections.ObjectModel;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel.MatrixEdit {
    public class vmThreasholdValue : ViewModelBase {

        #region Поля

        /// <summary>
        /// Holds the candidates for SelectedSource under the current SourceType. This same instance
        /// is cleared and refilled but never replaced, so bindings to it stay attached.
        /// </summary>
        ObservableCollection<Object> availableValues = new ObservableCollection<Object>();

        E_ThreasholdSourceType sourceType;

        ThreasholdValueDescription threasholdValueDescription;
        MethodicDescription methodic;

        #endregion

        /// <summary>
        /// The source is picked by priority: a set ConfigurableParameter wins, then
        /// ResultFunctionParameter, otherwise a static value. For example, a description with both
        /// links set starts as ReagentsSerie. Assigning through the property runs the clearing and
        /// list filling. If either argument is null, sourceType keeps its default and
        /// AvailableValues stays empty.
        /// </summary>
        public vmThreasholdValue(MethodicDescription methodic, ThreasholdValueDescription threasholdValueDescription) {

            this.threasholdValueDescription = threasholdValueDescription;
            this.methodic = methodic;

            if (threasholdValueDescription != null && methodic != null) {

                if (threasholdValueDescription.ConfigurableParameter != null) {

                    SourceType = E_ThreasholdSourceType.ReagentsSerie;

                } else if (threasholdValueDescription.ResultFunctionParameter != null) {

                    SourceType = E_ThreasholdSourceType.CalculationFunction;

                } else {

                    SourceType = E_ThreasholdSourceType.StaticValue;

                }

            }

        }

        public E_ThreasholdSourceType SourceType {
            get { return sourceType; }
            set {

                // The field is stored before the switch. The notifications at the end are raised
                // even when the description or methodic is null.
                sourceType = value;

                if (threasholdValueDescription != null && methodic != null) {

                    availableValues.Clear();

                    switch (sourceType) {
                        case E_ThreasholdSourceType.StaticValue:

                            // Switching back to a static value keeps an existing number; only a
                            // missing number becomes 0.
                            if (!threasholdValueDescription.ThreasholdValue.HasValue)
                                threasholdValueDescription.ThreasholdValue = 0d;
                            threasholdValueDescription.ConfigurableParameter = null;
                            threasholdValueDescription.ResultFunctionParameter = null;

                            break;

                        case E_ThreasholdSourceType.ReagentsSerie:

                            threasholdValueDescription.ThreasholdValue = null;
                            // Only parameters of type Numeric are offered, so others never appear
                            // in AvailableValues.
                            foreach (ConfigurableParameterDescription param in methodic.ConfigurableParameters)
                                if (param.ParameterType == E_ValueType.Numeric)
                                    availableValues.Add(param);

                            break;

                        case E_ThreasholdSourceType.CalculationFunction:

                            threasholdValueDescription.ThreasholdValue = null;
                            threasholdValueDescription.ConfigurableParameter = null;
                            // With no result calculation function, the list stays empty.
                            if (methodic.ResultCalculationFunction != null)
                                foreach (ResultCalculationFunctionResultDescription param in methodic.ResultCalculationFunction.CalculatedResults)
                                    if (param.ParameterType == E_ValueType.Numeric)
                                        availableValues.Add(param);

                            break;

                    }

                    // ThreasholdValue may have just been set or cleared, so the StaticValue
                    // binding is told to re-read it.
                    OnPropertyChanged("StaticValue");

                }

                OnPropertyChanged<vmThreasholdValue>(o => o.SourceType);
                OnPropertyChanged<vmThreasholdValue>(o => o.AvailableValues);

            }
        }

        /// <summary>
        /// Both reading and writing follow the current sourceType, so SourceType must be set before
        /// SelectedSource. Under StaticValue, the getter returns the boxed number and the setter
        /// ignores the value, since the number is edited through StaticValue.
        /// </summary>
        public Object SelectedSource {
            get {
                switch (sourceType) {
                    case E_ThreasholdSourceType.StaticValue:
                        return threasholdValueDescription.ThreasholdValue;
                    case E_ThreasholdSourceType.ReagentsSerie:
                        return threasholdValueDescription.ConfigurableParameter;
                    case E_ThreasholdSourceType.CalculationFunction:
                        return threasholdValueDescription.ResultFunctionParameter;
                    default:
                        return null;
                }
            }
            set {
                switch (sourceType) {
                    case E_ThreasholdSourceType.StaticValue:
                        break;
                    case E_ThreasholdSourceType.ReagentsSerie:
                        // A value of another type becomes null through the as cast, which clears
                        // the link.
                        threasholdValueDescription.ConfigurableParameter = value as ConfigurableParameterDescription;
                        break;
                    case E_ThreasholdSourceType.CalculationFunction:
                        threasholdValueDescription.ResultFunctionParameter = value as ResultCalculationFunctionResultDescription;
                        threasholdValueDescription.ThreasholdValue = null;
                        break;
                }
            }
        }

        public Double StaticValue {
            get {
                // Reading it when no number is stored first writes 0 into the description, so a
                // binding never sees an empty value.
                if (!threasholdValueDescription.ThreasholdValue.HasValue)
                    threasholdValueDescription.ThreasholdValue = 0;
                return threasholdValueDescription.ThreasholdValue.Value;
            }
            set {
                threasholdValueDescription.ThreasholdValue = value;
            }
        }

        public ObservableCollection<Object> AvailableValues {
            get { return availableValues; }
        }

        public ThreasholdValueDescription ThreasholdValueDescription {
            get { return threasholdValueDescription; }
        }

        /// <summary>
        /// Reports whether a description is held. Turning it on creates an empty description, and
        /// turning it off drops the reference. PropertyChanged fires only when the state actually
        /// flips, and AvailableValues and sourceType are left as they were.
        /// </summary>
        public Boolean IsUse {
            get { return threasholdValueDescription != null; }
            set {
                if (value == true) {
                    if (threasholdValueDescription == null) {
                        threasholdValueDescription = new ThreasholdValueDescription();
                        OnPropertyChanged<vmThreasholdValue>(o => o.IsUse);
                    }
                } else {
                    if (threasholdValueDescription != null) {
                        threasholdValueDescription = null;
                        OnPropertyChanged<vmThreasholdValue>(o => o.IsUse);
                    }
                }
            }
        }

    }

}
