/*
 * Tests the admin area's entity forms by calling controller actions directly against the fixture's
 * database. AddLink stores a string meta field under a given entity type parameter, and each field
 * gets a unique name so tests and runs do not collide. Bind imitates MVC binding of a posted form:
 * it gives the controller a context over the posted values and runs the registered binder, so
 * validation errors land in that controller's ModelState. The tests check which fields a form
 * shows and how users are saved, edited and disabled. They also check that forms missing a name,
 * an e-mail or a required value are refused and shown again without storing anything.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Controllers;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Xunit;

namespace Cms.Database.Tests
{
    /// <summary>
    /// The entity forms of the admin area as their controllers take the posted fields.
    /// </summary>
    [Collection("Database")]
    public class EntityFormTests
    {
        /// <summary>
        /// The body is empty; the tests depend only on the setup the fixture has already done
        /// (migrations, services and the administrator's context).
        /// </summary>
        public EntityFormTests(DatabaseFixture db)
        {
        }

        private static CmsEntityMetaFieldLink AddLink(string typeParameter, bool isSystem)
        {
            var link = new CmsEntityMetaFieldLink
            {
                EntityMetaField = new CmsEntityMetaField { MetaFieldName = DatabaseFixture.Unique("field"), MetaFieldType = TypeInterpreter.GetTypeName(typeof(string)), IsSystem = isSystem },
                EntityTypeParameter = typeParameter,
                MetaFieldValues = ""
            };
            new BusinessServiceFacade<CmsEntityMetaFieldLink, int>().Add(link);
            return link;
        }

        /// <summary>
        /// The posted form bound into the controller's ModelState as MVC binds an action's parameter.
        /// </summary>
        private static T Bind<T>(Controller controller, params string[] form)
        {
            var values = new NameValueCollection();
            // The form is read as name/value pairs, so an odd count fails at form[i + 1].
            for (var i = 0; i < form.Length; i += 2)
            {
                values.Add(form[i], form[i + 1]);
            }
            controller.ControllerContext = new ControllerContext(new FakeHttpContext(values), new System.Web.Routing.RouteData(), controller);
            // For CmsEntityMetaModel the prefix "Metas[0]" matches keys such as "Metas[0].Value";
            // other models bind plain property names. The controller's own ModelState receives any
            // errors.
            return (T)ModelBinders.Binders.GetBinder(typeof(T)).BindModel(controller.ControllerContext, new ModelBindingContext
            {
                ModelName = typeof(T) == typeof(CmsEntityMetaModel) ? "Metas[0]" : "",
                ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(null, typeof(T)),
                ModelState = controller.ModelState,
                ValueProvider = new NameValueCollectionValueProvider(values, CultureInfo.InvariantCulture)
            });
        }

        [Fact]
        public void Entity_forms_show_the_fields_an_admin_defined_and_not_the_programs_own()
        {
            // A unique type parameter means FindForEntityType returns exactly the two links added
            // here.
            var type = DatabaseFixture.Unique("Type");
            AddLink(type, true);
            var defined = AddLink(type, false);
            var information = new CmsEntityMetaInformation { MetaFieldLinks = new CmsEntityMetaFieldLinkService().FindForEntityType(type).ToList() };

            var view = (PartialViewResult)new CmsMetaFieldController().EntityMetaValues(information, true);

            // Of the two links, only the one that is not a system field is shown.
            Assert.Equal(new[] { defined.EntityMetaField.MetaFieldName }, ((CmsEntityMetaModelContainer)view.Model).Metas.Select(p => p.Name));
        }

        [Fact]
        public void Users_are_saved_with_their_field_values_and_once_disabled_cannot_log_on()
        {
            // The field is linked to the "User" entity type, so the user form carries its value.
            var field = AddLink("User", false).EntityMetaField.MetaFieldName;
            var login = DatabaseFixture.Unique("user");
            var model = new CmsUserContainer
            {
                LoginName = login, UserEmail = login + "@example.com", Firstname = "Ann", Locale = "en-US", SiteCategory = SiteAwareCategory.Site, NewPassword = "First@123",
                Metas = new List<CmsEntityMetaModel> { new CmsEntityMetaModel { Name = field, Type = "System.String, mscorlib", Value = "555" } }
            };

            // A successful Add redirects, and the user is then found by e-mail with the field
            // value and the password set here.
            Assert.IsType<RedirectToRouteResult>(new Users().Add(model));
            var user = new CmsUserService().GetByEmail(model.UserEmail);
            Assert.Equal("555", user.GetMetaValue<string>(field));
            Assert.True(new CmsMembershipService().ValidateUser(login, "First@123"));

            // The edit posts no new password, disables the user and changes the field value.
            model.Id = user.Id;
            model.NewPassword = null;
            model.IsEnabled = false;
            model.Metas[0].Value = "556";
            Assert.IsType<RedirectToRouteResult>(new Users().Edit(model));
            Assert.Equal("556", new CmsUserService().GetByEmail(model.UserEmail).GetMetaValue<string>(field));
            // The unchanged password no longer validates once the user is disabled.
            Assert.False(new CmsMembershipService().ValidateUser(login, "First@123"));
            // nor is an open session's user found (DefaultCmsContext.CurrentUser)
            var info = new CmsUserInformationService().GetUserInformationByLoginName(login, true);
            Assert.True(info == null || info.LoggedInUser == null);
        }

        [Fact]
        public void Pages_modules_and_users_are_refused_without_a_name_or_an_e_mail()
        {
            var controller = new CmsPageController();
            // All three forms bind into the same controller, so its ModelState holds the errors of
            // all three under their own keys.
            Bind<CmsAdminPageModel>(controller, "PageName", "", "PageUrl", "/x");
            Bind<CmsModuleModel>(controller, "ModuleName", "");
            Bind<CmsUserContainer>(controller, "UserEmail", "", "LoginName", "x");

            Assert.Equal("Please enter name", controller.ModelState["PageName"].Errors.Single().ErrorMessage);
            Assert.Equal("Please enter name", controller.ModelState["ModuleName"].Errors.Single().ErrorMessage);
            Assert.Equal("Please enter e-mail", controller.ModelState["UserEmail"].Errors.Single().ErrorMessage);
        }

        [Fact]
        public void A_required_field_left_empty_shows_the_content_form_again_and_stores_nothing()
        {
            var controller = new CmsContentController();
            var field = AddLink(DatabaseFixture.Unique("Type"), false).EntityMetaField.MetaFieldName;
            // The field is posted as required with an empty value.
            var meta = Bind<CmsEntityMetaModel>(controller, "Metas[0].Name", field, "Metas[0].Type", "System.String, mscorlib", "Metas[0].IsRequired", "True", "Metas[0].Value", "");
            var before = new CmsContentService().FindAll().Count();

            // Add shows the form again instead of redirecting.
            var view = Assert.IsType<ViewResult>(controller.Add(new CmsContentModel { ContentTypeId = 1, Metas = new List<CmsEntityMetaModel> { meta } }));

            // The view's model is 1, the same number as the ContentTypeId posted.
            Assert.Equal(1, view.Model);
            // The error sits under the value's key, and its message names the field.
            Assert.Equal(field + " is required", controller.ModelState["Metas[0].Value"].Errors.Single().ErrorMessage);
            // The number of content rows is the same as before the post.
            Assert.Equal(before, new CmsContentService().FindAll().Count());

            // The value of a field that no stored meta field has is not bound.
            Assert.Null(Bind<CmsEntityMetaModel>(new CmsContentController(), "Metas[0].Name", DatabaseFixture.Unique("field"), "Metas[0].Type", "System.String, mscorlib", "Metas[0].Value", "x").Value);
        }

        [Fact]
        public void A_content_type_field_without_a_name_is_refused()
        {
            var controller = new CmsContentTypeController();
            var model = Bind<CmsEntityMetaFieldLinkModel>(controller, "MetaFieldName", "", "EntityTypeParameter", "Content999", "MetaFieldType", "System.String, mscorlib");

            // EditMeta returns the form view rather than a redirect when the name is empty.
            var view = Assert.IsType<ViewResult>(controller.EditMeta(model, 999, null));
            Assert.Equal("Please enter name", controller.ModelState["MetaFieldName"].Errors.Single().ErrorMessage);
            // The form is shown again with its list of value providers.
            Assert.NotNull(((CmsEntityMetaFieldLinkModel)view.Model).ValuesProviders);
        }

        /// <summary>
        /// The user controller with the membership service its Initialize gives it in a request.
        /// </summary>
        private class Users : CmsUserController
        {
            public Users()
            {
                // Set in the constructor because the tests call Add and Edit directly, without
                // Initialize.
                MembershipService = new CmsMembershipService();
            }
        }
    }
}
