/*
 * Login dialog view model that checks a typed login and password against stored users of one user
 * system. The constructor binds the view to this instance and picks the title from the system
 * kind. LoginCommand runs the check only when both fields are filled. On success it raises
 * LoginSucceed with the found user and then closes the workspace. Every failure path shows a
 * message box and returns without raising the event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using DataAccess.Entities;
using Utilities.MVVM;
using MethodicCreationLib.View;
using DataAccess.Enums;

namespace MethodicCreationLib.ViewModel
{
    /// <summary>
    /// Модель представления ввода пользователя при входе в систему
    /// </summary>
    public class vmLogin : WorkspaceViewModel
    {
        //-------- Private's Fields ---------------------

        private string login;
        private string password;
        private string displayName;
        /// <summary>
        /// Defaults to MethodicPublicator, so the parameterless constructor looks up publisher
        /// accounts.
        /// </summary>
        private E_UserSystem userSystem = E_UserSystem.MethodicPublicator;

        //-------- Constructors -------------------

        public vmLogin()
        {
            // Creates its own view and binds it to this instance; the view is not kept in a field.
            try
            {
                viewLogin view = new viewLogin();
                view.DataContext = this;
            }
            catch (Exception ex)
            {
                // Exceptions are handed to a new CommonLib.UnknownException and are not rethrown
                // here.
                new CommonLib.UnknownException(ex);
            }
        }

        /// <summary>
        /// The caller supplies the view to bind. Any system other than MethodicConstructor gets the
        /// publication title.
        /// </summary>
        public vmLogin(viewLogin view, E_UserSystem userSystem)  
        {
            try
            {
                view.DataContext = this;
                this.userSystem = userSystem;
                if (userSystem == E_UserSystem.MethodicConstructor)
                    displayName = "Вход в систему создания методик";
                else
                    displayName = "Вход в систему публикации методик";
            }
            catch (Exception ex)
            {
                new CommonLib.UnknownException(ex);
            }
        }

        //-------- Properties's ---------------------

        /// <summary>
        /// Заголовок диалогового окна.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            // The setter writes to the base property, not to the field the getter reads.
            protected set { base.DisplayName = value; }
        }

        public string Login
        {
            get { return login; }
            set { login = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        //-------- Events ---------------------

        public event EventHandler<LoginSucceedEventArgs> LoginSucceed;

        //-------- LoginCommand --------------------

        /// <summary>
        /// Комманда ответа программы на получение информации о щёлкании пользователем по кнопке LoginButton
        /// Проводит проверку введённой информации. Сообщает об ошибках. При отсутствии ошибок завершает работу модели представления.
        /// Информация о пользователе прошедшем авторизацию передаётся в событии LoginSucceed.
        /// </summary>
        /// <returns> Комманда</returns>
        public ObjectRelayCommand LoginCommand
        {
            // Each read builds a new command bound to the current instance.
            get { return new ObjectRelayCommand(OnLoginExecute, OnLoginCanExecute); }
        }
        protected void OnLoginExecute(object obj)
        {
            try
            {
                IList<User> users = null;
                try
                {
                    // Matches on exact login text and on the stored UserSystem, compared as the
                    // enum's int, so one login may exist once per system.
                    users = User.Find(o=> login.Equals(o.Login) && o.UserSystem==(int)userSystem);
                }
                catch (Exception ex)
                {
                    // After a database error users stays null, so the not-found message below is
                    // shown as well.
                    MessageBox.Show(string.Format("Произошла ошибка при подключении к базе данных: {0}", ex.Message));
                }

                // Null and zero matches are treated alike. More than one match is rejected rather
                // than picking one, and the password is compared only when exactly one user is
                // found.
                if ((users == null) || (users.Count==0))
                {
                    MessageBox.Show("Пользователя с таким именем не найдено. Проверьте правильность введённых данных.", "Вход не возможен");
                    return;
                }
                else if (users.Count > 1)
                {
                    MessageBox.Show("Найдено несколько пользователей с указанным именем. Ошибка в базе данных. Обратитесь к администратору.", "Вход не возможен");
                    return;
                }
                else if (!password.Equals(users[0].Password))
                {
                    MessageBox.Show("Введённый пароль неверен. Проверьте правильность введённых данных.", "Вход не возможен");
                    return;
                }

                // The event is raised before the close, so subscribers receive the user while the
                // workspace is still open.
                if (LoginSucceed != null) LoginSucceed(this,new LoginSucceedEventArgs(users[0]));
                this.CloseCommand.Execute(null);
            }
            catch (Exception ex)
            {
                new CommonLib.UnknownException(ex);
            }

        }

        protected bool OnLoginCanExecute(object obj)
        {
            // Empty or null text in either field disables the command.
            return !(string.IsNullOrEmpty(login)) && !(string.IsNullOrEmpty(password));
        }
    }

    /// <summary>
    /// Информация о событии успешного входа в систему
    /// </summary>
    public class LoginSucceedEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor; the property has no setter.
        /// </summary>
        private User loginUser;

        /// <summary>
        /// Пользователь прошедший вход в систему
        /// </summary>
        public User LoginUser { get => loginUser; }

        /// <param name="user">Пользователь прошедший вход в систему</param>
        public LoginSucceedEventArgs(User user) => loginUser = user;
    }
}
