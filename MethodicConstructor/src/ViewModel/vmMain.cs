/*
 * Main window view model that hosts the open workspaces and wires the user menu to them. Assigning
 * MainMenu gives each menu item with a MenuFunction a command that calls MenuItemExecute. That
 * method either activates a workspace for the function, reusing an open one of the same type, or
 * runs a custom action. AddActiveWorkspace and GetWorkspace let other code add and look up
 * workspaces by type. A ribbon Help command shows fixed text in a message box.
 */
using System;
using System.Linq;
using Utilities.MVVM;
using MethodicConstructor.View;
using ControlLibrary.RibbonControls.SourceRibbon;
using Microsoft.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using FunctionsManager.Functions;
using System.Windows;
using FunctionsManager.Menu;

namespace MethodicConstructor.ViewModel
{
  public class vmMain : WorkspaceManagerViewModel<viewMain>
  {
    private readonly ResourceDictionary modulesViewModelMap = new ResourceDictionary();
    public ResourceDictionary ModulesViewModelMap
    {
      get
      {
        return this.modulesViewModelMap;
      }
    }

    #region Constructor
    public vmMain(UserMenu _mainMenu)
    {
      // Goes through the MainMenu setter, so the menu items receive their commands at
      // construction.
      this.MainMenu = _mainMenu;
    }
    #endregion

    #region Overided Properties
    public String DisplayName
    {
      get { return "Demo"; }
      protected set
      {
        base.DisplayName = value;
      }
    }
    #endregion

    #region Public Properties

    private UserMenu mainMenu;
    public UserMenu MainMenu
    {
      get { return this.mainMenu; }
      protected set
      {
        this.mainMenu = value;
        if (this.mainMenu != null)
        {
          foreach (UserMenuGroup group in this.mainMenu.Groups)
          {
            foreach (UserMenuSubGroup subGroup in group.SubGroups)
            {
              foreach (IUserMenuItem Item in subGroup.Items)
              {
                // A direct cast, so any item that is not a UserMenuItem throws
                // InvalidCastException here.
                UserMenuItem item = (UserMenuItem)Item;
                // Items without a function keep whatever Command they already had.
                if (item.MenuFunction != null)
                {
                  item.Command = new RelayCommand<IUserMenuItem>(MenuItemExecute);
                }
              }
            }
          }
        }
      }
    }

    private void MenuItemExecute(IUserMenuItem item)
    {
      UserMenuItem menuItem = item as UserMenuItem;
      if (menuItem != null)
      {
        VisualFunction visualFunction = menuItem.MenuFunction as VisualFunction;
        if (visualFunction != null)
        {
          // Workspaces are matched by exact runtime type, so choosing the same item again
          // activates the existing workspace instead of creating another.
          IMultiViewWorkspace workspace = this.Workspaces.FirstOrDefault(
            vm => vm.GetType().Equals(visualFunction.WorkspaceType));
          if (workspace == null)
          {
            workspace = visualFunction.CreateWorkspace();
            this.Workspaces.Add(workspace);
          }
          this.SetActiveWorkspace(workspace);
        }
        else
        {
          // Custom actions open no workspace and leave the active one as it is.
          CustomActionVisualFunction customActionVisualFunction = menuItem.MenuFunction as CustomActionVisualFunction;
          if (customActionVisualFunction != null)
          {
            customActionVisualFunction.ExecuteCustomAction();
          }
        }
      }
    }
    #endregion

    #region Help
    public RibbonCommand HelpCommand
    {
      get
      {
        // A new RibbonCommand with its handlers and image is built on every read of the property.
        RibbonCommand cmd = new RibbonCommand();
        cmd.CanExecute += OnHelpCanExecute;
        cmd.Executed += OnHelpExecute;
        cmd.SmallImageSource = new BitmapImage(new Uri(@"Images\info.png", UriKind.Relative));

        return cmd;
      }
    }

    public String HelpContent
    {
      get
      {
        return "HERE MUST BE HELP!!!";
      }
    }

    private void OnHelpCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // Help is always available, and setting Handled stops the routed event from going further.
      e.CanExecute = true;
      e.Handled = true;
    }

    private void OnHelpExecute(object sender, ExecutedRoutedEventArgs e)
    {
      MessageBox.Show(HelpContent, "Справка");
    }
    #endregion

    public void AddActiveWorkspace(IMultiViewWorkspace workspace)
    {
      // Null is ignored. No existing workspace of the same type is looked for, unlike in
      // MenuItemExecute.
      if (workspace != null)
      {
        this.Workspaces.Add(workspace);
        this.SetActiveWorkspace(workspace);
      }
    }

    public WorkspaceType GetWorkspace<WorkspaceType>() where WorkspaceType : IMultiViewWorkspace
    {
      // Matches the exact type, so a workspace of a derived type is not returned. When none is
      // open, the cast of null gives null for a class type.
      return (WorkspaceType)this.Workspaces.FirstOrDefault(vm => vm.GetType().Equals(typeof(WorkspaceType)));
    }
  }
}
