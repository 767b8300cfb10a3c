using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Utilities.Helpers
{
    /// <summary> Построение выражений по именам свойств </summary>
    public static class ExpressionHelper
    {
        /// <summary> Выражение o => o.propertyName; null, если у T нет такого открытого свойства </summary>
        public static Expression<Func<T, TR>> BuildPropertyExpression<T, TR>(string propertyName)
        {
            PropertyInfo property = typeof(T).GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            if (property == null)
                return null;
            ParameterExpression parameter = Expression.Parameter(typeof(T), "o");
            Expression body = Expression.Property(parameter, property);
            if (body.Type != typeof(TR))
                body = Expression.Convert(body, typeof(TR));
            return Expression.Lambda<Func<T, TR>>(body, parameter);
        }
    }
}
