/*
 * An edit box built on EditBoxBase with ErrorMessageEditBoxView as its view. It adds one string
 * property, Text2, that stores its value without raising any change notification.
 */
using System.Windows.Controls;
using ControlLibrary.Popups.EditBoxes;
using MethodicConstructor.View.MatrixEdit.ErrorMessageEditBox;
using Microsoft.Windows.Controls;
using DataAccess.Entities;
using DataAccess;
using MethodicDescriptionLib;
using CalculationLib;
using DataAccess.Providers;

namespace MethodicConstructor.View.MatrixEdit.ErrorMessageEditBox
{
    public class ErrorMessageEditBox :
        EditBoxBase<ErrorMessageEditBoxView>
    {
        private string text2;
        public string Text2
        {
            get=>text2;
            set=>text2=value;
        }
    }
}
