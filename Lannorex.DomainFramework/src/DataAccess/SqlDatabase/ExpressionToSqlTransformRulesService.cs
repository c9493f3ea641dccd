/*
 * Maps LINQ expression nodes, method calls and member accesses to SQL text templates whose
 * placeholders ({left}, {right}, {operand}, {object}, {parameters[n]}, {value}) are filled
 * elsewhere, sometimes paired with a formatting service. Node types are looked up by dictionary
 * key. Methods, members and formatters are matched by ordered lists of predicate functions where
 * the first non-null result wins, so list order sets precedence. All tables are static and shared
 * by every instance, and the class holds no per-instance state.
 */
namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Linq.Expressions;
  using System.Reflection;

  using Common;
  using DataAccess.SqlDatabase.Formatters;

  using Domain;

  internal class ExpressionToSqlTransformRulesService : IExpressionToSqlTransformRulesService
      {
          /// <summary>
          /// Logical operands are wrapped in parentheses so nested conditions keep their grouping,
          /// while comparisons are not. ExclusiveOr has no direct counterpart here and is spelled
          /// out as two AND NOT branches joined by OR. Each lookup of a node type returns the same
          /// TemplateResult instance.
          /// </summary>
          private static readonly Dictionary<ExpressionType, TemplateResult> _templates =
              new Dictionary<ExpressionType, TemplateResult>
              {
                  {ExpressionType.Convert, new TemplateResult { Template = "{operand}" }},
                  {ExpressionType.OrElse, new TemplateResult { Template = "({left}) OR ({right})" }},
                  {ExpressionType.And, new TemplateResult { Template = "({left}) AND ({right})" }},
                  {ExpressionType.AndAlso, new TemplateResult { Template = "({left}) AND ({right})" }},
                  {ExpressionType.ExclusiveOr, new TemplateResult { Template = "(({left}) AND NOT ({right})) OR (({right}) AND NOT ({left}))" }},
                  {ExpressionType.Not, new TemplateResult { Template = "NOT ({operand})" }},
                  {ExpressionType.LessThan, new TemplateResult { Template = "{left} < {right}" }},
                  {ExpressionType.LessThanOrEqual, new TemplateResult { Template = "{left} <= {right}" }},
                  {ExpressionType.GreaterThan, new TemplateResult { Template = "{left} > {right}" }},
                  {ExpressionType.GreaterThanOrEqual, new TemplateResult { Template = "{left} >= {right}" }},
                  {ExpressionType.Equal, new TemplateResult { Template = "{left} = {right}", FormattingService = new EqualsFormattingService()}},
                  {ExpressionType.NotEqual, new TemplateResult { Template = "{left} != {right}", FormattingService = new NotEqualsFormattingService()}},
                  {ExpressionType.Negate, new TemplateResult { Template = "-({operand})" }},
                  {ExpressionType.Add, new TemplateResult { Template = "{left} + {right}" }},
                  {ExpressionType.Subtract, new TemplateResult { Template = "{left} - {right}" }},
                  {ExpressionType.Divide, new TemplateResult { Template = "({left}) / ({right})" }},
                  {ExpressionType.Multiply, new TemplateResult { Template = "({left}) * ({right})" }},
                  {ExpressionType.Power, new TemplateResult { Template = "POWER({left}, {right})" }},
                  {ExpressionType.Modulo, new TemplateResult { Template = "({left}) % ({right})" }},
                  {
                      ExpressionType.Constant,
                      new TemplateResult
                      {
                          Template = "{value}",
                          FormattingService = new ConstantFormattingService()
                      }
                  },
                  {ExpressionType.NewArrayInit, new TemplateResult { Template = "({})" }}
              };

          /// <summary>
          /// Order matters. The first entry matches any method named Equals on any type. String
          /// Contains is listed before the IEnumerable entry; because string implements
          /// IEnumerable, that order keeps string Contains as LIKE rather than IN. The last entry
          /// covers the static Enumerable.Contains, where parameters[0] is the source sequence and
          /// parameters[1] the item.
          /// </summary>
          private static readonly List<Func<MethodInfo, TemplateResult>> _methodTemplates =
              new List<Func<MethodInfo, TemplateResult>>
              {
                  (p) => (p.Name == "Equals" ? new TemplateResult { Template = "{object} = {parameters[0]}" } : null),
                  MethodInfoGenerator<DateTime>("AddDays", "DATEADD (DAY, {parameters[0]}, {object})"),
                  MethodInfoGenerator<DateTime>("AddMonths", "DATEADD (MONTH, {parameters[0]}, {object})"),
                  MethodInfoGenerator<DateTime>("AddYears", "DATEADD (YEAR, {parameters[0]}, {object})"),
                  MethodInfoGenerator<string>(
                      "Contains", "{object} LIKE '%' + {parameters[0]} + '%' ESCAPE '\\'", LikeFormattingService.Instance),
                  MethodInfoGenerator<string>(
                      "StartsWith",
                      "{object} LIKE {parameters[0]} + '%' ESCAPE '\\'",
                      LikeFormattingService.Instance),
                  MethodInfoGenerator<string>(
                      "EndsWith",
                      "{object} LIKE '%' + {parameters[0]} ESCAPE '\\'",
                      LikeFormattingService.Instance),
                  (p) => (typeof(System.Collections.IEnumerable).IsAssignableFrom(p.DeclaringType) && p.Name == "Contains" ? new TemplateResult { Template = "{parameters[0]} IN ({object})" } : null),
                  (p) => (typeof(Enumerable).IsAssignableFrom(p.DeclaringType) && p.Name == "Contains" ? new TemplateResult { Template = "{parameters[1]} IN ({parameters[0]})" } : null)
              };

          /// <summary>
          /// HasValue on a nullable becomes IS NOT NULL, and Value passes the column through
          /// unchanged. The Length check is true for members declared on string or any type string
          /// derives from.
          /// </summary>
          private static readonly List<Func<MemberInfo, string>> _memberTemplates =
              new List<Func<MemberInfo, string>>
              {
                  (p) => (p.DeclaringType.IsNullable() && p.Name == "HasValue" ? "{object} IS NOT NULL" : null),
                  (p) => (p.DeclaringType.IsNullable() && p.Name == "Value" ? "{object}" : null),
                  (p) => (p.DeclaringType.IsAssignableFrom(typeof(string)) && p.Name == "Length" ? "LEN({object})" : null)
              };

          /// <summary>
          /// Because &amp;&amp; binds before ||, the first entry returns the member formatter for
          /// every bool? expression. For bool it does so only when the expression is a member
          /// access other than Nullable HasValue. The second entry is therefore reached only by
          /// non-member bool expressions.
          /// </summary>
          private static readonly List<Func<Expression, IFormattingService>> _expressionFormatters =
              new List<Func<Expression, IFormattingService>>
              {
                  (p) => (p.NodeType == ExpressionType.MemberAccess && !(((MemberExpression) p).Member.DeclaringType.IsNullable() && ((MemberExpression) p).Member.Name == "HasValue") && p.Type == typeof(bool) || p.Type == typeof(bool?) ? new BooleanMemberExpressionFormattingService() : null),
                  (p) => (p.Type == typeof(bool) || p.Type == typeof(bool?) ? new BooleanExpressionFormattingService() : null)
              };

    public TemplateResult GetExpressionTemplate(Expression expression)
    {
      // Returns null for node types absent from the table, such as Call or MemberAccess.
      return _templates.ContainsKey(expression.NodeType) ? _templates[expression.NodeType] : null;
    }

          public TemplateResult GetMethodTemplate(MethodInfo methodInfo)
          {
              // Select is lazy, so FirstOrDefault stops at the first predicate that matches. The
              // result is null when no predicate matches.
              return
                  _methodTemplates.Select(p => p(methodInfo))
                      .FirstOrDefault(p => p != null);
          }

          public string GetMemberTemplate(MemberInfo memberInfo)
          {
              // An empty template counts as no match, the same as null.
              return
                  _memberTemplates.Select(p => p(memberInfo))
                      .FirstOrDefault(p => !string.IsNullOrEmpty(p));
          }

          public IFormattingService GetExpressionFormatter(Expression expression)
          {
              // Returns null for expressions whose type is neither bool nor bool?.
              return
                  _expressionFormatters.Select(p => p(expression))
                      .FirstOrDefault(p => p != null);
          }

          /// <summary>
          /// Matches on the exact declaring type and method name only, ignoring parameter types.
          /// Every overload of that name, such as string.Contains(char), therefore gets the same
          /// template.
          /// </summary>
          private static Func<MethodInfo, TemplateResult> MethodInfoGenerator<T>(string name, string template, IFormattingService formattingService = null)
    {
              return
                  (p) =>
                      (p.DeclaringType == typeof (T) && p.Name == name
                          ? new TemplateResult { Template = template, FormattingService = formattingService }
                          : null);
    }
  }
}
