using System.Windows.Input;
using ControlLibrary.RibbonControls.SourceRibbon;
using FunctionsManager.Functions;

namespace FunctionsManager.Menu
{
    /// <summary> Пункт меню пользователя </summary>
    public interface IUserMenuItem
    {
    }

    /// <summary> Пункт меню, вызывающий зарегистрированную функцию </summary>
    public class UserMenuItem : IUserMenuItem
    {
        public UserMenuItem(Function menuFunction, MenuItemType? itemType)
        {
            MenuFunction = menuFunction;
            ItemType = itemType;
        }

        /// <summary> Функция пункта (null, если функция с таким именем не зарегистрирована) </summary>
        public Function MenuFunction { get; private set; }

        /// <summary> Вид пункта на ленте (null - вид по умолчанию) </summary>
        public MenuItemType? ItemType { get; private set; }

        /// <summary> Команда, выполняемая при выборе пункта </summary>
        public ICommand Command { get; set; }
    }
}
