/*
 * Converts CmsTemplate entities into SqlParameter lists for stored procedures and rebuilds
 * CmsTemplate objects from SqlDataReader rows. MapTo looks the procedure name up in a static
 * table. The two select procedures go to a shared base mapper built with five property names. Add
 * and save go to hand-written builders, and any other name falls through to the inherited MapTo.
 * MapFrom reads one row into a template. MapFromMulti is called per row across two result sets: it
 * builds the template from the first set and appends regions from the second onto the entity the
 * caller passes back in.
 */
namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;

	using Lannorex.ContentManagementFramework.Domain;
	using Lannorex.DomainFramework.Common;
	using Lannorex.DomainFramework.DataAccess.SqlDatabase;
	using Lannorex.DomainFramework.Domain;

	#endregion

	/// <summary>
	/// Tranfrom CmsTemplate to sql parameters and restore CmsTemplate from result of sql query
	/// </summary>
	[SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2101:MethodMustNotContainMoreLinesThan", Justification = "No breakup required")]
	internal class CmsTemplateDataMapper : BaseSqlEntityDataMapper<CmsTemplate, int>
	{
		#region Private static fields

		/// <summary>
		/// Based information about property "SiteGroup", "Site", "SiteCategory", "TemplateRegions", "TemplateRegionsCount"
		/// </summary>
		private static BaseSqlEntityDataMapper<CmsTemplate, int> _based
			 = new BaseSqlEntityDataMapper<CmsTemplate, int>(new[] { "SiteGroup", "Site", "SiteCategory", "TemplateRegions", "TemplateRegionsCount" });

		/// <summary>
		/// Key - name of stored procedure, Value - function for serializing CmsTemplate to sql parameters
		/// </summary>
		private static Dictionary<string, Func<object, IList<SqlParameter>>> _mappersTo
			= new Dictionary<string, Func<object, IList<SqlParameter>>>
			  {
				  { "cms_sp_TemplateSelectAll", p => _based.MapTo("cms_sp_TemplateSelectAll", p, false) },
				  { "cms_sp_TemplateSelectOne", p => _based.MapTo("cms_sp_TemplateSelectOne", p, false) },
				  { "cms_sp_TemplateAdd", CreateMapperForTemplateCreate },
				  { "cms_sp_TemplateSave", CreateMapperForTemplateUpdate }
			  };

		#endregion

		#region Public methods

		/// <summary>
		/// Position sensitive mapping parameters to sql query 
		/// </summary>
		/// <param name="sp">Name of stored procedure</param>
		/// <param name="parameter">Instance of CmsTemplate</param>
		/// <param name="isForCreate">Use create or update mapper</param>
		/// <returns>Mapping result</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Validates in Guard")]
		public override IList<SqlParameter> MapTo(string sp, object parameter, bool isForCreate)
		{
			Guard.ArgumentNotEmpty(sp, "sp");
			Guard.ArgumentNotNull(parameter, "parameter");

			// Names are matched exactly with the dictionary's default comparer. For the four
			// listed procedures isForCreate is ignored; only unlisted names pass it on to the base
			// mapper.
			return _mappersTo.ContainsKey(sp)
			       	? _mappersTo[sp](parameter)
			       	: base.MapTo(sp, parameter, isForCreate);
		}

		/// <summary>
		/// Serialize information from sql query to CmsTemplate entity
		/// </summary>
		/// <param name="sp">Name of stored procedure</param>
		/// <param name="reader">Sql query result</param>
		/// <returns>Instance of CmsTemplate</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Validates in Guard")]
		public override CmsTemplate MapFrom(string sp, SqlDataReader reader)
		{
			Guard.ArgumentNotEmpty(sp, "sp");
			Guard.ArgumentNotNull(reader, "reader");

			// Columns are found by name, so their order in the result set does not matter.
			// Nullable columns are tested with IsDBNull first because the typed getters throw on a
			// database NULL. TemplateName, TemplateUrl and the other non-nullable columns
			// therefore must never be NULL.
			CmsTemplate entity = new CmsTemplate
			{
				Id = reader.GetInt32(reader.GetOrdinal("TemplateId")),
				SiteId = reader.IsDBNull(reader.GetOrdinal("SiteId"))
					? (int?)null
					: reader.GetInt32(reader.GetOrdinal("SiteId")),
				SiteGroupId = reader.IsDBNull(reader.GetOrdinal("SiteGroupId"))
					? (int?)null
					: reader.GetInt32(reader.GetOrdinal("SiteGroupId")),
				TemplateName = reader.GetString(reader.GetOrdinal("TemplateName")),
				TemplateUrl = reader.GetString(reader.GetOrdinal("TemplateUrl")),
				TemplateTypeKey = reader.GetInt32(reader.GetOrdinal("TemplateTypeKey")),
				IsDefault = reader.GetBoolean(reader.GetOrdinal("IsDefault")),
				CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
				DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
				LastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy"))
					? (int?)null
					: reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")),
				DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated"))
					? (DateTime?)null
					: reader.GetDateTime(reader.GetOrdinal("DateLastUpdated")),
				TemplateRegionsCount = reader.GetInt32(reader.GetOrdinal("TemplateRegionsCount")),
				DefaultRegionId = reader.IsDBNull(reader.GetOrdinal("DefaultRegionId"))
					? (int?)null
					: reader.GetInt32(reader.GetOrdinal("DefaultRegionId"))
			};

			return entity;
		}

		/// <summary>
		/// Serialize information from sql query to CmsTemplate entity
		/// </summary>
		/// <param name="sp">Name of stored procedure</param>
		/// <param name="reader">Sql query result</param>
		/// <param name="stepEntity">Result from previous step in aggregation</param>
		/// <param name="index">Index of select statement</param>
		/// <returns>Instance of CmsTemplate</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Validates in Guard"), 
		SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Check for concrete sp"), 
		SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Check for concrete sp")]
		public override CmsTemplate MapFromMulti(string sp, SqlDataReader reader, CmsTemplate stepEntity, int index)
		{
			Guard.ArgumentNotEmpty(sp, "sp");
			Guard.ArgumentNotNull(reader, "reader");
			
			// index names the result set the current row came from: 0 for the template row, 1 for
			// its region rows. The caller must feed the returned entity back in as stepEntity for
			// every later row.
			if (index == 0)
			{
				// Same column mapping as MapFrom except that TemplateRegionsCount is not read, so
				// the first result set here need not contain that column.
				CmsTemplate entity = new CmsTemplate
				{
					Id = reader.GetInt32(reader.GetOrdinal("TemplateId")),
					SiteId = reader.IsDBNull(reader.GetOrdinal("SiteId"))
						? (int?)null
						: reader.GetInt32(reader.GetOrdinal("SiteId")),
					SiteGroupId = reader.IsDBNull(reader.GetOrdinal("SiteGroupId"))
						? (int?)null
						: reader.GetInt32(reader.GetOrdinal("SiteGroupId")),
					TemplateName = reader.GetString(reader.GetOrdinal("TemplateName")),
					TemplateUrl = reader.GetString(reader.GetOrdinal("TemplateUrl")),
					TemplateTypeKey = reader.GetInt32(reader.GetOrdinal("TemplateTypeKey")),
					IsDefault = reader.GetBoolean(reader.GetOrdinal("IsDefault")),
					CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
					DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
					LastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy"))
						? (int?)null
						: reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")),
					DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated"))
						? (DateTime?)null
						: reader.GetDateTime(reader.GetOrdinal("DateLastUpdated")),
					DefaultRegionId = reader.IsDBNull(reader.GetOrdinal("DefaultRegionId"))
						? (int?)null
						: reader.GetInt32(reader.GetOrdinal("DefaultRegionId"))
				};

				// Whatever stepEntity was passed in is replaced. If the first result set held
				// several rows, only the last one read would survive.
				stepEntity = entity;
			}
			else if (index == 1)
			{
				// Region rows need only TemplateRegionId, TemplateId and TemplateRegionName.
				CmsTemplateRegion region = new CmsTemplateRegion
				{
					Id = reader.GetInt32(reader.GetOrdinal("TemplateRegionId")),
					TemplateId = reader.GetInt32(reader.GetOrdinal("TemplateId")),
					TemplateRegionName = reader.GetString(reader.GetOrdinal("TemplateRegionName"))
				};

				// Requires stepEntity from an earlier index-0 row; a null stepEntity here throws
				// on the HasRegions access. The first region is stored as a one-element array, and
				// each later row builds a new list. For example, three region rows leave lists of
				// 1, 2 and then 3 items.
				stepEntity.TemplateRegions = !stepEntity.HasRegions 
					? (IList<CmsTemplateRegion>)new[] { region }
					: stepEntity.TemplateRegions.Concat(new[] { region }).ToList();
			}
			else
			{
				// Any index other than 0 or 1, including a negative one, ends mapping with an
				// exception whose message carries that index.
				throw new InvalidOperationException(string.Format("Stored procedure {0} can't return more than {1} result", sp, index));
			}

			return stepEntity;
		}

		#endregion

		#region Private static methods

		/// <summary>
		/// Creates collection of sql parameters for inserting CmsTemplate
		/// </summary>
		/// <param name="parameter">The entity which need map to parameters</param>
		/// <returns>Collection of sql parameters</returns>
		private static IList<SqlParameter> CreateMapperForTemplateCreate(object parameter)
		{
			// When parameter is not a CmsTemplate, an empty list is returned instead of throwing.
			IList<SqlParameter> sqlParameters = new List<SqlParameter>();

			CmsTemplate template = parameter as CmsTemplate;
			if (template != null)
			{
				// Marked ReturnValue, so after execution this parameter's Value holds the
				// procedure's RETURN value rather than sending template.Id in. It is the only name
				// here written with the "@" prefix.
				sqlParameters.Add(new SqlParameter("@Id", template.Id) { Direction = ParameterDirection.ReturnValue });

				// SiteId and SiteGroupId are left out entirely when they have no value, instead of
				// being sent as NULL.
				if (template.SiteId.HasValue)
				{
					sqlParameters.Add(new SqlParameter("SiteId", template.SiteId.Value));
				}

				if (template.SiteGroupId.HasValue)
				{
					sqlParameters.Add(new SqlParameter("SiteGroupId", template.SiteGroupId.Value));
				}

				sqlParameters.Add(new SqlParameter("TemplateName", template.TemplateName));
				sqlParameters.Add(new SqlParameter("TemplateUrl", template.TemplateUrl));
				sqlParameters.Add(new SqlParameter("TemplateTypeKey", template.TemplateTypeKey));
				sqlParameters.Add(new SqlParameter("IsDefault", template.IsDefault));
				// Unlike SiteId, this nullable value is added even when empty. A parameter whose
				// Value is null, not DBNull.Value, is treated by ADO.NET as not supplied.
				sqlParameters.Add(new SqlParameter("DefaultRegionId", template.DefaultRegionId));

				// Aggregate without a seed throws on an empty sequence, so joining runs only
				// inside this check.
				if (template.HasRegions)
				{
					const string delimiter = ";";
					// Region names are joined in list order, for example Header, Body and Footer
					// become "Header;Body;Footer". A name that itself contains ";" cannot be told
					// apart from two names in the joined string.
					sqlParameters.Add(new SqlParameter("TemplateRegions", template.TemplateRegions.Select(p => p.TemplateRegionName).Aggregate((working, next) => working + delimiter + next)));
					// The delimiter is sent alongside the joined string so the procedure receives
					// both the separator and the list.
					sqlParameters.Add(new SqlParameter("TemplareRegionDelimiter", delimiter));
				}

				// Only the create path sends CreatedBy and DateCreated; the update path sends the
				// LastUpdated pair instead.
				sqlParameters.Add(new SqlParameter("CreatedBy", template.CreatedBy));
				sqlParameters.Add(new SqlParameter("DateCreated", template.DateCreated));
			}

			return sqlParameters;
		}

		/// <summary>
		/// Creates collection of sql parameters for updating CmsTemplate
		/// </summary>
		/// <param name="parameter">The entity which need map to parameters</param>
		/// <returns>Collection of sql parameters</returns>
		private static IList<SqlParameter> CreateMapperForTemplateUpdate(object parameter)
		{
			// Mirrors the create builder, with three differences: the key goes in as an input
			// named TemplateId, the region parameters come before the name fields, and the audit
			// pair is LastUpdatedBy/DateLastUpdated.
			IList<SqlParameter> sqlParameters = new List<SqlParameter>();

			CmsTemplate template = parameter as CmsTemplate;
			if (template != null)
			{
				// Here the existing Id is sent in to identify the row, instead of being read back
				// as a return value.
				sqlParameters.Add(new SqlParameter("TemplateId", template.Id));

				if (template.SiteId.HasValue)
				{
					sqlParameters.Add(new SqlParameter("SiteId", template.SiteId.Value));
				}

				if (template.SiteGroupId.HasValue)
				{
					sqlParameters.Add(new SqlParameter("SiteGroupId", template.SiteGroupId.Value));
				}

				// The same join as on create: the names plus the ";" delimiter, added only when
				// the template has regions.
				if (template.HasRegions)
				{
					const string delimiter = ";";
					sqlParameters.Add(new SqlParameter("TemplateRegions", template.TemplateRegions.Select(p => p.TemplateRegionName).Aggregate((working, next) => working + delimiter + next)));
					sqlParameters.Add(new SqlParameter("TemplareRegionDelimiter", delimiter));
				}

				sqlParameters.Add(new SqlParameter("TemplateName", template.TemplateName));
				sqlParameters.Add(new SqlParameter("TemplateUrl", template.TemplateUrl));
				sqlParameters.Add(new SqlParameter("TemplateTypeKey", template.TemplateTypeKey));
				sqlParameters.Add(new SqlParameter("IsDefault", template.IsDefault));
				sqlParameters.Add(new SqlParameter("DefaultRegionId", template.DefaultRegionId));
				// LastUpdatedBy and DateLastUpdated are nullable and added even without a value,
				// so an unset value is treated as not supplied, as with DefaultRegionId.
				sqlParameters.Add(new SqlParameter("LastUpdatedBy", template.LastUpdatedBy));
				sqlParameters.Add(new SqlParameter("DateLastUpdated", template.DateLastUpdated));
			}

			return sqlParameters;
		}

		#endregion
	}
}
