/*
 * Describes how one graph component is drawn: its names, designation, stroke colour, component
 * type, dash style and thickness style. Each setter stores its value and notifies through
 * DescriptionBase, which marks the description changed.
 */
using DeviceDriverLib;
using MethodicDescriptionLib.Enums;
using System;
using System.Windows.Media;

namespace MethodicDescriptionLib
{
    public class GraphComponentDescription : DescriptionBase
    {
        public long Id { get; set; } = 0;

        private string name1;
        public string Name1
        {
            get { return name1; }
            set { name1 = value; NotifyPropertyChanged(nameof(Name1)); }
        }
        private string name2;
        public string Name2 { get { return name2; } set { name2 = value; NotifyPropertyChanged(nameof(Name2)); } }
        private string designation;
        public string Designation
        {
            get { return designation; }
            set { designation = value; NotifyPropertyChanged(nameof(Designation)); }
        }

        /// <summary>
        /// New descriptions draw in black until StrokeColor is set.
        /// </summary>
        private System.Windows.Media.Color strokeColor = Colors.Black;
        public System.Windows.Media.Color StrokeColor
        {
            get { return strokeColor; }
            set { strokeColor = value; NotifyPropertyChanged(nameof(StrokeColor)); }
        }

        /// <summary>
        /// Type, dashType and thicknessType start at their enums' zero values, since none of them
        /// is initialised.
        /// </summary>
        private E_GraphComponentType type;
        public E_GraphComponentType Type
        {
            get { return type; }
            set { type = value; NotifyPropertyChanged(nameof(Type)); }
        }


        /// <summary>
        /// Only the style choice is stored here as an enum; no dash pattern or width is computed in
        /// this class.
        /// </summary>
        private E_GraphDashType dashType;
        public E_GraphDashType DashType
        {
            get { return dashType; }
            set { dashType = value; NotifyPropertyChanged(nameof(DashType)); }
        }

        private E_GraphThicknessType thicknessType;
        public E_GraphThicknessType ThicknessType
        {
            get { return thicknessType; }
            set { thicknessType = value; NotifyPropertyChanged(nameof(ThicknessType)); }
        }


    }
}
