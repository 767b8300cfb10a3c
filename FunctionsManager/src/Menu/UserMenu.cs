using System.Collections.Generic;
using ControlLibrary.RibbonControls.SourceRibbon;
using FunctionsManager.Functions;

namespace FunctionsManager.Menu
{
    /// <summary> Подгруппа меню: набор пунктов </summary>
    public class UserMenuSubGroup
    {
        private readonly List<IUserMenuItem> items = new List<IUserMenuItem>();

        public string DisplayName { get; set; }

        public IEnumerable<IUserMenuItem> Items
        {
            get { return items; }
        }

        internal void Add(IUserMenuItem item)
        {
            items.Add(item);
        }
    }

    /// <summary> Группа меню (вкладка ленты): набор подгрупп </summary>
    public class UserMenuGroup
    {
        private readonly List<UserMenuSubGroup> subGroups = new List<UserMenuSubGroup>();

        public string DisplayName { get; set; }

        public IEnumerable<UserMenuSubGroup> SubGroups
        {
            get { return subGroups; }
        }

        internal void Add(UserMenuSubGroup subGroup)
        {
            subGroups.Add(subGroup);
        }
    }

    /// <summary> Меню пользователя: группы, подгруппы и пункты, вызывающие зарегистрированные функции </summary>
    public class UserMenu
    {
        private readonly List<UserMenuGroup> groups = new List<UserMenuGroup>();

        public IEnumerable<UserMenuGroup> Groups
        {
            get { return groups; }
        }

        /// <summary> Добавляет в подгруппу пункт вида по умолчанию для функции с заданным системным именем </summary>
        public static void AddUserMenuItem(UserMenuSubGroup subGroup, string functionSystemName)
        {
            subGroup.Add(new UserMenuItem(FunctionManager.GetFunction(functionSystemName), null));
        }

        /// <summary> Добавляет в подгруппу пункт заданного вида для функции с заданным системным именем </summary>
        public static void AddUserMenuItem(UserMenuSubGroup subGroup, string functionSystemName, MenuItemType itemType)
        {
            subGroup.Add(new UserMenuItem(FunctionManager.GetFunction(functionSystemName), itemType));
        }

        public static void AddUserMenuSubGroup(UserMenuGroup group, UserMenuSubGroup subGroup)
        {
            group.Add(subGroup);
        }

        public static void AddUserMenuGroup(UserMenu menu, UserMenuGroup group)
        {
            menu.groups.Add(group);
        }
    }
}
