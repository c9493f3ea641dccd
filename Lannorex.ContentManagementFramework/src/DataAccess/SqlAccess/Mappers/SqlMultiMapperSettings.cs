/*
 * Records, per command and result set index, which entity property a multi-set row fills, an
 * optional back property and a compiled matching predicate, for CmsBaseSqlEntityDeepDataMapper to
 * look up. Registrations are parsed from expression trees that call a method whose generic
 * definition is in SqlMultiMapperSettings.MultiMapMethodInfos. Keys are "cms_sp_" plus the entity
 * and parameter type names, an underscore and the index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lannorex.DomainFramework.Domain;
using System.Linq.Expressions;
using FastReflectionLib;
using System.Collections.ObjectModel;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
	internal class SqlMultiMapperSettings<TEntity>
	{
		readonly Dictionary<string, MappingProperty> _properties;

		/// <summary>
		/// When true, the mapper builds the root entity from result set 0 instead of looking up a
		/// mapping for it.
		/// </summary>
		public bool FirstSetIsEntity { get; set; }

		public void AddPropertyIndex<TParameter>(int index,
			Expression<Func<TEntity, object>> expression)
		{
			AddPropertyIndex<TParameter>(index, expression.Body);
		}

		/// <summary>
		/// Accepts only a method call expression; any other node, an unlisted method or an argument
		/// count other than three or four throws ArgumentOutOfRangeException.
		/// </summary>
		private void AddPropertyIndex<TParameter>(int index, Expression expression)
		{
			switch (expression.NodeType)
			{
				case ExpressionType.Call:
					{
						var call = (MethodCallExpression)expression;
						if (!SqlMultiMapperSettings.MultiMapMethodInfos.Value.Contains(
							call.Method.GetGenericMethodDefinition().MethodHandle.Value))
						{
							throw new ArgumentOutOfRangeException("expression");
						}

						var arguments = new List<Expression>(call.Arguments);
						arguments[0] = Expression.Convert(Expression.Constant(null), typeof(IEntityObject));
						
						// The last argument wraps the matching lambda, whose parameters and body
						// are read by reflection; the call's first argument, the outer entity
						// parameter, is appended as a third parameter.
						var lambdaBody = ((UnaryExpression)call.Arguments.Last()).Operand;
						var lambdaParameters = ((IEnumerable<ParameterExpression>)lambdaBody.GetType().GetProperty("Parameters").FastGetValue(lambdaBody)).ToList();
						lambdaParameters.Add((ParameterExpression)call.Arguments[0]);
						var lambdaBodyExpression = (Expression)lambdaBody.GetType().GetProperty("Body").FastGetValue(lambdaBody);
						var lambda = Expression.Lambda(lambdaBodyExpression, lambdaParameters);

						// The predicate is wrapped so each object argument is converted to its
						// declared type before the invoke, which requires the matching lambda to
						// take exactly two parameters to fit Func<object, object, object, bool>.
						var funcArray = lambdaParameters
							.Select(
								x => Expression.Parameter(typeof(object), x.Name))
							.ToArray();
						var convertList = lambdaParameters
							.Zip(funcArray,
								(a, b) => Expression.Convert(b, a.Type))
							.ToList();
						var func =
							Expression.Lambda<Func<object, object, object, bool>>(
								Expression.Invoke(lambda, convertList), funcArray)
							.Compile();

						// The call's second generic argument is the type of registered entities
						// that rows are matched against.
						var listEntityType = call.Method.GetGenericArguments()[1];
						// Three arguments register no back property; with four, the third argument
						// names the back property.
						switch (arguments.Count)
						{
							case 3:
								AddReader<TParameter>(call.Arguments[1], Expression.Constant(null), func, index, listEntityType);
								break;
							case 4:
								AddReader<TParameter>(call.Arguments[1], arguments[2], func, index, listEntityType);
								break;
							default:
								throw new ArgumentOutOfRangeException("expression");
						}
						break;
					}
				default:
					throw new ArgumentOutOfRangeException("expression");
			}
		}

		/// <summary>
		/// Registers each argument of an anonymous object expression at consecutive indexes; e.g.
		/// startIndex 1 with two arguments registers indexes 1 and 2.
		/// </summary>
		public void AddProperties<TParameter>(Expression<Func<TEntity, object>> propertyExpression, int startIndex = 0)
		{
			if (propertyExpression.Body.NodeType != ExpressionType.New)
			{
				throw new ArgumentOutOfRangeException("propertyExpression");
			}
			var newExpr = (NewExpression)propertyExpression.Body;
			ReadOnlyCollection<Expression> arguments = newExpr.Arguments;
			for (int i = 0; i < arguments.Count; i++)
			{
				AddPropertyIndex<TParameter>(i + startIndex, arguments[i]);
			}
		}

		internal void SetProperty(string sp, int index, MappingProperty property)
		{
			_properties[GetKey(sp, index)] = property;
		}

		internal MappingProperty GetProperty(string sp, int index)
		{
			var key = GetKey(sp, index);
			return _properties.ContainsKey(key) ? _properties[key] : null;
		}

		/// <summary>
		/// True when any index is registered for this entity and parameter pair, found by prefix
		/// match on the key with an empty index.
		/// </summary>
		internal bool IsRegisteredForParameter<TParameter>()
		{
			var sp = GetCommandName<TEntity, TParameter>();
			return _properties.Any(p => p.Key.StartsWith(GetKey(sp, null)));
		}

		private string GetCommandName<T, T1>()
		{
			// E.g. entity Article with parameter ArticleFilter gives cms_sp_ArticleArticleFilter.
			return string.Format("cms_sp_{0}{1}", typeof(T).Name, typeof(T1).Name);
		}

		private void AddReader<TParameter>(Expression propertyExpression, Expression backPropertyExpression, Func<object, object, object, bool> keyMatching, int index, Type listEntityType)
		{
			// Registering the same command and index again replaces the earlier mapping.
			_properties[GetKey(GetCommandName<TEntity, TParameter>(), index)] =
				new MappingProperty
				{
					Property = ExpressionExtensions.PropertyInfo(((LambdaExpression)((UnaryExpression)propertyExpression).Operand).Body),
					BackProperty = backPropertyExpression.NodeType == ExpressionType.Constant 
						? null 
						: ExpressionExtensions.PropertyInfo(((LambdaExpression)((UnaryExpression)backPropertyExpression).Operand).Body),
					Matching = keyMatching,
					ListEntityType = listEntityType
				};
		}

		/// <summary>
		/// Must keep the same format as the mapper's key, so GetProperty finds registrations by
		/// command name and index.
		/// </summary>
		private static string GetKey(string sp, int? index)
		{
			return string.Format("{0}_{1}", sp, index);
		}

		public SqlMultiMapperSettings()
		{
			_properties = new Dictionary<string, MappingProperty>();
		}
	}
}
