/*
 * Checks that menu items find the functions registered with FunctionManager by their system name.
 * A known name yields the function and an unknown one yields null. An item keeps a type only when
 * one is given, and a custom action stays outside VisualFunction yet runs its delegate.
 */
using System.Linq;
using ControlLibrary.RibbonControls.SourceRibbon;
using FunctionsManager.Functions;
using FunctionsManager.Menu;
using Xunit;

namespace FunctionsManager.Tests
{
    public class FunctionsManagerTests
    {
        [Fact]
        public void MenuItemsFindRegisteredFunctionsBySystemName()
        {
            // The custom action's delegate increments this counter, so it shows how many times the
            // action ran.
            int actions = 0;
            FunctionManager.Register(new VisualFunction(() => null) { SystemName = "List", Name = "Список" });
            FunctionManager.Register(new CustomActionVisualFunction(() => actions++) { SystemName = "Add", Name = "Добавить" });

            UserMenu menu = new UserMenu();
            UserMenuGroup group = new UserMenuGroup { DisplayName = "Группа" };
            UserMenuSubGroup subGroup = new UserMenuSubGroup { DisplayName = "Подгруппа" };
            UserMenu.AddUserMenuItem(subGroup, "List");
            UserMenu.AddUserMenuItem(subGroup, "Add", MenuItemType.Button);
            // No function is registered as "Unknown", so this item's MenuFunction stays null.
            UserMenu.AddUserMenuItem(subGroup, "Unknown");
            UserMenu.AddUserMenuSubGroup(group, subGroup);
            UserMenu.AddUserMenuGroup(menu, group);

            UserMenuItem[] items = menu.Groups.Single().SubGroups.Single().Items.Cast<UserMenuItem>().ToArray();
            Assert.Equal("Список", items[0].MenuFunction.Name);
            // No type was passed for "List", so ItemType stays null.
            Assert.Null(items[0].ItemType);
            Assert.Equal(MenuItemType.Button, items[1].ItemType);
            Assert.Null(items[2].MenuFunction);

            // The main window dispatches on "as VisualFunction" first: a custom action must not be one
            Assert.Null(items[1].MenuFunction as VisualFunction);
            ((CustomActionVisualFunction)items[1].MenuFunction).ExecuteCustomAction();
            Assert.Equal(1, actions);
        }
    }
}
