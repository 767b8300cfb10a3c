/*
 * Edits a User record with a second password field. PasswordConfirm holds the repeated password,
 * Password writes straight to the record, and PasswordConfirmOk compares the two for the view.
 * Saving is allowed only with a non-empty login and a password equal to the confirmation. It is
 * refused with a warning when another user of the same user system already has that login.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using DataAccess.Entities;
using MethodicCreationLib.BaseViewModels;

namespace MethodicCreationLib.ViewModel
{
    public class vmUserRecordEdit<T> : vmEditRecordBase<User,T>
            where T : FrameworkElement, new()
    {
        #region Fields
        private string passwordConfirm;
        #endregion

        #region Constructors
        public vmUserRecordEdit() : base()
        {
        }
        #endregion

        #region Opverrides
        public override void Initialize(User record, string recordName)
        {
            base.Initialize(record, recordName);
            if (record != null)
            {
                // The confirmation is preset to the stored password, so an existing record can be
                // saved without retyping it. Setting DataContext to null and back forces every
                // binding to re-read, since assigning the same object again would not refresh
                // them.
                passwordConfirm = record.Password;
                Content.DataContext = null;
                Content.DataContext = this;
            }
        }

        protected override bool OnSaveCanExecute(object obj)
        {
            bool bCanExecute = (record != null) &&
                               (!String.IsNullOrEmpty(record.Login)) &&
                               (!String.IsNullOrEmpty(record.Password)) &&
                               (record.Password.Equals(passwordConfirm));

            return bCanExecute;
        }

        protected override void OnSaveExecute(object obj)
        {
            // The record's own id is excluded, so re-saving a user with an unchanged login passes.
            // Example: editing user 4 with login admin is refused when user 9 of the same system
            // is also admin. Logins are compared exactly.
            bool bSaveRecord = !User.Exists(o => o.Login.Equals(record.Login) && 
                                                 o.UserSystem == record.UserSystem &&
                                                 !o.Id.Equals(record.Id));
            if (!bSaveRecord)
            {
                MessageBox.Show("Учётная запись с заданным именем пользователя уже существует. Задайте другое имя пользователя.",
                                "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                base.OnSaveExecute(obj);
            }
        }
        #endregion

        #region Properties

        public string PasswordConfirm 
        {
            get { return passwordConfirm; }
            set 
            { 
                passwordConfirm = value;
                OnPropertyChanged("PasswordConfirm");
                // PasswordConfirmOk depends on both fields, so each setter raises its change too.
                OnPropertyChanged("PasswordConfirmOk");
            }
        }
    
        public string Password 
        {
            get 
            {
                // Without a record an empty string is returned so the binding has a value.
                if (record == null) return "";
                return record.Password; 
            }
            set 
            {
                record.Password = value;
                OnPropertyChanged("Password");
                OnPropertyChanged("PasswordConfirmOk");
            }
        }
        
        public bool PasswordConfirmOk
        {
            get
            {
                if (record == null || String.IsNullOrEmpty(record.Password)) return false;

                return record.Password.Equals(passwordConfirm);
            }
        }

        #endregion
    }
}
