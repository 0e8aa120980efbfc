using System.Linq.Expressions;

namespace Ixmetia.Localization.Helpers
{
    /// <summary>
    /// Provides property name from given expression
    /// </summary>
    public static class NotifyPropertyHelper
    {
        /// <summary>
        /// Gets the name of the property from expression
        /// </summary>
        /// <typeparam name="T">Return type of expression</typeparam>
        /// <param name="expression">Expression to extract property name from</param>
        /// <returns>Name of the property</returns>
        public static string GetPropertyName<T>(Expression<System.Func<T>> expression)
        {
            if (expression == null) throw new System.ArgumentNullException("expression");

            // Expression does not override Equals, so keys would compare by reference; the name
            // is read from the expression each time instead of being stored.
            Expression body = expression.Body;

            // A value-type property converted to another type, e.g. () => (object)Count,
            // arrives wrapped in a UnaryExpression whose operand is the member access. Any
            // other body shape throws InvalidCastException.
            MemberExpression memberExpression = body as MemberExpression
                                                ?? (MemberExpression)((UnaryExpression)body).Operand;

            return memberExpression.Member.Name;
        }

    }
}
