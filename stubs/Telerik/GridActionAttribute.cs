// Stand-in for Telerik.Web.Mvc (not served here), written from 002's callers: sends a grid action's GridModel as the grid's JSON.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;

namespace Telerik.Web.Mvc
{
    /// <summary>
    /// When the action returns a view whose model is a GridModel, the result becomes JSON
    /// { data, total }. Unless EnableCustomBinding is set, the rows are first sorted and paged
    /// as the request's GridCommand asks, and total counts all rows.
    /// </summary>
    public class GridActionAttribute : ActionFilterAttribute
    {
        public bool EnableCustomBinding { get; set; }

        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            var view = filterContext.Result as ViewResultBase;
            var model = view == null ? null : view.ViewData.Model as GridModel;
            if (model == null)
            {
                return;
            }

            var rows = (model.Data ?? new object[0]).Cast<object>();
            var total = model.Total;
            if (!EnableCustomBinding)
            {
                var command = GridCommandModelBinder.Bind(filterContext.Controller.ValueProvider);
                var list = rows.ToList();
                total = list.Count;
                rows = Sort(list, command.SortDescriptors);
                if (command.PageSize > 0)
                {
                    rows = rows.Skip((command.Page - 1) * command.PageSize).Take(command.PageSize);
                }
            }

            filterContext.Result = new JsonResult
            {
                Data = new { data = rows.ToList(), total = total },
                JsonRequestBehavior = JsonRequestBehavior.AllowGet
            };
        }

        private static IEnumerable<object> Sort(IList<object> rows, IEnumerable<SortDescriptor> sorts)
        {
            IOrderedEnumerable<object> ordered = null;
            foreach (var sort in sorts)
            {
                var member = sort.Member;
                System.Func<object, object> key = row =>
                {
                    var property = row == null ? null : row.GetType().GetProperty(member);
                    return property == null ? null : property.GetValue(row, null);
                };
                var descending = sort.SortDirection == ListSortDirection.Descending;
                ordered = ordered == null
                    ? (descending ? rows.OrderByDescending(key) : rows.OrderBy(key))
                    : (descending ? ordered.ThenByDescending(key) : ordered.ThenBy(key));
            }
            return (IEnumerable<object>)ordered ?? rows;
        }
    }
}
