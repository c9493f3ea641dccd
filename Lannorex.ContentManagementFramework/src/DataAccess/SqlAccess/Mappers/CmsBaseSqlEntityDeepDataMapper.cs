/*
 * Builds entities from SqlDataReader rows. MapFrom handles one row per call, and MapFromMulti
 * handles one result set index per call, joining rows from several result sets into one root
 * entity. Column names are split at the first underscore into property paths, so Author_Name fills
 * the Name of a nested Author object that an Author_Id column creates. Every object made during a
 * multi-set load is registered against the root entity, and later sets link their rows to those
 * objects through the predicates and properties in SqlMultiMapperSettings. Column order and
 * property lookups are cached by command and index, and by type and name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Domain;
using FastReflectionLib;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
	internal class CmsBaseSqlEntityDeepDataMapper<TEntity, TKey> : BaseSqlEntityDataMapper<TEntity, TKey>
		where TEntity : class, IEntityObject<TKey>, new()
		where TKey : IComparable<TKey>, IEquatable<TKey>
	{
		/// <summary>
		/// Per-index mapping rules for multi result set loading; when this is null, MapFromMulti
		/// throws.
		/// </summary>
		private readonly SqlMultiMapperSettings<TEntity> _settings;

		/// <summary>
		/// Sorted column names per "command_index" key, shared by every mapper instance and filled
		/// once under a lock, so later readers for the same key must return the same columns.
		/// </summary>
		private static readonly Dictionary<string, List<string>> _readerColumns = new Dictionary<string, List<string>>();

		/// <summary>
		/// Objects created during one multi-set load, grouped by type and keyed weakly by the root
		/// entity, so the registry lives only as long as that entity.
		/// </summary>
		private static readonly ConditionalWeakTable<IEntityObject, Dictionary<Type, List<object>>> _loadedEntities = new ConditionalWeakTable<IEntityObject, Dictionary<Type, List<object>>>();

		internal SqlMultiMapperSettings<TEntity> Settings{ get { return _settings; } }

		public CmsBaseSqlEntityDeepDataMapper()
		{
			_properties = new Dictionary<string, PropertyInfo>();
		}

		/// <summary>
		/// Cache of property lookups keyed by type full name and property name, including lookups
		/// that found nothing.
		/// </summary>
		readonly Dictionary<string, PropertyInfo> _properties;

		public CmsBaseSqlEntityDeepDataMapper(IList<string> ignoreToProperties, IList<string> ignoreFromProperties, SqlMultiMapperSettings<TEntity> settings = null)
			: base(ignoreToProperties, ignoreFromProperties)
		{
			_properties = new Dictionary<string, PropertyInfo>();
			_settings = settings;
		}

		internal bool IsMultiPropertiesAssigned<TParameter>()
		{
			return _settings != null && (_settings.IsRegisteredForParameter<TParameter>());
		}

		/// <summary>
		/// Получить все сущности из цепочки шагов. Если их еще нет - создать
		/// </summary>
		internal static List<object> GetEntitesOfType(TEntity stepEntity, Type type)
		{
			// The same list instance is returned on every call for a given root and type, so
			// callers add to it directly.
			Dictionary<Type, List<object>> entityRegistry;
			_loadedEntities.TryGetValue(stepEntity, out entityRegistry);
			if (entityRegistry == null)
			{
				entityRegistry = new Dictionary<Type, List<object>>();
				_loadedEntities.Add(stepEntity, entityRegistry);
			}
			if (!entityRegistry.ContainsKey(type))
			{
				entityRegistry[type] = new List<object>();
			}
			return entityRegistry[type];
		}

		/// <summary>
		/// Maps the current row of result set number index and returns the root entity, which the
		/// caller passes back in for the next set.
		/// </summary>
		public override TEntity MapFromMulti(string sp, SqlDataReader reader, TEntity stepEntity, int index)
		{
			if (_settings == null)
			{
				throw new NullReferenceException("Mapper configuration for multi reader is not provded.");
			}
			// With FirstSetIsEntity, set 0 always starts a new root filled from the row and
			// ignores any root passed in.
			if (index == 0 && _settings.FirstSetIsEntity)
			{
				stepEntity = new TEntity();
				MapFromReader(stepEntity, reader, sp, index, stepEntity);
				GetEntitesOfType(stepEntity, typeof(TEntity)).Add(stepEntity);
				return stepEntity;
			}

			// A null root in a later set gets an empty root, so related rows still have an owner
			// to register under.
			if (stepEntity == null)
			{
				stepEntity = new TEntity();
				GetEntitesOfType(stepEntity, typeof(TEntity)).Add(stepEntity);
			}
			// The lookup key is sp plus index, so sp must be the command name the settings were
			// registered under.
			var propertyMapping = _settings.GetProperty(sp, index);
			if (propertyMapping == null)
			{
				throw new ArgumentOutOfRangeException(string.Format("Mapper configuration for multi reader is not provded for {0} index.", index));
			}
			var property = propertyMapping.Property;
			// For a collection property each row maps to its first generic argument, e.g. a
			// List<Comment> property maps each row to a Comment.
			var type = property.PropertyType.IsEnumerable() ? property.PropertyType.GetGenericArguments()[0] : property.PropertyType;
			// Simple types take only the first column's value, converted from its string form;
			// other types get a new object filled from all columns.
			var result = type.IsSimpleType() ?
				Converter.ChangeType(reader.GetSqlValue(0).ToString(), typeof(string), type) :
				MapFromReader(type, reader, sp, index, stepEntity);

			GetEntitesOfType(stepEntity, type).Add(result);

			// Candidates are every registered object of the list entity type, including nested
			// objects made from id columns in earlier sets.
			var entitiesForMatching = GetEntitesOfType(stepEntity, propertyMapping.ListEntityType);
			var entityForMatching = GetEntityForMatching(stepEntity);
			// The predicate receives the new row object, the candidate and the matching context;
			// each match gets the object set or appended, and the back property points the object
			// at that candidate.
			foreach (var p in entitiesForMatching.Where(p => propertyMapping.Matching(result, p, entityForMatching)))
			{
				SetProperty(p, result, property);
				if (propertyMapping.BackProperty != null)
				{
					SetProperty(result, p, propertyMapping.BackProperty);
				}
			}

			return stepEntity;
		}

		/// <summary>
		/// Override to pass something other than the root entity as the third argument of matching
		/// predicates.
		/// </summary>
		protected virtual object GetEntityForMatching(TEntity stepEntity)
		{
			return stepEntity;
		}

		/// <summary>
		/// Collection properties get value appended, and a List of the element type is created when
		/// the current value is null or not an IList; other properties are overwritten.
		/// </summary>
		private static void SetProperty(object entity, object value, PropertyInfo property)
		{
			if (!property.PropertyType.IsEnumerable())
			{
				property.FastSetValue(entity, value);
			}
			else
			{
				var list = property.FastGetValue(entity) as IList;
				var type = property.PropertyType.GetGenericArguments()[0];
				if (list == null)
				{
					list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
					property.FastSetValue(entity, list);
				}
				list.Add(value);
			}
		}

		/// <summary>
		/// Single-row mapping uses a null index, so its column cache key ends with an underscore.
		/// </summary>
		public override TEntity MapFrom(string sp, SqlDataReader reader)
		{
			return MapFromReader<TEntity>(reader, sp, null);
		}

		protected virtual T MapFromReader<T>(SqlDataReader reader, string sp, int? index, TEntity stepEntity = null)
		{
			return (T)MapFromReader(typeof(T), reader, sp, index);
		}

		protected virtual object MapFromReader(Type type, SqlDataReader reader, string sp, int? index, TEntity stepEntity = null)
		{
			var result = Activator.CreateInstance(type);
			MapFromReader(result, reader, sp, index, stepEntity);
			return result;
		}

		/// <summary>
		/// Empty strings from the reader become null before conversion, so an empty id column does
		/// not create a nested object.
		/// </summary>
		protected virtual void MapFromReader(object entity, SqlDataReader reader, string sp, int? index, TEntity stepEntity = null)
		{
			var createdEntities = new List<object>{ entity };
			var readerColumns = GetReaderColumns(GetKey(sp, index), reader);
			// GetReaderColumns puts id columns first, so nested objects exist before their other
			// columns are written.
			foreach (var columnName in readerColumns)
			{
				var value = reader[columnName].ToString();
				SetValue(columnName, entity, value == string.Empty ? null : value, sp, stepEntity, createdEntities);
			}
		}

		/// <summary>
		/// Walks a column name one underscore segment at a time, recursing into the nested object
		/// with the part after the first underscore.
		/// </summary>
		protected virtual void SetValue(string name, object obj, object value, string sp, TEntity stepEntity, List<object> createdEntities)
		{
			var propertyName = name.Contains("_") ? name.Substring(0, name.IndexOf("_")) : name;
			var property = GetProperty(obj, propertyName);
			var resultEntity = obj as IGenericCmsEntity;

			// Unknown properties are traced and skipped instead of failing the row, unless the
			// target is a generic CMS entity, which stores values by name.
			if (property == null)
			{
				if (resultEntity == null)
				{
					var errorMsg =
						string.Format(
							"Wrong property name {0} for type {1}. Please check Stored Procedure '{2}'",
							propertyName, obj.GetType().Name, sp);
					Trace.WriteLine(errorMsg);
					return;
				}
			}

			// Generic CMS entities take the full column name as a value even when it contains
			// underscores, so their nested paths are not followed.
			if (!name.Contains("_") || resultEntity != null)
			{
				try
				{
					if (property != null)
					{
						if (property.CanWrite)
						{
							property.FastSetValue(obj,
								Converter.ChangeType(value, property.PropertyType));
						}
					}
					if (resultEntity != null)
					{
						resultEntity.Add(name, Converter.ObjectToString(value));
					}
				}
				catch (Exception ex)
				{
					throw new Exception(string.Format("Type: [{3}]; Property: [{0}]; Value : [{1}]; Exception : {2}", property.Name, value, ex.Message, obj.GetType().Name), ex);
				}
			}
			else
			{
				var child = property.FastGetValue(obj);
				var childName = name.Substring(name.IndexOf("_") + 1);
				// A missing nested object is created only by its non-null id column; e.g.
				// Author_Id = 5 creates Author, but Author_Name on a null Author is dropped.
				if (child == null && childName.ToLower() == "id" && value != null)
				{
					child = Activator.CreateInstance(property.PropertyType);
					createdEntities.Add(child);
					// During multi-set loads the nested object is registered under its property
					// type, so later sets can match rows to it.
					if (stepEntity != null)
					{
						var entities = GetEntitesOfType(stepEntity, property.PropertyType);
						entities.Add(child);
					}
					property.FastSetValue(obj, child);
				}
				if (child != null)
				{
					SetValue(childName, child, value, sp, stepEntity, createdEntities);
				}
			}
		}

		private PropertyInfo GetProperty(object obj, string propertyName)
		{
			var key = string.Format("{0}_{1}", obj.GetType().FullName, propertyName);
			return _properties.ContainsKey(key)
				? _properties[key]
				: (_properties[key] = obj.GetType().GetProperties().FirstOrDefault(p => p.Name == propertyName));
		}

		private static IEnumerable<string> GetReaderColumns(string key, SqlDataReader reader)
		{
			lock (_readerColumns)
			{
				if (_readerColumns.ContainsKey(key))
				{
					return _readerColumns[key];
				}
				// Orders id columns first, then by underscore count; e.g. Name, Author_Name,
				// Author_Id, Id becomes Id, Author_Id, Name, Author_Name.
				return _readerColumns[key] = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).
					OrderByDescending(p => p.ToLower() == "id" || p.EndsWith("_id", true, CultureInfo.InvariantCulture)).
					ThenBy(p => p.Count(q => q == '_')).ToList();
			}
		}

		private static string GetKey(string sp, int? index)
		{
			return string.Format("{0}_{1}", sp, index);
		}
	}
}
