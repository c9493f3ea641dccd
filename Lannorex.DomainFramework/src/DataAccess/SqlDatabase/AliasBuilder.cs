/*
 * Derives table aliases and nested related-property descriptions from navigation expressions such
 * as p.Site.Group. Both walks strip casts first and then recurse toward the lambda parameter
 * through MemberExpression.Expression. BuildRelatedProperty calls BuildAlias with the fixed
 * default "p" at each level.
 */
using System.Linq.Expressions;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Псевдонимы таблиц для навигационных свойств: p.Site.Group дает "p_Site_Group".
    /// </summary>
    internal static class AliasBuilder
    {
        /// <summary>
        /// Псевдоним таблицы, к которой относится выражение; для параметра лямбды - псевдоним по умолчанию.
        /// </summary>
        public static string BuildAlias(Expression expression, string defaultAlias)
        {
            // Casts are removed so that a member reached through a Convert node, like the one
            // ParameterRebinder inserts, gets the same alias as a plain member read.
            expression = StripConvert(expression);
            var member = expression as MemberExpression;
            if (member == null)
            {
                return defaultAlias;
            }
            var parentAlias = BuildAlias(member.Expression, defaultAlias);
            // For p.Site.Group with default "p", p gives "p", then "p_Site", then "p_Site_Group".
            // With an empty or null default the leading part is dropped, giving "Site_Group".
            return string.IsNullOrEmpty(parentAlias) ? member.Member.Name : parentAlias + "_" + member.Member.Name;
        }

        /// <summary>
        /// Связанное свойство для навигационного выражения (p.Site или p.Site.Group) с вложенными
        /// связями; для параметра лямбды - null.
        /// </summary>
        public static RelatedProperty BuildRelatedProperty(Expression expression)
        {
            return BuildRelatedProperty(expression, null);
        }

        /// <summary>
        /// Builds from the innermost member outward. For p.Site.Group it first makes Group (alias
        /// "p_Site_Group"), then Site (alias "p_Site") holding Group as its child, and returns Site
        /// once the parameter is reached. A bare parameter returns the null child.
        /// </summary>
        private static RelatedProperty BuildRelatedProperty(Expression expression, RelatedProperty child)
        {
            expression = StripConvert(expression);
            var member = expression as MemberExpression;
            if (member == null)
            {
                return child;
            }
            var relatedProperty = new RelatedProperty
            {
                PropertyName = member.Member.Name,
                PropertyType = member.Type,
                Alias = BuildAlias(member, "p")
            };
            if (child != null)
            {
                relatedProperty.RelatedProperties.Add(child);
            }
            return BuildRelatedProperty(member.Expression, relatedProperty);
        }

        private static Expression StripConvert(Expression expression)
        {
            while (expression != null && (expression.NodeType == ExpressionType.Convert || expression.NodeType == ExpressionType.ConvertChecked))
            {
                expression = ((UnaryExpression)expression).Operand;
            }
            return expression;
        }
    }
}
