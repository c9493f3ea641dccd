/*
 * Checks how ExpressionToSqlTransformer turns a LINQ predicate into WHERE text with named
 * parameters, with no database. ProductSchema, set as SchemaBuilder's successor, supplies
 * Product's columns, mapping Id to ProductId and Name to Title. The static _schemaSet flag makes
 * sure that successor is set only once, while the service locator is replaced on each run.
 * Captured variables become @parameters whose values a getter delegate reads from the expression,
 * while a constant such as 7 is written into the text itself.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Domain;
using Lannorex.DomainFramework.UnityLocator;
using Unity;
using Xunit;

namespace DomainFramework.Tests
{
    public class ExpressionToSqlTransformerTests
    {
        public class Product : Int32EntityObject
        {
            public string Name { get; set; }
            public int Stock { get; set; }
            public bool IsActive { get; set; }
            public DateTime? Released { get; set; }
        }

        /// <summary>
        /// Columns of the Product table, so no database is asked: the key column is ProductId and
        /// Name is stored in the column Title.
        /// </summary>
        private class ProductSchema : DefaultSqlSchemeBuilderForSuccessor
        {
            /// <summary>
            /// Any type other than Product gets null.
            /// </summary>
            public override IList<SqlColumn> GetColumns(Type type, SqlConnection connection)
            {
                if (type != typeof(Product))
                {
                    return null;
                }
                return new List<SqlColumn>
                {
                    new SqlColumn { SqlColumnName = "ProductId", EntityPropertyName = "Id", IsPrimaryKey = true, IsIdentity = true },
                    new SqlColumn { SqlColumnName = "Title", EntityPropertyName = "Name" },
                    new SqlColumn { SqlColumnName = "Stock", EntityPropertyName = "Stock" },
                    new SqlColumn { SqlColumnName = "IsActive", EntityPropertyName = "IsActive" },
                    new SqlColumn { SqlColumnName = "Released", EntityPropertyName = "Released" }
                };
            }
        }

        private static bool _schemaSet;

        [Fact]
        public void Turns_a_lambda_into_a_where_clause_with_parameters()
        {
            // A locator over an empty Unity container is set before the transformer and its
            // services are built.
            DependencyServiceLocator.Current = new UnityServiceLocatorWithLazy(new UnityContainer());
            if (!_schemaSet)
            {
                SchemaBuilder.SetSuccessor(new ProductSchema());
                _schemaSet = true;
            }
            // The alias "p" prefixes every column, as in p.[Title].
            var transformer = new ExpressionToSqlTransformer(
                new ExpressionToSqlTransformRulesService(),
                new EntityToSqlMappingService(new SqlConnection("Data Source=127.0.0.1;Initial Catalog=Shop")),
                "p");

            var name = "50%_off";
            var minimum = 5;
            Expression<Func<Product, bool>> expression = p =>
                (p.Name.Contains(name) || p.Stock > minimum) && p.IsActive && p.Released != null && p.Id != 7;
            var query = transformer.GetWhereSqlFromExpression(expression);

            // The captured name becomes @name in a LIKE with an escape character. The bool member
            // becomes = 1, the null test becomes IS NOT NULL, and Id maps to ProductId with 7
            // inline.
            Assert.Equal(
                "((((p.[Title] LIKE '%' + @name + '%' ESCAPE '\\') OR (p.[Stock] > @minimum)) AND ((p.[IsActive] = 1))) AND (p.[Released] IS NOT NULL)) AND (p.[ProductId] != 7)",
                query.Query);
            // Parameter names follow the captured variables' names, in order of first use.
            Assert.Equal(new[] { "@name", "@minimum" }, query.Parameters.Select(p => p.Name).ToArray());
            // Parameter values are read from the expression itself; LIKE wildcards are escaped.
            Assert.Equal(@"50\%\_off", query.Parameters[0].GetterDelegate(expression));
            // minimum's value, 5, is read from the expression unchanged.
            Assert.Equal(5, query.Parameters[1].GetterDelegate(expression));

            // A capture used under two formatters gets a parameter for each: the equality takes the
            // value as it is, the LIKE its escaped form.
            Expression<Func<Product, bool>> twice = p => p.Name == name || p.Name.Contains(name);
            query = transformer.GetWhereSqlFromExpression(twice);
            // The second use of name gets the suffix _1, as @name_1.
            Assert.Equal("(p.[Title] = @name) OR (p.[Title] LIKE '%' + @name_1 + '%' ESCAPE '\\')", query.Query);
            Assert.Equal(new object[] { "50%_off", @"50\%\_off" }, query.Parameters.Select(p => p.GetterDelegate(twice)).ToArray());

            // A method with no SQL form is refused, not left out of the condition.
            Assert.Throws<NotSupportedException>(() => transformer.GetWhereSqlFromExpression<Product>(p => p.Name.ToUpper() == name));
        }
    }
}
