// Stand-in for Telerik.Web.Mvc (not served here), written from 002's callers: reads a GridCommand from the request.
using System;
using System.ComponentModel;
using System.Web.Mvc;

namespace Telerik.Web.Mvc
{
    /// <summary>
    /// Request values: "page" (1-based), "size" (rows per page) and "orderBy", a list of
    /// "Member-asc" or "Member-desc" items separated by "~".
    /// </summary>
    public class GridCommandModelBinder : IModelBinder
    {
        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            return Bind(bindingContext.ValueProvider);
        }

        public static GridCommand Bind(IValueProvider values)
        {
            var command = new GridCommand();
            int number;
            if (int.TryParse(Read(values, "page"), out number) && number > 0)
            {
                command.Page = number;
            }
            if (int.TryParse(Read(values, "size"), out number) && number > 0)
            {
                command.PageSize = number;
            }
            foreach (var item in (Read(values, "orderBy") ?? string.Empty).Split(new[] { '~' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var dash = item.LastIndexOf('-');
                var member = dash > 0 ? item.Substring(0, dash) : item;
                var descending = dash > 0 && item.Substring(dash + 1).Equals("desc", StringComparison.OrdinalIgnoreCase);
                command.SortDescriptors.Add(new SortDescriptor
                {
                    Member = member,
                    SortDirection = descending ? ListSortDirection.Descending : ListSortDirection.Ascending
                });
            }
            return command;
        }

        private static string Read(IValueProvider values, string key)
        {
            var result = values.GetValue(key);
            return result == null ? null : result.AttemptedValue;
        }
    }
}
