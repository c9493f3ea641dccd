/*
 * Builds a content query with a filter, a descending order, skip 20 and take 10, then checks the
 * exact T-SQL text and the parameter values in order. A second builder with no filter or order
 * checks the count form of the query.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable;
using Lannorex.ContentManagementFramework.Domain;
using Xunit;

namespace Cms.Data.Tests
{
    public class ContentQueryBuilderTests
    {
        [Fact]
        public void Content_query_becomes_parameterised_tsql_with_row_number_paging()
        {
            var builder = new CmsContentQueryBuilder("cms_vw_Content5");
            object category = "news";
            // The captured category and the literal 3 both become parameters rather than inline
            // SQL text.
            Expression<Func<GenericCmsEntity, bool>> where = p => p.PropertyEquals("Category", category) && p.Id > 3;
            Expression<Func<GenericCmsEntity, object>> order = p => p["ContentTitle"];
            builder.SetWhere(Expression.Quote(where));
            builder.SetOrder(Expression.Quote(order), true);
            builder.SetSkip(Expression.Constant(20));
            builder.SetTake(Expression.Constant(10));

            Assert.Equal(
                "SELECT q.* FROM (SELECT t.*, ROW_NUMBER() OVER (ORDER BY t.[ContentTitle] DESC) AS [RowNumber] FROM [cms_vw_Content5] t"
                + " WHERE ((t.[Category] = @p0) AND (t.[Id] > @p1))) q WHERE q.[RowNumber] > @p2 AND q.[RowNumber] <= @p3 ORDER BY q.[RowNumber]",
                builder.Build());
            // Skip 20 and take 10 become row-number bounds 20 and 20 + 10 = 30, and the parameters
            // are numbered in the order they appear.
            Assert.Equal(new object[] { "news", 3, 20, 30 }, builder.Parameters.Select(p => p.Value).ToArray());

            // With no order set, ROW_NUMBER falls back to Id ascending, and no paging clause is
            // added.
            var count = new CmsContentQueryBuilder("cms_vw_Content5");
            count.SelectCount(true);
            Assert.Equal(
                "SELECT COUNT(*) FROM (SELECT t.*, ROW_NUMBER() OVER (ORDER BY t.[Id] ASC) AS [RowNumber] FROM [cms_vw_Content5] t) q",
                count.Build());
        }
    }
}
