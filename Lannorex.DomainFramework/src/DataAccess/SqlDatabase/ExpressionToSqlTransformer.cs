namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
	using System;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Collections.Generic;
	using System.Linq.Expressions;

	using Lannorex.DomainFramework.Common;
	using Lannorex.DomainFramework.Domain;

	/// <summary>
	/// Предоставляет возможность преобразовывать запросы в виде <see cref="Expression"/> в строку sql- запроса. 
	/// </summary>
	internal class ExpressionToSqlTransformer
	{
		/// <summary>
		/// Supplies the SQL templates and formatters for expression nodes, members and methods.
		/// </summary>
		private readonly IExpressionToSqlTransformRulesService _rulesService;
		private readonly IEntityToSqlMappingService _mappingService;
		/// <summary>
		/// The single lambda parameter of every compiled getter. At run time it receives the filter
		/// lambda itself, so getters re-read captured values from the tree rather than from values
		/// frozen here.
		/// </summary>
		private readonly ParameterExpression _parameter;
		private readonly string _defaultAlias;

		/// <summary>
		/// Создает экземпляр класса <see cref="ExpressionToSqlTransformer"/>.
		/// </summary>
		public ExpressionToSqlTransformer(IExpressionToSqlTransformRulesService rulesService, IEntityToSqlMappingService mappingService, string defaultAlias)
		{
			// The rules and mapping services are stored without checks. A null here fails only
			// when the first expression is visited.
			_rulesService = rulesService;
			_mappingService = mappingService;
			// Typed as object because each accessor chain starts by converting this parameter to
			// LambdaExpression.
			_parameter = Expression.Parameter(typeof(object), "p");
			_defaultAlias = defaultAlias;
		}

		/// <summary>
		/// Возвращает строку, которая является результатом преобразования выражения.
		/// </summary>
		/// <param name="expression">Выражение.</param>
		/// <returns>Строку, которая является результатом преобразования выражения.</returns>
		public SqlQueryInfo GetWhereSqlFromExpression<T>(Expression<Func<T, bool>> expression)
		{
			// Основная проблема при формировании ограничивающего выражения в том, что необходимо проверять 
			// роль ограничивающего выражения в качестве строковой конастанты. Дело в том, что ограничивающего
			// выражение может в некоторых случаях само по себе являться строковой константой. Это необходимо
			// для того, чтобы правильно формировать такие запросы как IS NULL или IS NOT NULL, но отрицательным
			// эффектом такого решения является то, что строковые константы необходимо экранировать в любом
			// случае, вне зависимости от роли выражения. На данном этапе строковые константы экранируются только
			// при условии, что они не являются ограничивающими выражениями.
						
			// Генерируем выражение, ссылающееся на главный параметр.
			Expression memberAcessorExpression =
				Expression.Property(Expression.Convert(_parameter, typeof(LambdaExpression)), "Body");

			// Генерируем список SQL-параметров.
			List<SqlParameterInfo> sqlParameters = new List<SqlParameterInfo>();

			// Генерируем стек, в котором содержатся форматировщики.
			Stack<IFormattingService> formattersStack = new Stack<IFormattingService>();
			
			// Создаем обьект, в котором будут содержатся связанные свойтва (связанные с фильтрующим запросом).
			RelatedPropertyCollection relatedProperties = new RelatedPropertyCollection();

			// Выполняем обход.
			string sql = VisitExpression<T>(expression.Body, memberAcessorExpression, sqlParameters, formattersStack, relatedProperties, null);

			// Возвращаем sql запрос.
			return new SqlQueryInfo
			{
				Query = sql,
				Parameters = sqlParameters,
				RelatedProperties = relatedProperties,
			};
		}

		/// <summary>
		/// Выполняет обход иерархии выражений с целью преобразования в строку, содержащую sql запрос.
		/// </summary>
		/// <typeparam name="T">Тип сущности.</typeparam>
		/// <param name="expression">Обрабатываемое выражение.</param>
		/// <param name="acessorExpression">Выражение, которое получает доступ к текущему выражению.</param>
		/// <param name="sqlParameters">Аккумулируемый параметр, необходимый для формирования запроса.</param>
		/// <param name="formattersStack">Стек форматировщиков. Очередной форматировщик добавляется на вершину стека.</param>
		/// <returns>Строку, сформированную для текущего выражения после обхода.</returns>
		private string VisitExpression<T>(Expression expression, Expression acessorExpression, IList<SqlParameterInfo> sqlParameters, Stack<IFormattingService> formattersStack, RelatedPropertyCollection relatedProperties, ExpressionType? parentExpressionType)
		{
			// The template is fetched for every node kind, but only the unary, binary and constant
			// visitors use it.
			TemplateResult expressionTemplate = _rulesService.GetExpressionTemplate(expression);
			string expressionSql;
			// Выполняем обход.
			if (expression is UnaryExpression)
			{
				// Each visitor receives the accessor that leads from the root lambda to this node.
				// That path is later compiled into parameter getters.
				expressionSql = VisitUnaryExpression<T>(expressionTemplate, (UnaryExpression)expression, acessorExpression, sqlParameters, formattersStack, relatedProperties, parentExpressionType);
			}
			else if (expression is BinaryExpression)
			{
				expressionSql = VisitBinaryExpression<T>(expressionTemplate, (BinaryExpression)expression, acessorExpression, sqlParameters, formattersStack, relatedProperties, parentExpressionType);
			}
			else if (expression is ConstantExpression)
			{
				// Constants are inlined into the SQL text as literals, not turned into parameters.
				expressionSql = VisitConstantExpression(expressionTemplate, (ConstantExpression)expression, formattersStack, parentExpressionType);
			}
			else if (expression is MemberExpression)
			{
				// A member either maps to a column, when it is rooted at the lambda parameter, or
				// becomes a named SQL parameter, when it is a captured value.
				expressionSql = VisitMemberExpression<T>((MemberExpression)expression, acessorExpression, sqlParameters, formattersStack, relatedProperties, parentExpressionType);
			}
			else if (expression is MethodCallExpression)
			{
				expressionSql = VisitMethodCallExpression<T>((MethodCallExpression)expression, acessorExpression, sqlParameters, formattersStack, relatedProperties, parentExpressionType);
			}
			else if (expression is NewArrayExpression)
			{
				expressionSql = VisitNewArrayExpression<T>((NewArrayExpression)expression, acessorExpression, sqlParameters, formattersStack, relatedProperties, parentExpressionType);
			}
			else if (expression is InvocationExpression)
			{
				expressionSql = VisitInvocationExpression<T>((InvocationExpression)expression, acessorExpression, sqlParameters, formattersStack, relatedProperties, parentExpressionType);
			}
			else
			{
				// Any node kind not listed above stops the whole conversion.
				throw new NotSupportedException(string.Format("Expression \"{0}\" is'n supported", expression));
			}

			// Применяем собаный форматер.
			IFormattingService customFormatter = _rulesService.GetExpressionFormatter(expression);
			// The custom formatter runs after the child SQL is built and receives the parent node
			// type. A formatter can therefore rewrite the finished fragment, for example turning
			// "= NULL" into "IS NULL".
			return customFormatter != null ? customFormatter.FormatObject(expressionSql, parentExpressionType).ToString() : expressionSql;
		}

		/// <summary>
		/// Генерируется, когда мы обращаемся к замыканию(closure).
		/// <code>
		/// var enteredUserName = "user";
		/// Expression<Func<User, bool>> expression = user => user.Login == enteredUserName;
		/// </code>
		/// </summary>
		private string VisitInvocationExpression<T>(InvocationExpression expression, Expression acessorExpression, IList<SqlParameterInfo> sqlParameters, Stack<IFormattingService> formattersStack, RelatedPropertyCollection relatedProperties, ExpressionType? parentExpressionType)
		{
			// Инициализируем выражение, используемое для получение доступа к данному выражению.
			Expression childExpressionAcessor = Expression.Convert(acessorExpression, typeof(InvocationExpression));
			// Обновляем метод доступа к дочернему выражению.
			childExpressionAcessor = Expression.Property(childExpressionAcessor, "Expression");
			// Обновляем выражение, используемое для получения методов выражения.
			childExpressionAcessor = Expression.Convert(childExpressionAcessor, typeof(LambdaExpression));
			// Обновлем выражение используемое для преобразования дочернего выражения. 
			childExpressionAcessor = Expression.Property(childExpressionAcessor, "Body");
			// Выполняем обход.
			return VisitExpression<T>(((LambdaExpression)expression.Expression).Body,
				childExpressionAcessor,
				sqlParameters,
				formattersStack,
				relatedProperties,
				parentExpressionType);
		}

		/// <summary>
		/// Substitutes the operand SQL into the "{operand}" placeholder. The unary node type is
		/// passed down as the parent, so child formatters know they sit under this operator.
		/// </summary>
		private string VisitUnaryExpression<T>(TemplateResult template, UnaryExpression expression, Expression acessorExpression, IList<SqlParameterInfo> sqlParameters, Stack<IFormattingService> formattersStack, RelatedPropertyCollection relatedProperties, ExpressionType? parentExpressionType)
		{
			// Инициализируем выражение, используемое для получение доступа к данному выражению.
			Expression childExpressionAcessor = Expression.Convert(acessorExpression, typeof(UnaryExpression));
			// Обновляем метод доступа к дочернему выражению.
			childExpressionAcessor = Expression.Property(childExpressionAcessor, "Operand");
			// Генерируем стек форматировщиков для дочернего выражения.
			var newFormattersStack = AddFormatter(template.FormattingService, formattersStack);
			// Проверяем нужно ли добавить форматировщик элемента.
			return template.Template.Replace(
				"{operand}",
				VisitExpression<T>(expression.Operand, childExpressionAcessor, sqlParameters, newFormattersStack, relatedProperties,
				expression.NodeType));
		}

		/// <summary>
		/// Генерируеться, когда мы обращаемся к бинарному выражению.
		/// </summary>
		private string VisitBinaryExpression<T>(TemplateResult template, BinaryExpression expression, Expression acessorExpression, IList<SqlParameterInfo> sqlParameters, Stack<IFormattingService> formattersStack, RelatedPropertyCollection relatedProperties, ExpressionType? parentExpressionType)
		{
			// Инициализируем выражение, используемое для получения доступа к данному выражению.
			Expression childExpressionAcessor = Expression.Convert(acessorExpression, typeof(BinaryExpression));
			// Обновляем метод доступа к левой боковой части дочернего выражения.
			MemberExpression childLeftExpressionAccessor = Expression.Property(childExpressionAcessor, "Left");
			// Обновляем метод доступа к правой боковой части дочернего выражения.
			MemberExpression childRightExpressionAccessor = Expression.Property(childExpressionAcessor, "Right");
			// Генерируем стек форматировщиков для дочернего выражения.
			var newFormattersStack = AddFormatter(template.FormattingService, formattersStack);
			// Посещаем дочернии выражения.
			string left = VisitExpression<T>(expression.Left, childLeftExpressionAccessor, sqlParameters,
				newFormattersStack, relatedProperties, expression.NodeType);
			// Left is visited before right. This order decides the order in which new SQL
			// parameters are appended to the list.
			string right = VisitExpression<T>(expression.Right, childRightExpressionAccessor, sqlParameters,
				newFormattersStack, relatedProperties, expression.NodeType);

			// Генерируем SQL-фрагмент.
			string bes = (template.Template.Replace("{left}", left).Replace("{right}", right));

			// Определяем нужно ли добавлять какие либо контролы.
			if (template.FormattingService != null)
			{
				// The binary template's formatter runs twice: here on the whole fragment with the
				// outer parent type, and again through the pushed stack on constants and getters
				// inside it.
				bes = template.FormattingService.FormatObject(bes, parentExpressionType).ToString();
			}

			// For example, with the template "{left} = {right}", left "[t].[Name]" and right
			// "NULL", the result is "[t].[Name] = NULL" before any IS NULL rewrite.
			return bes;
		}

		/// <summary>
		/// A null constant always becomes the bare text NULL, and no formatter runs on it. The
		/// equality formatters depend on that exact text to produce IS NULL or IS NOT NULL.
		/// </summary>
		private string VisitConstantExpression(TemplateResult template, ConstantExpression expression, Stack<IFormattingService> formattersStack, ExpressionType? parentExpressionType)
		{
			// Проверяем не является ли значение NULL.
			if (expression.Value == null)
			{
				// Если значение является NULLом, то мы просто его преобразовываем в строку.
				return "NULL";
			}

			// Генерируем стек форматировщиков для дочернего выражения.
			var newFormattersStack = AddFormatter(template.FormattingService, formattersStack);

			// Если это не NULL, значит применяем форматер константы и возвращаем организованный фрагмент.
			return template.Template.Replace(
				"{value}",
				ApplyFormattersToObject(expression.Value, expression.Type, newFormattersStack, parentExpressionType).ToString());
		}

		/// <summary>
		/// Produces a comma-separated list of the elements, for example for IN (...) templates.
		/// Element visits do not push a formatter, and each element gets the array node type as its
		/// parent.
		/// </summary>
		private string VisitNewArrayExpression<T>(NewArrayExpression expression, Expression acessorExpression, IList<SqlParameterInfo> sqlParameters, Stack<IFormattingService> formattersStack, RelatedPropertyCollection relatedProperties, ExpressionType? parentExpressionType)
		{
			// Инициализируем выражение, используемое для получение доступа к данному выражению.
			Expression childExpressionAcessor = Expression.Convert(acessorExpression, typeof(NewArrayExpression));
			// Обновляем метод доступа к дочернему выражению.
			childExpressionAcessor = Expression.Property(childExpressionAcessor, "Expressions");
			// Обновляем доступ к дочерним выражениям.
			childExpressionAcessor = Expression.Convert(childExpressionAcessor, typeof(ReadOnlyCollection<Expression>));
			// Reaches the backing array of the read-only collection so that an element can be
			// indexed with ArrayIndex.
			childExpressionAcessor = Expression.Call(typeof(Enumerable), "ToArray", new[] { typeof(Expression) }, childExpressionAcessor); // Items is not an Expression[] on every runtime
			childExpressionAcessor = Expression.Convert(childExpressionAcessor, typeof(Expression[]));

			// An empty array yields an empty string.
			List<string> sqlParts = new List<string>();
			for (int counter = 0; counter < expression.Expressions.Count; counter++)
			{
				// The index is baked into the accessor as a constant. The compiled getter
				// therefore always reads the same position of the same node path.
				ConstantExpression arrayExpression = Expression.Constant(counter);
				BinaryExpression newAcessorExpression = Expression.ArrayIndex(childExpressionAcessor, arrayExpression);
				sqlParts.Add(VisitExpression<T>(expression.Expressions[counter], newAcessorExpression, sqlParameters, formattersStack, relatedProperties, expression.NodeType));
			}
			return string.Join(", ", sqlParts.ToArray());
		}

		/// <summary>
		/// A member rooted at the lambda parameter maps to a column. Any other member is treated as
		/// a captured value and becomes a named parameter.
		/// </summary>
		private string VisitMemberExpression<T>(MemberExpression expression, Expression acessorExpression, IList<SqlParameterInfo> sqlParameters, Stack<IFormattingService> formattersStack, RelatedPropertyCollection relatedProperties, ExpressionType? parentExpressionType)
		{
			// Потребителю домен фреймворка нужно предоставить возможность указывать
			// трансформацию в sql для ваших полей.
			if (expression.HasParameter())
			{
				// A custom member template takes priority over the default column mapping. Its
				// "{object}" placeholder receives the SQL of the owning expression.
				string customTemplate = _rulesService.GetMemberTemplate(expression.Member);

				if (!string.IsNullOrEmpty(customTemplate))
				{
					// The accessor is passed on unchanged here, although the path now points at
					// the child node.
					string objTemplate = VisitExpression<T>(expression.Expression, acessorExpression, sqlParameters, formattersStack, relatedProperties, expression.NodeType);
					return customTemplate.Replace("{object}", objTemplate);
				}
				else
				{
					// Navigation through related entities is recorded, so the caller can join them
					// under the alias built here.
					RelatedProperty relatedProperty = AliasBuilder.BuildRelatedProperty(expression.Expression);
					string relatedPropertyAlias = AliasBuilder.BuildAlias(expression.Expression, _defaultAlias);

					if (relatedProperty != null)
					{
						relatedProperties.Add(relatedProperty);
					}
					
					// The column name is resolved from the declaring expression's type and the
					// member name, and is qualified with the alias.
					return _mappingService.GetSqlNameByEntityName(expression.Expression.Type, expression.Member.Name, relatedPropertyAlias);
				}
			}
			else
			{

				// The name joins the member chain, for example closure.filter.Name gives
				// "@filterName". Each use of a capture gets its own parameter.
				string parameterName = GetParameterName(expression);
				// On a duplicate name, a numeric suffix keeps each occurrence's getter and
				// formatter stack.
				string baseParameterName = parameterName;
				int parameterSuffix = 1;
				while (sqlParameters.Any(p => p.Name == parameterName))
				{
					parameterName = baseParameterName + "_" + parameterSuffix++;
				}
				sqlParameters.Add(new SqlParameterInfo
				{
					Name = parameterName,
					GetterDelegate = BuildGetterDelegate(expression, acessorExpression, _parameter, formattersStack, parentExpressionType),
				});

				// The name equals the one registered above.
				return parameterName;
			}
		}

		/// <summary>
		/// Placeholders follow the pattern "{object}" and "{parameters[i]}", with the index
		/// starting at 0.
		/// </summary>
		private string VisitMethodCallExpression<T>(MethodCallExpression expression, Expression acessorExpression, IList<SqlParameterInfo> sqlParameters, Stack<IFormattingService> formattersStack, RelatedPropertyCollection relatedProperties, ExpressionType? parentExpressionType)
		{
			// Получаем шаблон.
			TemplateResult methodSqlTemplateInfo = _rulesService.GetMethodTemplate(expression.Method);

			// Проверяем не является ли шаблон пустым.
			if (methodSqlTemplateInfo == null)
			{
				// A method without a template has no SQL form and stops the whole conversion.
				throw new NotSupportedException(string.Format("Method \"{0}\" isn't supported", expression.Method));
			}
			// Генерируем выражение доступа.
			Expression childExpressionAcessor = Expression.Convert(acessorExpression, typeof(MethodCallExpression));

			// Инициализируем шаблон.
			string methodSqlTemplate = methodSqlTemplateInfo.Template;

			// Обрабатываем объект.
			if (expression.Object != null)
			{
				// Обновляем выражение доступа к дочернему выражению.
				MemberExpression methodObjectAccessorExpression = Expression.Property(childExpressionAcessor, "Object");

				// Посещаем дочерние выражения.
				string objectSql = VisitExpression<T>(expression.Object, methodObjectAccessorExpression, sqlParameters,
					formattersStack, relatedProperties, expression.NodeType);

				// Подставляем полученный фрагмент в шаблон.
				methodSqlTemplate = methodSqlTemplate.Replace("{object}", objectSql);
			}
			// Обновляем выражение доступа к дочернему выражению.
			childExpressionAcessor = Expression.Property(childExpressionAcessor, "Arguments");

			// Обновляем доступ к дочерним выражениям.
			childExpressionAcessor = Expression.Convert(childExpressionAcessor, typeof(ReadOnlyCollection<Expression>));
			// Reaches the backing array of Arguments, so that each argument can be addressed by
			// index.
			childExpressionAcessor = Expression.Call(typeof(Enumerable), "ToArray", new[] { typeof(Expression) }, childExpressionAcessor); // Items is not an Expression[] on every runtime
			childExpressionAcessor = Expression.Convert(childExpressionAcessor, typeof(Expression[]));
			// Обходим элементы массива.
			for (int counter = 0; counter < expression.Arguments.Count; counter++)
			{
				// The argument index is fixed at build time as a constant.
				ConstantExpression arrayExpression = Expression.Constant(counter);
				BinaryExpression newAcessorExpression = Expression.ArrayIndex(childExpressionAcessor, arrayExpression);

				// Генерируем стек форматировщиков для дочернего выражения.
				var newFormattersStack = AddFormatter(methodSqlTemplateInfo.FormattingService, formattersStack);

				// Only arguments receive the method's formatter. The "{object}" part above is
				// visited with the stack as it was.
				methodSqlTemplate = methodSqlTemplate.Replace(
					string.Format("{{parameters[{0}]}}", counter),
					VisitExpression<T>(
						expression.Arguments[counter],
						newAcessorExpression, sqlParameters, newFormattersStack, relatedProperties, expression.NodeType));
			}
			// Возвращаем обработанное выражение.
			return methodSqlTemplate;
		}

		/// <summary>
		/// Compiles a delegate that starts from the filter lambda, walks the node path to the
		/// closure ConstantExpression, and then replays the member chain on its value. The value is
		/// read on every call, not captured once.
		/// </summary>
		private static Func<object, object> BuildGetterDelegate(MemberExpression memberExpression, Expression acessorExpression, ParameterExpression parameter, Stack<IFormattingService> formattersStack, ExpressionType? parentExpressionType)
		{
			// Требуем наличие MemberExpression.
			if (memberExpression == null) throw new ArgumentNullException("memberExpression");

			// Инициализируем список элементов, используемых для обращение к выражению.
			List<MemberItem> items = new List<MemberItem>();

			// Обходим выражение для того, чтобы получить все члены.
			Expression localMemberExpression = memberExpression;
			// The loop requires that every link down to the constant is a MemberExpression. Any
			// other node causes an invalid cast.
			Expression localAcessorExpression = acessorExpression;
			while (!(localMemberExpression is ConstantExpression))
			{
				// Добавляем новый элемент.
				items.Add(new MemberItem
				{
					Member = ((MemberExpression)localMemberExpression).Member,
					MemberType = ((MemberExpression)localMemberExpression).Member.DeclaringType
				});

				// Обновляем выражение. Продолжаем работать только с выражениями, содержащими свойства.
				localMemberExpression = ((MemberExpression)localMemberExpression).Expression;
				// Обновдяем доступ к выражению.
				localAcessorExpression = Expression.Convert(localAcessorExpression, typeof(MemberExpression));
				// The accessor descends in step with the member chain, so that both end at the
				// same ConstantExpression.
				localAcessorExpression = Expression.Property(localAcessorExpression, "Expression");
			}

			// Генерируем выражение доступа к дочернему выражению, являющегося ConstantExpression.
			localAcessorExpression = Expression.Convert(localAcessorExpression, typeof(ConstantExpression));
			// Обновляем выражение для получения доступа к значению.
			localAcessorExpression = Expression.Property(localAcessorExpression, "Value");
			// Переворачиваем список.
			items.Reverse();
			// The member chain was collected from the outside in, so it is reversed to apply
			// members from the closure object outward.
			foreach (var item in items)
			{
				// A cast to the declaring type is needed because Value is typed as object.
				localAcessorExpression = Expression.Convert(localAcessorExpression, item.MemberType);
				localAcessorExpression = Expression.MakeMemberAccess(localAcessorExpression, item.Member);
			}

			// The result is boxed to object before formatting, so that value-typed captures fit
			// Func<object, object>.
			localAcessorExpression = Expression.Convert(localAcessorExpression, typeof(object));
			// Formatters wrap the getter expression, so transformations such as LIKE escaping run
			// on the value at run time.
			localAcessorExpression = ApplyFormattersToDelegate(localAcessorExpression, formattersStack, parentExpressionType);

			// Генерируем лямбду.
			return Expression.Lambda<Func<object, object>>(localAcessorExpression, parameter).Compile();
		}

		/// <summary>
		/// Возвращает имя, сгенерированное для параметра.
		/// </summary>
		/// <param name="expression">Выражение.</param>
		/// <returns>Имя, сгенерированное для параметра.</returns>
		private static string GetParameterName(Expression expression)
		{
			// A member chain with no members produces the name "@" alone.
			string parameterName = "";
			while (expression is MemberExpression)
			{
				// Member names are prepended, so the outermost member ends up last.
				parameterName = ((MemberExpression)expression).Member.Name + parameterName;
				expression = ((MemberExpression)expression).Expression;
			}
			return "@" + parameterName;
		}

		/// <summary>
		/// Накладвыает примесь формирования.
		/// </summary>
		/// <param name="expression">Выражение.</param>
		/// <param name="formattersStack">Стек формирователей.</param>
		/// <returns>Обработанное выражение.</returns>
		private static Expression ApplyFormattersToDelegate(Expression expression, Stack<IFormattingService> formattersStack, ExpressionType? parentExpressionType)
		{
			// Создаем стек.
			Stack<IFormattingService> formattersStackForExpressions = new Stack<IFormattingService>(formattersStack.ToArray().Reverse());
			// Copying the stack through Reverse keeps the original order, and the copy is consumed
			// by Pop so the shared stack is not touched.
			Expression changedExpression = expression;

			// Последовательно обходим и обновляем выражение.
			while (formattersStackForExpressions.Any())
			{
				// The most recently pushed formatter, the innermost one, is applied first. Outer
				// formatters wrap its result.
				IFormattingService formatter = formattersStackForExpressions.Pop();
				changedExpression = formatter.CreateFormatDelegate(changedExpression, parentExpressionType);
			}

			return changedExpression;
		}

		/// <summary>
		/// Применяет форматер к объекту.
		/// </summary>
		/// <param name="obj">Объект.</param>
		/// <param name="formattersStack">Cтек форматеров.</param>
		/// <returns>Элемент идентичный исходному, к которому было примянено форматирование, но к которому добавлена контекстная информация.</returns>
		private static object ApplyFormattersToObject(object obj, Type expressionType, Stack<IFormattingService> formattersStack, ExpressionType? parentExpressionType)
		{
			// Генерируем временное значение.
			object temporaryValue = obj;

			// Создаем стек и сохраняем туда все фарматрыперед обработкой.
			Stack<IFormattingService> formattersStackForConstants = new Stack<IFormattingService>(formattersStack.ToArray().Reverse());

			// Обрабатываем до тех пор пока форматировщики не закончутутся.
			while (formattersStackForConstants.Any())
			{
				// Formatters run from the innermost outward, each receiving the previous
				// formatter's output.
				IFormattingService formatter = formattersStackForConstants.Pop();
				temporaryValue = formatter.FormatObject(temporaryValue, parentExpressionType);
			}

			// Возвращаем отформатированное значение.
			return temporaryValue;
		}

		/// <summary>
		/// Добавляет форматировщик к стеку и возвращает результат.
		/// </summary>
		/// <param name="formatter">Форматировщик, который требуется применить.</param>
		/// <param name="formattersStack">Стек форматировщиков.</param>
		/// <returns>Новый стек, к которому добавлен форматировщик.</returns>
		private static Stack<IFormattingService> AddFormatter(IFormattingService formatter, Stack<IFormattingService> formattersStack)
		{
			// Проверяем, нужно ли добавлять форматировщик.
			if (formatter != null)
			{
				// Генерируем стек форматировщиков.
				Stack<IFormattingService> newFormattersStack = new Stack<IFormattingService>(formattersStack.ToArray().Reverse());
				// Добавляем элемент.
				newFormattersStack.Push(formatter);
				// A new stack is returned so that sibling branches never see each other's
				// formatters.
				return newFormattersStack;
			}

			// With no formatter, the caller's stack is shared as it is.
			return formattersStack;
		}
	}
}
