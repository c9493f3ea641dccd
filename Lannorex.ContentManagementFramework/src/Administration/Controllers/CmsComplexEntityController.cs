/*
 * An administration controller for editing an entity together with its meta properties, which are
 * name/value pairs. Every action loads the entity by id through EntityService. EntityProperty
 * renders a partial view of the entity's meta information. _EntityProperty returns the same metas
 * as a Telerik grid model. AddProperty and EditProperty both go through AddOrEditProperty, which
 * checks the input, calls the overridable _AddOrEditProperty to save, and reports the outcome as
 * JSON or as an error body.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Mvc;

using Lannorex.DomainFramework.BusinessService;
using Telerik.Web.Mvc;

using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    /// <summary>
    /// контроллер редактировани€ составной сущности: сущность + мета
    /// </summary>
    /// <typeparam name="T">тип сущности</typeparam>
    public abstract class CmsComplexEntityController<T> : CmsAdminController<T>
        where T : CmsComplexEntityObject, new()
    {
        ///<summary>
        /// сервис дл€ работы с сущноcт€ми с мета
        ///</summary>
        protected virtual IEntityBusinessService<T, int> EntityService
        {
            // The default getter throws, so each concrete controller must override this property
            // before any action here can run.
            get { throw new NotSupportedException(); }
        }

        #region Public Action Methods

        /// <summary>
        /// страница со свойствами
        /// </summary>
        /// <param name="id">идентификатор сущности</param>
        /// <returns>коллекци€ свойств</returns>
        public virtual ActionResult EntityProperty(int id)
        {
            ActionResult result = null;

            // When no entity has this id, nothing is rendered and the action falls through to an
            // EmptyResult rather than a not-found response.
            var entity = EntityService.FindOne(id);

            if (entity != null)
            {
                // A null result from the meta service is replaced by an empty instance, so the
                // view always gets a model.
                var information = EntityMetaInformationService.GetMetaForEntity(entity) ?? new CmsEntityMetaInformation();
                // The id is set after the fallback, so a newly created empty instance still
                // carries the requested entity id.
                information.Id = id;

                result = PartialView(information);
            }

            return result
                ?? new EmptyResult();
        }

        /// <summary>
        /// дополнительные свойства
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>представление</returns>
        [GridAction]
        public ActionResult _EntityProperty(int id)
        {
            // This stays null when the entity is missing, and the fallback below then turns it
            // into an empty list for the grid.
            IList<CmsEntityMeta> list = null;

            var entity = EntityService.FindOne(id);

            if (entity != null)
            {
                var information = EntityMetaInformationService.GetMetaForEntity(entity) ?? new CmsEntityMetaInformation();
                information.Id = id;

                list = information.Metas;
            }

            return View(
                new GridModel<CmsEntityMeta>()
                    {
                        Data = list ?? new List<CmsEntityMeta>()
                    }
                );
        }

        /// <summary>
        /// добавить свойство
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="propertyName">название свойства</param>
        /// <param name="propertyValue">значение</param>
        /// <returns>статус завершени€</returns>
        [HttpPost]
        public virtual ActionResult AddProperty(int id, string propertyName, string propertyValue)
        {
            // This and EditProperty run the same code, so adding a name that already exists and
            // editing one that does not are handled alike.
            return AddOrEditProperty(id, propertyName, propertyValue);
        }

        /// <summary>
        /// изменить свойство
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="propertyName">название свойства</param>
        /// <param name="propertyValue">значение</param>
        /// <returns>статус завершени€</returns>
        [HttpPost]
        public virtual ActionResult EditProperty(int id, string propertyName, string propertyValue)
        {
            return AddOrEditProperty(id, propertyName, propertyValue);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// If either string is null or whitespace, or the entity is not found, the result is the
        /// Fail status. For example, a propertyValue of "  " returns Fail without querying the
        /// service. A successful save returns the Success status as a JSON integer.
        /// </summary>
        private ActionResult AddOrEditProperty(int id, string propertyName, string propertyValue)
        {
            ActionResult result = null;

            if (!string.IsNullOrWhiteSpace(propertyName) && !string.IsNullOrWhiteSpace(propertyValue))
            {
                var entity = EntityService.FindOne(id);

                if (entity != null)
                {
                    try
                    {
                        _AddOrEditProperty(entity, propertyName, propertyValue);

                        result = Json((int)JsonResultStatus.Success);
                    }
                    catch (Exception ex)
                    {
                        // On an exception the response code is set to 500 and the exception
                        // message is returned as an HTML body instead of a Fail status.
                        ControllerContext.HttpContext.Response.StatusCode = 500;
                        result = Content(ex.Message, "text/html", Encoding.UTF8);
                    }
                }
            }

            return result
                ?? Json((int)JsonResultStatus.Fail);
        }

        /// <summary>
        /// сохранение данных
        /// </summary>
        /// <param name="entity">сущность</param>
        /// <param name="propertyName">название свойства</param>
        /// <param name="propertyValue">значение</param>
        protected virtual void _AddOrEditProperty(T entity, string propertyName, string propertyValue)
        {
            // The value is set on the entity in memory first and only persists once Save runs on
            // the next line.
            entity.SetMetaValue(propertyName, propertyValue, false);

            EntityService.Save(entity);
        }
        #endregion
    }
}
