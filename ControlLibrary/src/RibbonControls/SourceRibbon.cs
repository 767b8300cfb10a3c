/*
 * Builds a WPF ribbon entirely from bound data. Each item of ItemsSource becomes a RibbonTab, each
 * entry of that item's SubGroups becomes a RibbonGroup, and each entry of a subgroup's Items
 * becomes a RibbonButton. The constructor builds this chain of styles from the bottom up: first
 * the button style, then the group style that uses it as its item template, then the tab style
 * that is assigned last as ItemContainerStyle. Every value arrives through a binding on a property
 * path, so data items only need to expose properties with those names, and a wrong name is not
 * caught at compile time.
 */
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;

namespace ControlLibrary.RibbonControls.SourceRibbon
{
    /// <summary> Вид пункта меню на ленте </summary>
    public enum MenuItemType
    {
        /// <summary> Маленькая кнопка (действие) </summary>
        Button
    }

    /// <summary>
    /// Лента, строящая вкладки из источника-меню: элементы ItemsSource - группы (DisplayName, SubGroups),
    /// подгруппы (DisplayName, Items), пункты (MenuFunction с Name и картинками, Command, ItemType).
    /// </summary>
    public class SourceRibbon : Ribbon
    {
        /// <summary>
        /// Everything is set up once per instance, before any ItemsSource is assigned, so tabs
        /// created later already get these styles.
        /// </summary>
        public SourceRibbon()
        {
            Style buttonStyle = new Style(typeof(RibbonButton));
            // The dotted paths read through the item's MenuFunction object, while Command is read
            // from the item itself.
            buttonStyle.Setters.Add(new Setter(RibbonButton.LabelProperty, new Binding("MenuFunction.Name")));
            buttonStyle.Setters.Add(new Setter(RibbonButton.SmallImageSourceProperty, new Binding("MenuFunction.PathToSmallPic")));
            buttonStyle.Setters.Add(new Setter(RibbonButton.LargeImageSourceProperty, new Binding("MenuFunction.PathToLargePic")));
            buttonStyle.Setters.Add(new Setter(RibbonButton.CommandProperty, new Binding("Command")));
            // An empty Binding passes the whole data item as the command parameter, so the command
            // receives the menu entry it was invoked from.
            buttonStyle.Setters.Add(new Setter(RibbonButton.CommandParameterProperty, new Binding()));
            // Пункты вида Button - маленькие кнопки, без большой картинки
            DataTrigger smallButton = new DataTrigger { Binding = new Binding("ItemType"), Value = MenuItemType.Button };
            // While the trigger is active, its setter takes precedence over the style setter above
            // and replaces the bound large image with null.
            smallButton.Setters.Add(new Setter(RibbonButton.LargeImageSourceProperty, null));
            buttonStyle.Triggers.Add(smallButton);

            // A factory is used instead of a ready-made button because the DataTemplate must
            // create a separate RibbonButton for every item.
            FrameworkElementFactory button = new FrameworkElementFactory(typeof(RibbonButton));
            button.SetValue(StyleProperty, buttonStyle);

            Style groupStyle = new Style(typeof(RibbonGroup));
            groupStyle.Setters.Add(new Setter(RibbonGroup.HeaderProperty, new Binding("DisplayName")));
            groupStyle.Setters.Add(new Setter(RibbonGroup.ItemsSourceProperty, new Binding("Items")));
            groupStyle.Setters.Add(new Setter(RibbonGroup.ItemTemplateProperty, new DataTemplate { VisualTree = button }));

            Style tabStyle = new Style(typeof(RibbonTab));
            tabStyle.Setters.Add(new Setter(RibbonTab.HeaderProperty, new Binding("DisplayName")));
            tabStyle.Setters.Add(new Setter(RibbonTab.ItemsSourceProperty, new Binding("SubGroups")));
            tabStyle.Setters.Add(new Setter(RibbonTab.ItemContainerStyleProperty, groupStyle));
            // The styles apply to the generated tab and group containers, whose DataContext is the
            // matching data item, so the bindings resolve against the menu data.
            ItemContainerStyle = tabStyle;
        }
    }
}
