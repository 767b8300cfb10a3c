using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Utilities.MVVM
{
    /// <summary> Базовый класс модели представления: уведомление об изменении свойств </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        /// <summary> Отображаемое имя </summary>
        public virtual string DisplayName { get; protected set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary> Уведомление об изменении свойства, заданного выражением o => o.Property </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T, object>> property)
        {
            Expression body = property.Body;
            if (body is UnaryExpression)
                body = ((UnaryExpression)body).Operand;
            OnPropertyChanged(((MemberExpression)body).Member.Name);
        }

        public void Dispose()
        {
            OnDispose();
        }

        protected virtual void OnDispose()
        {
        }
    }
}
