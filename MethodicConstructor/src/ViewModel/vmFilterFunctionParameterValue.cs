/*
 * Pairs a stored filter-function parameter value with the parameter definition it belongs to. Both
 * are set once in the constructor and are exposed read-only for binding.
 */
using MethodicDescriptionLib;
using DataAccess.Entities;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    public class vmFilterFunctionParameterValue : Utilities.MVVM.ViewModelBase
    {
        private FilterFunctionParameterValueDescription parameterValue;
        private FilterFunctionParameter parameter;

        public FilterFunctionParameter Parameter
        {
            get { return parameter; }
        }

        public FilterFunctionParameterValueDescription ParameterValue
        {
            get { return parameterValue; }
        }

        public vmFilterFunctionParameterValue(FilterFunctionParameterValueDescription parameterValue, FilterFunctionParameter parameter)
        {
            this.parameterValue = parameterValue;
            this.parameter = parameter;
            OnPropertyChanged<vmFilterFunctionParameterValue>(o => o.ParameterValue);
            OnPropertyChanged<vmFilterFunctionParameterValue>(o => o.Parameter);
        }
    }
}
