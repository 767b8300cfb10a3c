/*
 * List view model for User records of one user system, where T and V choose the edit view model
 * and its view. The constructor fills the inherited records with a virtualizing collection backed
 * by a UsersProvider for the given system. The display name and record name are fixed captions.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DataAccess.Entities;
using DataAccess.Enums;
using Utilities.DataVirtualization;
using MethodicCreationLib.BaseViewModels;
using MethodicCreationLib.View;
using CommonLib;
using DataAccess.Providers;

namespace MethodicCreationLib.ViewModel
{
    public class vmUserList<T,V> : vmRecordList<User,viewUserList,T,V>
                                        where T : vmEditRecordBase<User,V>, new()
                                        where V : FrameworkElement, new()
    {
        #region Constructors

        public vmUserList(E_UserSystem userSystem)
             : base()
        {
            // A failure to create the provider is passed to UnknownException, and records is then
            // not assigned here.
            try
            {
                records = new VirtualizingCollection<User>(new UsersProvider(userSystem));
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }
        #endregion

        #region Properties

        public override string DisplayName
        {
            get { return "Учётные записи пользователей"; }
        }

        public override string RecordName
        {
            get { return "Учётная запись"; }
        }

        #endregion
    }
}
