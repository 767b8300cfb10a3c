/*
 * Builds the default ribbon menu as two groups. The first is for methodic development, with
 * subgroups for methodic management, reference lists and analysis templates. The second is for
 * administration and holds a single Users item. Items are added by function key strings, and a few
 * are flagged as buttons instead of the default item kind. Each subgroup is filled and then
 * attached to its group, and each group is attached to the menu once its subgroups are in place.
 */
using FunctionsManager.Menu;
using DataAccess.Enums;

namespace MethodicConstructor.Menu
{
  public class MCUserMenu : UserMenu
  {
    public static MCUserMenu createDefaultMenuForUserRights(E_UserRights rights)
    {
      MCUserMenu menu = new MCUserMenu();
      UserMenuGroup group;
      UserMenuSubGroup subGroup;

      group = new UserMenuGroup { DisplayName = "Разработка методик" };

      // The group and subGroup variables are reused for each new instance, so every instance must
      // be attached before the variable is reassigned, or it and its items are lost.
      subGroup = new UserMenuSubGroup { DisplayName = "Управление методиками" };
      UserMenu.AddUserMenuItem(subGroup, "MethodicList");
      // The add and import entries are created as Button items, while list entries use the default
      // item kind.
      UserMenu.AddUserMenuItem(subGroup, "AddMethodic", ControlLibrary.RibbonControls.SourceRibbon.MenuItemType.Button);
      UserMenu.AddUserMenuItem(subGroup,"ImportMethodic", ControlLibrary.RibbonControls.SourceRibbon.MenuItemType.Button);
      UserMenu.AddUserMenuSubGroup(group, subGroup);

      subGroup = new UserMenuSubGroup { DisplayName = "Справочники" };
      UserMenu.AddUserMenuItem(subGroup, "MethodicGroups");
      UserMenu.AddUserMenuItem(subGroup, "MethodicCmptGroups");
      UserMenu.AddUserMenuItem(subGroup, "FilterFunctions");
      UserMenu.AddUserMenuItem(subGroup, "MatrixAutoFill");
      UserMenu.AddUserMenuItem(subGroup, "Biomaterials");
      UserMenu.AddUserMenuItem(subGroup, "EnumerableValues");
      UserMenu.AddUserMenuSubGroup(group, subGroup);

      subGroup = new UserMenuSubGroup { DisplayName = "Управление шаблонами проведения анализов" };
      // Function keys are passed as written, so they must match the registered function names
      // exactly, including their spelling.
      UserMenu.AddUserMenuItem(subGroup, "AnalisysTemplateList");
      UserMenu.AddUserMenuItem(subGroup, "AddAnalisysTemplate", ControlLibrary.RibbonControls.SourceRibbon.MenuItemType.Button);
      UserMenu.AddUserMenuSubGroup(group, subGroup);

      UserMenu.AddUserMenuGroup(menu, group);

      
      // The administration group is built the same way and attached after the development group,
      // so it comes second in the menu.
      group = new UserMenuGroup { DisplayName = "Администрирование" };

      subGroup = new UserMenuSubGroup { DisplayName = "Администрирование" };
      UserMenu.AddUserMenuItem(subGroup, "Users");
      UserMenu.AddUserMenuSubGroup(group, subGroup);

      UserMenu.AddUserMenuGroup(menu, group);

      return menu;
    }
  }
}
