using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.SystemFacade.Utilities;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.SystemFacade.Extensions
{
	/// <summary>
	/// Класс сериализации сущностей.
	/// </summary>
	[ComVisible(false)]
	public static class EntitySerializator
	{
		/// <summary>
		/// Используемый сериализатор из <see cref="ObjectSerializers" />.
		/// </summary>
		private static ObjectSerializers _usedSerializer = ObjectSerializers.Xml;

		/// <summary>
		/// Подготавливает указанную сущность для сохранения в репозиторий.
		/// </summary>
		/// <typeparam name="T">
		/// Тип сохраняемой сущности.
		/// </typeparam>
		/// <param name="entity">
		/// Сохраняемая сущность.
		/// </param>
		/// <returns>
		/// <c>string</c> с сериализованной сущностью.
		/// </returns>
		[ComVisible(false)]
		public static string StoreMe<T>(this T entity) where T : class, new()
		{
			Guard.ArgumentNotNull(entity, "entity");

			string result = null;
			// Nothing in this class changes _usedSerializer from Xml. Any value without a case
			// leaves the result null.
			switch (_usedSerializer)
			{
				case ObjectSerializers.Jsv:
					result = ServiceStackTypeSerializer<T>.Serialize(entity);
					break;
				case ObjectSerializers.Xml:
					result = PlainXmlSerializer<T>.Serialize(entity);
					break;
			}

			return result;
		}

		/// <summary>
		/// Подготавливает указанную сущность для сохранения в репозиторий.
		/// </summary>
		/// <param name="entity">
		/// Сохраняемая сущность.
		/// </param>
		/// <param name="typeFrom">
		/// Тип сущности.
		/// </param>
		/// <returns>
		/// <c>string</c> с сериализованной сущностью.
		/// </returns>
		[ComVisible(false)]
		public static string StoreMe(this object entity, System.Type typeFrom)
		{
			Guard.ArgumentNotNull(entity, "entity");
			Guard.ArgumentNotNull(typeFrom, "typeFrom");

			// This overload always writes XML, whatever _usedSerializer holds. Its output reads
			// back through the DigUpFromString overload that takes a Type.
			return new PlainXmlSerializer(typeFrom).InnerSerialize(entity);
		}

		/// <summary>
		/// Получает сущность из сохраненной <c>string</c>.
		/// </summary>
		/// <typeparam name="T">
		/// Тип требуемой сущности.
		/// </typeparam>
		/// <param name="storedEntity">
		/// <c>string</c> с сериализованной сущностью.
		/// </param>
		/// <returns>
		/// Требуемая сущность.
		/// </returns>
		[ComVisible(false)]
		public static T DigUpFromString<T>(this string storedEntity) where T : class, new()
		{
			// Null or empty text is rejected before any parsing.
			Guard.ArgumentNotEmpty(storedEntity, "storedEntity");

			T result = default(T);
			// This must match the serializer StoreMe used, or the stored text will not parse into
			// T.
			switch (_usedSerializer)
			{
				case ObjectSerializers.Jsv:
					result = ServiceStackTypeSerializer<T>.Deserialize(storedEntity);
					break;
				case ObjectSerializers.Xml:
					result = PlainXmlSerializer<T>.Deserialize(storedEntity);
					break;
			}

			return result;
		}

		/// <summary>
		/// Получает сущность из сохраненной <c>string</c>.
		/// </summary>
		/// <param name="storedEntity">
		/// <c>string</c> с сериализованной сущностью.
		/// </param>
		/// <param name="typeFrom">
		/// Тип сущности.
		/// </param>
		/// <returns>
		/// Требуемая сущность.
		/// </returns>
		[ComVisible(false)]
		public static object DigUpFromString(this string storedEntity, System.Type typeFrom)
		{
			Guard.ArgumentNotEmpty(storedEntity, "storedEntity");

			// typeFrom is not checked here; it goes to PlainXmlSerializer as given.
			return new PlainXmlSerializer(typeFrom).InnerDeserialize(storedEntity);
		}
	}
}
