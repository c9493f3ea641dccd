/*
 * Finds the GridCommand parameter of CmsUserController._Index by reflection and takes whatever
 * binder MVC holds for its type. It binds that parameter from a NameValueCollection, then checks
 * the page, the page size and the sort order read from the values. A second bind, from an empty
 * collection, checks what the command holds when no grid values are sent.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Controllers;
using Telerik.Web.Mvc;
using Xunit;

namespace Cms.Web.Tests
{
    public class GridCommandBindingTests
    {
        [Fact]
        public void The_user_grid_action_gets_paging_and_sorting_from_the_request()
        {
            // Bound as MVC binds the GridCommand parameter of CmsUser._Index.
            var parameter = new ReflectedControllerDescriptor(typeof(CmsUserController))
                .FindAction(new ControllerContext(), "_Index").GetParameters().Single();
            // Sorts are packed in "orderBy" as member-direction pairs joined by "~". This one asks
            // for LastName descending, then LoginName ascending.
            var request = new NameValueCollection { { "page", "3" }, { "size", "25" }, { "orderBy", "LastName-desc~LoginName-asc" } };
            // GetBinder returns the binder registered for the type, or the default binder if none
            // is registered.
            var binder = ModelBinders.Binders.GetBinder(parameter.ParameterType);

            var command = (GridCommand)binder.BindModel(new ControllerContext(), new ModelBindingContext
            {
                ModelName = parameter.ParameterName,
                ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(null, parameter.ParameterType),
                ValueProvider = new NameValueCollectionValueProvider(request, CultureInfo.InvariantCulture)
            });

            Assert.Equal(3, command.Page);
            Assert.Equal(25, command.PageSize);
            // Sort descriptors keep the order in which they appear in "orderBy".
            Assert.Equal(new[] { "LastName", "LoginName" }, command.SortDescriptors.Select(p => p.Member));
            Assert.Equal(ListSortDirection.Descending, command.SortDescriptors[0].SortDirection);
            Assert.Equal("Ascending", command.SortDescriptors[1].SortDirection.ToString());

            // A request without grid values asks for the first page, unsorted.
            var empty = (GridCommand)binder.BindModel(new ControllerContext(), new ModelBindingContext
            {
                ValueProvider = new NameValueCollectionValueProvider(new NameValueCollection(), CultureInfo.InvariantCulture)
            });
            Assert.Equal(1, empty.Page);
            Assert.Empty(empty.SortDescriptors);
        }
    }
}
