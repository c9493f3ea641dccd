using System;
using System.Linq;
using System.Xml.Serialization;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Lannorex.DomainFramework.BusinessService;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Шаблон страниц
	/// </summary>
	[Serializable]
	public class CmsTemplate : CmsSiteEntityObject
	{
		private IEnumerable<CmsTemplateRegion> _templateRegions;
		private int _templateRegionsCount;

		/// <summary>
		/// Тип шаблона
		/// </summary>
		public CmsTemplateTypeKind TemplateType
		{
			get { return (CmsTemplateTypeKind)System.Enum.ToObject(typeof(CmsTemplateTypeKind), TemplateTypeKey); }
		}

		/// <summary>
		/// Описание типа шаблона
		/// </summary>
		public string TemplateTypeDescription
		{
			get { return TemplateType.GetDescription(); }
		}

		/// <summary>
		/// Количество регионов в шаблоне
		/// </summary>
		public int TemplateRegionsCount
		{
			get
			{
				// Zero means not counted yet, so a zero result is recounted on every read. Only
				// already loaded regions are counted, and this never triggers a load. Once the
				// count is nonzero, later region assignments are ignored: if it is set to 3 and
				// then 5 regions are assigned, it still reads 3.
				if (_templateRegionsCount == 0)
				{
					_templateRegionsCount = _templateRegions != null ? _templateRegions.Count() : 0;
				}
				return _templateRegionsCount;
			}
			set
			{
				if (value >= 0)
				{
					_templateRegionsCount = value;
				}
			}

		}

		/// <summary>
		/// Содержит ли шаблон регионы
		/// </summary>
		[ScriptIgnore]
		[XmlIgnore]
		public bool HasRegions
		{
			// True once regions are loaded or assigned, even if the list is empty. It never runs a
			// query.
			get { return _templateRegions != null; }
		}

		/// <summary>
		/// Коллекция регионов шаблона
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public IEnumerable<CmsTemplateRegion> TemplateRegions
		{
			get
			{
				if (_templateRegions == null)
				{
					// Loads every region and filters by TemplateId in memory. The result is cached
					// even when empty, so later changes are not seen.
					_templateRegions =
						(new BusinessServiceFacade<CmsTemplateRegion, int>()).FindAll()
							.Where(p => p.TemplateId == Id)
							.ToList();
				}

				return _templateRegions;
			}
			set
			{
				// Null is ignored, so the regions cannot be reset to force a reload.
				if (value != null)
				{
					_templateRegions = value.ToList();
				}
			}
		}

		/// <summary>
		/// Название шаблона
		/// </summary>
		public virtual string TemplateName { get; set; }
		/// <summary>
		/// УРЛ шаблона
		/// </summary>
		public virtual string TemplateUrl { get; set; }
		/// <summary>
		/// Тип шаблона
		/// </summary>
		public virtual int TemplateTypeKey { get; set; }
		/// <summary>
		/// Шаблон по умолчанию
		/// </summary>
		public virtual bool IsDefault { get; set; }
		/// <summary>
		/// Регион шаблона по умолчанию
		/// </summary>
		public virtual int? DefaultRegionId { get; set; }

		public override string TypeParameter
		{
			get { return "Template"; }
		}
	}
}
