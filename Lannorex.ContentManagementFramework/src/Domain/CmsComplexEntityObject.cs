/*
 * Base entity that lazily loads and caches its meta information (a set of named meta values)
 * through a query command resolved from the service locator, and lets callers read those values as
 * typed results or write new ones. Reads go through EntityMetaInformation, which fetches once and
 * then serves the cache until the Id changes or another object is assigned. SetMetaValue updates
 * an existing entry in memory, or first finds or creates the field definition for the name, type
 * and entity type, then adds a new entry. Values are stored as strings, and the store is written
 * to only when immediatelyCreate is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Lannorex.ContentManagementFramework.SystemFacade.Utilities;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
	[Serializable]
	public abstract class CmsComplexEntityObject : Int32EntityObject
	{
		/// <summary>
		/// Not serialized, so a deserialized object has a null cache and the getter loads again on
		/// first access.
		/// </summary>
		[NonSerialized]
		private CmsEntityMetaInformation _entityMetaInformation;

		private bool _isMetaInformationLoaded;

		public override int Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				// Assigning the same Id keeps the cache, while a different Id drops it so the next
				// read loads the metas for the new Id.
				if (base.Id != value)
				{
					_entityMetaInformation = null;
					_isMetaInformationLoaded = false;
				}
				base.Id = value;
			}
		}

		public virtual bool UseBuiltInFlow
		{
			get { return true; }
		}

		/// <summary>
		/// Set by a getter load or a setter assignment, and cleared again when the Id changes.
		/// </summary>
		public bool IsMetaInformationLoaded
		{
			get { return _isMetaInformationLoaded; }
		}

		[System.Xml.Serialization.XmlIgnore]
		[System.Web.Script.Serialization.ScriptIgnore]
		public virtual CmsEntityMetaInformation EntityMetaInformation
		{
			get
			{
				// The load runs whenever the cache is null. If FindOne returns null, a new empty
				// object is cached, so changes made to that object are kept.
				if (_entityMetaInformation == null)
				{
					var cmsEntityMetaGetInformationCommand = DependencyServiceLocator.Current.GetInstance<CmsEntityMetaGetInformationCommand>();
					// An entity that is not yet created has no usable Id, so it is looked up only
					// by its type key.
					var cmsEntityMetaGetInformationCommandParameter = new CmsEntityMetaGetInformationCommandParameter()
					{
						EntityId = IsCreated ? (int?)Id : null,
						EntityTypeKey = TypeParameter
					};
					cmsEntityMetaGetInformationCommand.ConfigureCommand(cmsEntityMetaGetInformationCommandParameter);
					_entityMetaInformation = new BusinessServiceFacade<CmsEntityMetaInformation, int>().FindOne(cmsEntityMetaGetInformationCommand) ?? new CmsEntityMetaInformation();
					_isMetaInformationLoaded = true;
				}
				return _entityMetaInformation ?? new CmsEntityMetaInformation();
			}
			set
			{
				_entityMetaInformation = value;
				_isMetaInformationLoaded = true;
			}
		}

		[System.Web.Script.Serialization.ScriptIgnore]
		[System.Xml.Serialization.XmlIgnore]
		public IList<CmsEntityMeta> Metas
		{
			get
			{
				// Returns a new list, so adding to or removing from it does not change the entity;
				// assigning the property merges through SetMetas instead.
				return EntityMetaInformation != null ? EntityMetaInformation.AllMetas.ToList() : new List<CmsEntityMeta>();
			}
			set
			{
				SetMetas(value);
			}
		}

		public T GetMetaValue<T>(string metaFieldName)
		{
			// Returns default(T) when no value with that name exists or all such values convert to
			// null.
			return GetMetaValues<T>(metaFieldName).FirstOrDefault();
		}

		public IEnumerable<T> GetMetaValues<T>(string metaFieldName)
		{
			var retVal = new List<T>();
			var cmsEntityMetas = EntityMetaInformation.AllMetas;
			if (cmsEntityMetas != null)
			{
				foreach (var entityMeta in cmsEntityMetas.Where(p => p.MetaFieldName == metaFieldName))
				{
					if (entityMeta != null)
					{
						// Conversion uses the field type stored on the meta, and the cast to T
						// throws InvalidCastException if that type does not match T.
						var value = TypeInterpreter.GetValue(entityMeta.MetaFieldType, entityMeta.EntityMetaValue, EntitiesConverter.ConvertToType);
						if (value != null)
						{
							retVal.Add((T)value);
						}
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Устанавливает значение заданного свойства для заданного типа сущности, если существует, и в памяти.
		/// Тип должен быть указан, так как при нулевом значении неизвестен тип в словаре.
		/// При создании необходимо вызвать метод Save.
		/// </summary>
		public void SetMetaValue(string metaFieldName, object metaValue, Type metaType, bool immediatelyCreate = false)
		{
			// This searches Metas, while the readers above use AllMetas.
			var entityMeta = EntityMetaInformation.Metas != null ? EntityMetaInformation.Metas.FirstOrDefault(p => p.MetaFieldName == metaFieldName) : null;
			if (entityMeta != null)
			{
				// A null value is stored as an empty string.
				entityMeta.EntityMetaValue = metaValue != null ? ConvertMetaValueToString(metaValue, metaType) : "";
				if (immediatelyCreate)
				{
					new BusinessServiceFacade<CmsEntityMeta, int>().Save(entityMeta);
				}
			}
			else
			{
				var cmsMetaFieldGetByNameAndEntityTypeCommand = DependencyServiceLocator.Current.GetInstance<CmsMetaFieldGetByNameAndEntityTypeCommand>();
				// A non-null value's runtime type wins over metaType, so a boxed int passed with
				// typeof(object) registers an Int32 field.
				var metaFieldType = metaValue != null ? metaValue.GetType() : metaType;
				var cmsMetaFieldGetByNameCommandParameter = new CmsMetaFieldGetByNameCommandParameter()
				{
					MetaFieldName = metaFieldName,
					MetaFieldType = TypeInterpreter.GetTypeName(metaFieldType),
					EntityType = TypeParameter
				};
				cmsMetaFieldGetByNameAndEntityTypeCommand.ConfigureCommand(cmsMetaFieldGetByNameCommandParameter);
				var businessServiceFacade = new BusinessServiceFacade<CmsEntityMetaField, int>();
				// Проверка, есть ли уже вообще такое поле
				var result = businessServiceFacade.FindOne(cmsMetaFieldGetByNameAndEntityTypeCommand);
				// No field definition exists for this name, type and entity type, so one is
				// created inside a transaction and returned by the create command.
				if (result == null)
				{
					var cmsEntityPropertyCreateCommand = DependencyServiceLocator.Current.GetInstance<CmsEntityPropertyCreateCommand>();
					cmsEntityPropertyCreateCommand.ConfigureCommand(new CmsEntityPropertyCreateCommandParameter()
					{
						MetaFieldName = metaFieldName,
						MetaFieldType = TypeInterpreter.GetTypeName(metaFieldType),
						EntityType = TypeParameter
					});
					using (var transaction = new BusinessServiceTransaction<CmsEntityMetaField>())
					{
						result = businessServiceFacade.FindOne(cmsEntityPropertyCreateCommand);
						transaction.Commit();
					}
				}
				var newEntityMeta = new CmsEntityMeta()
				{
					EntityMetaFieldLinkId = result.EntityMetaFieldLinkId,
					MetaFieldName = result.MetaFieldName,
					EntityId = Id,
					EntityMetaValue = metaValue != null ? ConvertMetaValueToString(metaValue, metaType) : ""
				};
				if (immediatelyCreate)
				{
					new BusinessServiceFacade<CmsEntityMeta, int>().Add(newEntityMeta);
				}
				// The new entry is kept in memory even when it was not saved, so a later Save can
				// persist it.
				EntityMetaInformation.Metas.Add(newEntityMeta);
			}
		}

		private static string ConvertMetaValueToString(object metaValue, Type type)
		{
			// List<> values go through StoreMe and any other type through its own ToString.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return metaValue.StoreMe(type);
			}
			return metaValue.ToString();
		}

		/// <summary>
		/// Устанавливает значение заданного свойства для заданного типа сущности, если существует, и в памяти.
		/// При создании необходимо вызвать метод Save.
		/// </summary>
		public void SetMetaValue<T>(string metaFieldName, T metaValue, bool immediatelyCreate = false)
		{
			// typeof(T) supplies the type even when metaValue is null.
			SetMetaValue(metaFieldName, metaValue, typeof(T), immediatelyCreate);
		}

		private void SetMetas(IList<CmsEntityMeta> listMetas)
		{
			// A null or empty list leaves the metas unchanged, and existing entries whose names
			// are absent from the input are kept.
			if (listMetas != null && listMetas.Count > 0)
			{
				var currentMetas = EntityMetaInformation.Metas;
				foreach (var listItem in listMetas)
				{
					if (listItem != null)
					{
						var currentMeta = currentMetas.FirstOrDefault(p => p.MetaFieldName == listItem.MetaFieldName);
						if (currentMeta != null)
						{
							// A match by name is replaced at the same position, so the order of
							// the metas is preserved.
							currentMetas[currentMetas.IndexOf(currentMeta)] = listItem;
						}
						else
						{
							currentMetas.Add(listItem);
						}
					}
				}
			}
		}

		protected CmsComplexEntityObject() : base() {}
	}
}
