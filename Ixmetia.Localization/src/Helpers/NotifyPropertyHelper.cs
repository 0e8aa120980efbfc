using System.Collections.Generic;
using System.Linq.Expressions;

namespace Ixmetia.Localization.Helpers
{
    /// <summary>
    /// Provides property name from given expression
    /// </summary>
    public static class NotifyPropertyHelper
    {
        /// <summary>
        /// Dictionary containing already had property names
        /// </summary>
        private static readonly Dictionary<Expression, string> PropertyNames = new Dictionary<Expression, string>();

        /// <summary>
        /// Gets the name of the property from expression
        /// </summary>
        /// <typeparam name="T">Return type of expression</typeparam>
        /// <param name="expression">Expression to extract property name from</param>
        /// <returns>Name of the property</returns>
        public static string GetPropertyName<T>(Expression<System.Func<T>> expression)
        {
            if (expression == null) throw new System.ArgumentNullException("expression");

            // Expression does not override Equals, so keys compare by reference. A cached name is
            // found only when the same expression instance is passed again.
            if (!PropertyNames.ContainsKey(expression))
            {
                Expression body = expression.Body;

                // A value-type property converted to another type, e.g. () => (object)Count,
                // arrives wrapped in a UnaryExpression whose operand is the member access. Any
                // other body shape throws InvalidCastException.
                MemberExpression memberExpression = body as MemberExpression
                                                    ?? (MemberExpression)((UnaryExpression)body).Operand;

                PropertyNames.Add(expression, memberExpression.Member.Name);
            }

            return PropertyNames[expression];
        }

    }
}
