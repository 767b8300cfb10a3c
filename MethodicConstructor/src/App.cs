/*
 * Starts the WPF application: a custom entry point creates App, hooks unhandled dispatcher
 * exceptions and runs it. On startup it resets a temporary folder and copies shared button styles
 * into control-library statics. It then registers each menu function with FunctionManager and
 * shows a login window. Only when the login view model reports success does it store the user,
 * build vmMain with a menu chosen from the user's rights and open the main window, whose close
 * request shuts the application down. MainViewModel and CurrentUser are static state read by view
 * models such as vmMethodicList, and both are null until login succeeds.
 */
using CommonLib;
using FunctionsManager.Functions;
using MethodicConstructor.Menu;
using MethodicConstructor.View;
using MethodicConstructor.ViewModel;
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using Microsoft.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Markup;

namespace MethodicConstructor
{
    public class App : Application
    {
        /// <summary>
        /// Assigned in loginViewModel_LoginSucceed and null before a successful login, so any code
        /// that opens workspaces through it must run after login.
        /// </summary>
        public static vmMain MainViewModel;
        /// <summary>
        /// Folder under the user's temp path. OnStartup deletes it with all its contents and
        /// recreates it on every start, so nothing placed there survives a restart.
        /// </summary>
        public static readonly string TempMatrixAutoFillFolder = String.Format("{0}\\CDTempMatrixAutoFillDir", Path.GetTempPath());
        /// <summary>
        /// Single shared dialog instances created during static initialization; properties such as
        /// the last chosen color or folder stay on the instance between uses.
        /// </summary>
        public static System.Windows.Forms.ColorDialog AppColorDialog = new System.Windows.Forms.ColorDialog();
        public static System.Windows.Forms.FolderBrowserDialog AppFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
        /// <summary>
        /// Assigned only in loginViewModel_LoginSucceed; the public property exposes it read-only
        /// and returns null before login.
        /// </summary>
        private static DataAccess.Entities.User currentUser = null;
        public static DataAccess.Entities.User CurrentUser { get { return currentUser; } }

        /// <summary>
        /// Runs once before the first App instance is created in Main, so the override is in place
        /// before any element exists. WPF otherwise formats bound numbers and dates as en-US;
        /// making the current culture's IETF tag the default Language makes bindings follow the
        /// user's regional format.
        /// </summary>
        static App()
        {
            // Define a default language for the whole application
            FrameworkElement.LanguageProperty.OverrideMetadata(
                    typeof(FrameworkElement),
                    new FrameworkPropertyMetadata(
                            XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // The recursive delete removes files left by an earlier run, and recreating the folder
            // afterwards guarantees it exists and is empty before the rest of startup.
            if (Directory.Exists(TempMatrixAutoFillFolder))
            {
                Directory.Delete(TempMatrixAutoFillFolder, true);
            }
            Directory.CreateDirectory(TempMatrixAutoFillFolder);

            // The base call raises the Startup event only after the temp folder is ready.
            base.OnStartup(e);

            // Styles are looked up by key in the ResourceLibrary dictionary and stored in static
            // properties of the control-library classes. This happens before the login window is
            // created, so popups and file selectors shown afterwards can read them.
            ControlLibrary.Popups.OkCancelView.OkButtonStyle = Utilities.Xaml.XamlUtilites.GetResource<Style>("ResourceLibrary;component/ResDictionary.xaml", "ConfirmBtnStyle");
            ControlLibrary.Popups.OkCancelView.CancelButtonStyle = Utilities.Xaml.XamlUtilites.GetResource<Style>("ResourceLibrary;component/ResDictionary.xaml", "CloseBtnStyle");
            ControlLibrary.FileControls.FileListSelector.SelectFolderButtonStyle = Utilities.Xaml.XamlUtilites.GetResource<Style>("ResourceLibrary;component/ResDictionary.xaml", "SmallOpenFolderBtnStyle");
            ControlLibrary.FileControls.FileListSelector.SelectFilesButtonStyle = Utilities.Xaml.XamlUtilites.GetResource<Style>("ResourceLibrary;component/ResDictionary.xaml", "SmallOpenFilesBtnStyle");
            ControlLibrary.FileControls.FileListSelector.ClearButtonStyle = Utilities.Xaml.XamlUtilites.GetResource<Style>("ResourceLibrary;component/ResDictionary.xaml", "SmallCloseBtnStyle");

            // Each VisualFunction pairs a factory that builds a fresh view model with display
            // metadata. WorkspaceType is set to the type the factory creates, so the two must be
            // changed together.
            VisualFunction vmMethodics = new VisualFunction(() => { return new vmMethodicList(); })
            {
                SystemName = "MethodicList",
                Name = "Методики",
                PathToSmallPic = new Uri("Images/16X16/methodics.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/methodics.png", UriKind.Relative),
                WorkspaceType = typeof(vmMethodicList)
            };
            FunctionManager.Register(vmMethodics);

            // CustomActionVisualFunction wraps a method from CustomActions instead of a view-model
            // factory and carries no WorkspaceType.
            CustomActionVisualFunction AddMethodics = new CustomActionVisualFunction(CustomActions.AddMethodic)
            {
                SystemName = "AddMethodic",
                Name = "Добавить",
                PathToSmallPic = new Uri("Images/16X16/add.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/add.png", UriKind.Relative)
            };
            FunctionManager.Register(AddMethodics);
            CustomActionVisualFunction ImportMethodics = new CustomActionVisualFunction(CustomActions.ImportMethodic)
            {
                SystemName = "ImportMethodic",
                Name = "Импортировать",
                PathToSmallPic = new Uri("Images/16X16/import.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/import.png", UriKind.Relative)
            };
            FunctionManager.Register(ImportMethodics);

            VisualFunction vmAnalisysTemplates = new VisualFunction(() => { return new vmAnalisysTemplateList(); })
            {
                SystemName = "AnalisysTemplateList",
                Name = "Шаблоны проведения анализа",
                PathToSmallPic = new Uri("Images/16X16/template.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/template.png", UriKind.Relative),
                WorkspaceType = typeof(vmAnalisysTemplateList)
            };
            FunctionManager.Register(vmAnalisysTemplates);

            CustomActionVisualFunction ImportTemplates = new CustomActionVisualFunction(CustomActions.AddAnalisysTemplate)
            {
                SystemName = "AddAnalisysTemplate",
                Name = "Импортировать",
                PathToSmallPic = new Uri("Images/16X16/import.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/import.png", UriKind.Relative)
            };
            FunctionManager.Register(ImportTemplates);

            // The user list uses E_UserSystem.MethodicConstructor, the same value the login view model receives
            // below.
            VisualFunction vmUsers = new VisualFunction(() => { return new MethodicCreationLib.ViewModel.vmUserList<MethodicCreationLib.ViewModel.vmConstructorUserEdit, MethodicCreationLib.View.viewConstructorUserEdit>(DataAccess.Enums.E_UserSystem.MethodicConstructor); })
            {
                SystemName = "Users",
                Name = "Пользователи",
                PathToSmallPic = new Uri("Images/16X16/user.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/user.png", UriKind.Relative),
                WorkspaceType = typeof(MethodicCreationLib.ViewModel.vmUserList<MethodicCreationLib.ViewModel.vmConstructorUserEdit, MethodicCreationLib.View.viewConstructorUserEdit>)
            };
            FunctionManager.Register(vmUsers);

            VisualFunction vmMethodicGroups = new VisualFunction(() => { return new MethodicCreationLib.ViewModel.vmMethodicGroups(); })
            {
                SystemName = "MethodicGroups",
                Name = "Группы методик",
                PathToSmallPic = new Uri("Images/16X16/methodicGroup.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/methodicGroup.png", UriKind.Relative),
                WorkspaceType = typeof(MethodicCreationLib.ViewModel.vmMethodicGroups)
            };
            FunctionManager.Register(vmMethodicGroups);

            VisualFunction vmMethodicCmptGroups = new VisualFunction(() => { return new MethodicCreationLib.ViewModel.vmMethodicCmptGroups(); })
            {
                SystemName = "MethodicCmptGroups",
                Name = "Совместимость методик",
                PathToSmallPic = new Uri("Images/16X16/compatibility.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/compatibility.png", UriKind.Relative),
                WorkspaceType = typeof(MethodicCreationLib.ViewModel.vmMethodicCmptGroups)
            };
            FunctionManager.Register(vmMethodicCmptGroups);

            VisualFunction vmFilterFunctions = new VisualFunction(() => { return new vmFilterFunctionList(); })
            {
                SystemName = "FilterFunctions",
                Name = "Функции фильтрации",
                PathToSmallPic = new Uri("Images/16X16/filter.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/filter.png", UriKind.Relative),
                WorkspaceType = typeof(vmFilterFunctionList)
            };
            FunctionManager.Register(vmFilterFunctions);

            VisualFunction vmMatrixAutoFill = new VisualFunction(() => { return new vmMatrixAutoFillFunctionList(); })
            {
                SystemName = "MatrixAutoFill",
                Name = "Автоматическое запонение матриц",
                PathToSmallPic = new Uri("Images/16X16/matrix.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/matrix.png", UriKind.Relative),
                WorkspaceType = typeof(vmMatrixAutoFillFunctionList)
            };
            FunctionManager.Register(vmMatrixAutoFill);

            VisualFunction vmEnumerableValues = new VisualFunction(() => { return new vmEnumerableValueList(); })
            {
                SystemName = "EnumerableValues",
                Name = "Значения тестов",
                PathToSmallPic = new Uri("Images/16X16/notepad.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/notepad.png", UriKind.Relative),
                WorkspaceType = typeof(vmEnumerableValueList)
            };
            FunctionManager.Register(vmEnumerableValues);

            VisualFunction vmBiomaterials = new VisualFunction(() => { return new vmBiomaterialList(); })
            {
                SystemName = "Biomaterials",
                Name = "Биоматериалы",
                PathToSmallPic = new Uri("Images/16X16/biomaterials.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/biomaterials.png", UriKind.Relative),
                WorkspaceType = typeof(vmBiomaterialList)
            };
            FunctionManager.Register(vmBiomaterials);

            // The login window is shown modeless, so OnStartup returns right after Show; the rest
            // of startup continues in the LoginSucceed handler.
            Window loginWindow = new Window();
            MethodicCreationLib.View.viewLogin _loginView = new MethodicCreationLib.View.viewLogin();
            // Passes the same E_UserSystem value as the user list registered above.
            MethodicCreationLib.ViewModel.vmLogin loginViewModel = new MethodicCreationLib.ViewModel.vmLogin(_loginView, DataAccess.Enums.E_UserSystem.MethodicConstructor);
            loginWindow.Title = loginViewModel.DisplayName;
            loginWindow.SizeToContent = SizeToContent.WidthAndHeight;
            // LoginSucceed is subscribed before the window is shown, so a success raised from the
            // view cannot be missed.
            loginViewModel.LoginSucceed += loginViewModel_LoginSucceed;
            loginWindow.Content = _loginView;
            // The handler is declared as null first so the anonymous method can refer to itself.
            // It unsubscribes before closing, leaving the view model with no reference to the
            // closed window. Under WPF's default shutdown mode, closing this window while no other
            // window is open ends the application.
            EventHandler handler = null;
            handler = delegate
            {
                loginViewModel.RequestClose -= handler;
                loginWindow.Close();
            };
            loginViewModel.RequestClose += handler;
            loginWindow.Show();
        }

        /// <summary>
        /// Stores the authenticated user and casts its numeric Rights to E_UserRights to pick the
        /// menu. It then opens the main window. MainViewModel is assigned here before any function
        /// that opens workspaces can run.
        /// </summary>
        private void loginViewModel_LoginSucceed(object sender, MethodicCreationLib.ViewModel.LoginSucceedEventArgs e)
        {
            currentUser = e.LoginUser;
            MainViewModel = new vmMain(MCUserMenu.createDefaultMenuForUserRights((DataAccess.Enums.E_UserRights)currentUser.Rights));
            Window win;
            // An OS major version of 6 or higher selects a RibbonWindow with a white background;
            // for example, 6.1 gives a RibbonWindow and 5.1 a plain Window.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                win = new RibbonWindow() { Background = System.Windows.Media.Brushes.White };
            }
            else
            {
                win = new Window();
            }
            // A binding, unlike a one-time copy, follows DisplayName whenever vmMain raises a
            // change notification for it.
            win.SetBinding(Window.TitleProperty, new Binding("DisplayName") { Source = MainViewModel });
            win.Content = MainViewModel.Content;
            // Same self-removing pattern as the login window, but Shutdown is called explicitly,
            // so closing the main view model ends the application whatever the shutdown mode.
            EventHandler handler = null;
            handler = delegate
            {
                MainViewModel.RequestClose -= handler;
                win.Close();
                Shutdown();
            };
            MainViewModel.RequestClose += handler;
            win.Show();
        }

        /// <summary>
        /// WPF needs the UI thread to be a single-threaded apartment; with a hand-written Main this
        /// attribute must stay.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            App app = new App();
            // Subscribed before Run, so exceptions thrown on the UI thread during startup and
            // login also reach the common handler.
            app.DispatcherUnhandledException += CommonLib.ExceptionViewer.ExceptionHandler.CatchUnhandledExceptions;
            // Run starts the dispatcher loop and raises Startup, which calls OnStartup; it returns
            // after Shutdown.
            app.Run();
        }
    }
}
