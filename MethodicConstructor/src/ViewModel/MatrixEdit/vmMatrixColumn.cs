/*
 * Abstract base for matrix column view models. Subclasses supply the column Name, and Index holds
 * a position set from outside. Changing Index raises no property notification.
 */
using DeviceDriverLib;
using MethodicDescriptionLib;
using System;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel.MatrixEdit {
    public abstract class vmMatrixColumn : ViewModelBase {

        int index;

        #region Свойства

        /// <summary>
        /// Название столбца
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Порядковый номер колонки
        /// </summary>
        public int Index {
            get { return index; }
            set { index = value; }
        }
        
        #endregion


        protected vmMatrixColumn()
            : base() {
        }

    }

}
