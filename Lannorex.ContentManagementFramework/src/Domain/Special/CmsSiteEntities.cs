using System;
using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
	/// <summary>
	/// Класс-контейнер для работы с множеством доменных объектов сразу
	/// </summary>
	public class CmsSiteEntities
	{
		/// <summary>
		/// Сайт
		/// </summary>
		public CmsSite Site { get; set; }

		/// <summary>
		/// Группа сайтов
		/// </summary>
		public CmsSiteGroup SiteGroup { get; set; }

		/// <summary>
		/// Типы контента сайта
		/// </summary>
		public List<CmsContentType> ContentTypes { get; set; }

		/// <summary>
		/// Контент
		/// </summary>
		public List<CmsContent> Contents { get; set; }

		/// <summary>
		/// Шаблоны страниц
		/// </summary>
		public List<CmsTemplate> Templates { get; set; }

		/// <summary>
		/// Регионы шаблонов
		/// </summary>
		public List<CmsTemplateRegion> TemplateRegions { get; set; }

		/// <summary>
		/// Медиа
		/// </summary>
		public List<CmsMedia> Media { get; set; }

		/// <summary>
		/// Медиа контент
		/// </summary>
		public List<CmsMediaContent> MediaContents { get; set; }

		/// <summary>
		/// Медиа файлы
		/// </summary>
		public List<CmsMediaFile> MediaFiles { get; set; }

		/// <summary>
		/// Связи медиа файлов и медиа контента
		/// </summary>
		public List<CmsMediaContentFileLink> MediaContentFileLinks { get; set; }

		/// <summary>
		/// Модули
		/// </summary>
		public List<CmsModule> Modules { get; set; }

		/// <summary>
		/// Страницы
		/// </summary>
		public List<CmsPage> Pages { get; set; }

		/// <summary>
		/// Контролы
		/// </summary>
		public List<CmsPageControl> PageControls { get; set; }

		/// <summary>
		/// MIME типы
		/// </summary>
		public List<CmsMimeType> MimeTypes { get; set; }

		/// <summary>
		/// Типы единиц мета-информации
		/// </summary>
		public List<CmsEntityMetaField> MetaFields { get; set; }

		/// <summary>
		/// Значения единиц мета-информации
		/// </summary>
		public List<CmsEntityMetaFieldLink> MetaFieldLinks { get; set; }

		/// <summary>
		/// Мета-информация
		/// </summary>
		public List<CmsEntityMeta> Metas { get; set; }

		/// <summary>
		/// Метод добавления мета-информации об объекты в CmsSiteEntities
		/// </summary>
		/// <param name="entityMetaInformation">Добавляемая мета-информация</param>
		public void AppendEntityMetaInformation(CmsEntityMetaInformation entityMetaInformation)
		{
			// A null list inside the argument is skipped. A null argument throws, and so does a
			// target list that a setter has replaced with null.
			if (entityMetaInformation.MetaFields != null)
			{
				// The filter runs lazily while items are being added, so an item repeated within
				// the same incoming list is also added only once. Contains relies on the element
				// type's equality.
				foreach (CmsEntityMetaField metaField in entityMetaInformation.MetaFields.Where(metaField => !MetaFields.Contains(metaField)))
				{
					MetaFields.Add(metaField);
				}
			}

			if (entityMetaInformation.MetaFieldLinks != null)
			{
				foreach (CmsEntityMetaFieldLink metaFieldLink in entityMetaInformation.MetaFieldLinks.Where(metaFieldLink => !MetaFieldLinks.Contains(metaFieldLink)))
				{
					MetaFieldLinks.Add(metaFieldLink);
				}
			}

			if (entityMetaInformation.Metas != null)
			{
				foreach (CmsEntityMeta entityMeta in entityMetaInformation.Metas.Where(entityMeta => !Metas.Contains(entityMeta)))
				{
					Metas.Add(entityMeta);
				}
			}
		}

		/// <summary>
		/// Метод добавления мета-информации об объекты в CmsSiteEntities
		/// </summary>
		/// <param name="entityMetaInformations">Добавляемая мета-информация</param>
		public void AppendEntityMetaInformation(IEnumerable<CmsEntityMetaInformation> entityMetaInformations)
		{
			// A null sequence throws. Elements are merged in order, so an item repeated across
			// them is added once.
			foreach (CmsEntityMetaInformation entityMetaInformation in entityMetaInformations)
			{
				AppendEntityMetaInformation(entityMetaInformation);
			}
		}

		/// <summary>
		/// Only the three meta lists start empty, which the Append methods need. All other lists
		/// stay null until assigned, so readers must check them.
		/// </summary>
		public CmsSiteEntities()
		{
			MetaFields = new List<CmsEntityMetaField>();
			MetaFieldLinks = new List<CmsEntityMetaFieldLink>();
			Metas = new List<CmsEntityMeta>();
		}
	}
}
