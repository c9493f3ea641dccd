/*
 * Maps CmsPage entities to and from stored procedure calls. Outgoing, MapTo picks a per-procedure
 * parameter builder from a static table filled once in the static constructor, and falls back to
 * the base mapper for any other procedure name. Incoming, MapFrom builds one page from a single
 * row and adds procedure-specific columns. MapFromMulti is called row by row over two result sets:
 * a call with index 0 builds the page and its template, and each call with index 1 adds a template
 * region and possibly one page control. After a page insert, the last MapFrom overload copies the
 * returned id back onto the entity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
	/// <summary>
	/// Specialises the base SQL mapper for CmsPage with int keys; MapTo and the values-based
	/// MapFrom fall back to the base class for procedures they do not handle themselves.
	/// </summary>
	internal class CmsPageDataMapper : BaseSqlEntityDataMapper<CmsPage, int>
	{
		/// <summary>
		/// A plain base-class instance, not this subclass, so the static lambdas below can reach
		/// the generic parameter mapping without re-entering this class's MapTo override.
		/// </summary>
		private static readonly BaseSqlEntityDataMapper<CmsPage, int> _based;
		/// <summary>
		/// Keyed by procedure name with the default case-sensitive comparer, so a name that differs
		/// only in case misses the table and goes to base.MapTo; each entry turns the caller's
		/// object into that procedure's parameter list.
		/// </summary>
		private static readonly Dictionary<string, Func<object, IList<SqlParameter>>> _mappersTo;

		/// <summary>
		/// Runs once, before the class is first used, and fills the table that every instance
		/// shares.
		/// </summary>
		static CmsPageDataMapper()
		{
			_based = new BaseSqlEntityDataMapper<CmsPage, int>(new[] { "SiteGroup", "Site", "SiteCategory", "SystemLanguage" });

			_mappersTo = new Dictionary<string, Func<object, IList<SqlParameter>>>();
			// These entries always pass false to the base mapping, whatever isForCreate the caller
			// gave.
			_mappersTo.Add("cms_sp_PageGetRoutes", p => _based.MapTo("cms_sp_PageGetRoutes", p, false));
			_mappersTo.Add("cms_sp_PageGetFrontEndPage", p => _based.MapTo("cms_sp_PageGetFrontEndPage", p, false));
			_mappersTo.Add("cms_sp_PageSelectAll", p => _based.MapTo("cms_sp_PageSelectAll", p, false));
			_mappersTo.Add("cms_sp_PageSelectOne", p => _based.MapTo("cms_sp_PageSelectOne", p, false));
			_mappersTo.Add("cms_sp_PagePreview", p => _based.MapTo("cms_sp_PagePreview", p, false));
			// Add and Save skip the base mapping entirely; their parameters come only from the
			// builders further down.
			_mappersTo.Add("cms_sp_PageAdd", CreateMapperForPageCreate);
			_mappersTo.Add("cms_sp_PageSave", CreateMapperForPageUpdate);
			// Delete sends the base mapper's parameters with a PageTypeParameter of "Page"
			// appended after them.
			_mappersTo.Add("cms_sp_PageDelete", p => _based.MapTo("cms_sp_PageDelete", p, false).Concat(CreateMapperForPageDelete(p)).ToList());
			_mappersTo.Add("cms_sp_PageSelectAllByTemplateId", p => _based.MapTo("cms_sp_PageSelectAllByTemplateId", p, false));
		}
     
		#region ex (to mapper)

		public override IList<SqlParameter> MapTo(string sp, object parameter, bool isForCreate)
		{
			Guard.ArgumentNotEmpty(sp, "sp");

			// Procedures not in the table, such as cms_sp_PageRevisionSelectAll, use the inherited
			// mapping with the caller's isForCreate.
			return _mappersTo.ContainsKey(sp)
						   ? _mappersTo[sp](parameter)
						   : base.MapTo(sp, parameter, isForCreate);
		}
		#endregion ex

		#region ex (from mapper)

		/// <summary>
		/// Reads the current row into a new page. GetOrdinal throws when a column is missing and
		/// the non-nullable Get calls throw on NULL, so every procedure read here must return
		/// PageId, PublicPageId, PageName, PageUrl, both type keys, UseFileCache, CreatedBy and
		/// DateCreated as non-null columns, plus the nullable columns that are checked with
		/// IsDBNull.
		/// </summary>
		public override CmsPage MapFrom(string sp, SqlDataReader reader)
		{
			Guard.ArgumentNotEmpty(sp, "sp");
			Guard.ArgumentNotNull(reader, "reader");

			var result = new CmsPage
			                 {
			                     Id = reader.GetInt32(reader.GetOrdinal("PageId")),
								 SiteId = reader.IsDBNull(reader.GetOrdinal("SiteId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("SiteId")),
								 SiteGroupId = reader.IsDBNull(reader.GetOrdinal("SiteGroupId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("SiteGroupId")),
								 SystemLanguageId = reader.IsDBNull(reader.GetOrdinal("SystemLanguageId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("SystemLanguageId")),
								 PublicPageId = reader.GetInt32(reader.GetOrdinal("PublicPageId")),
			                     PageName = reader.GetString(reader.GetOrdinal("PageName")),
			                     PageUrl = reader.GetString(reader.GetOrdinal("PageUrl")),
			                     PageTypeKey = reader.GetInt32(reader.GetOrdinal("PageTypeKey")),
			                     PageBehaviourTypeKey = reader.GetInt32(reader.GetOrdinal("PageBehaviourTypeKey")),
			                     UseFileCache = reader.GetBoolean(reader.GetOrdinal("UseFileCache")),
			                     CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
			                     DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
			                     LastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy"))
			                                         ? (int?)null
			                                         : reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")),
			                     DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated"))
			                                           ? (DateTime?) null
			                                           : reader.GetDateTime(reader.GetOrdinal("DateLastUpdated")),
                                 PageKey = !reader.IsDBNull(reader.GetOrdinal("PageKey")) ? reader.GetString(reader.GetOrdinal("PageKey")) : null
			                 };

			// Revision listings carry tree, user and publishing columns. On NULL the values fall
			// back to PageLevel 0, visible and published true, empty user names, and null dates
			// and flags.
			if (sp.Equals("cms_sp_PageRevisionSelectAll", StringComparison.OrdinalIgnoreCase))
			{
				// PageLevel is read with GetInt16, which does no conversion, so the column has to
				// be smallint; an int column throws.
				result.PageLevel = reader.IsDBNull(reader.GetOrdinal("PageLevel")) ? 0 : (int)reader.GetInt16(reader.GetOrdinal("PageLevel"));
				result.IsVisible = !reader.IsDBNull(reader.GetOrdinal("IsVisible")) ? reader.GetBoolean(reader.GetOrdinal("IsVisible")) : true;
				result.UserCreatedBy = !reader.IsDBNull(reader.GetOrdinal("UserCreatedBy")) ? reader.GetString(reader.GetOrdinal("UserCreatedBy")) : string.Empty;
				result.UserLastUpdatedBy = !reader.IsDBNull(reader.GetOrdinal("UserLastUpdatedBy")) ? reader.GetString(reader.GetOrdinal("UserLastUpdatedBy")) : string.Empty;
				result.IsPublished = !reader.IsDBNull(reader.GetOrdinal("IsPublished")) ? reader.GetBoolean(reader.GetOrdinal("IsPublished")) : true;
				result.PublishStartDate = reader.IsDBNull(reader.GetOrdinal("PublishStartDate")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("PublishStartDate"));
				result.PublishEndDate = reader.IsDBNull(reader.GetOrdinal("PublishEndDate")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("PublishEndDate"));
				result.IsLatestRevision = reader.IsDBNull(reader.GetOrdinal("IsLatestRevision")) ? (bool?)null : reader.GetBoolean(reader.GetOrdinal("IsLatestRevision"));
				result.IsLatestCompletedRevision = reader.IsDBNull(reader.GetOrdinal("IsLatestCompletedRevision")) ? (bool?)null : reader.GetBoolean(reader.GetOrdinal("IsLatestCompletedRevision"));
				result.IsDeleted = reader.IsDBNull(reader.GetOrdinal("IsDeleted")) ? (bool?)null : reader.GetBoolean(reader.GetOrdinal("IsDeleted"));
			}

			// The page listing procedures add parent and child counts and a flattened template
			// whose columns carry a Template_ prefix.
			if (sp.Equals("cms_sp_PageSelectAll", StringComparison.OrdinalIgnoreCase)
                        || sp.Equals("cms_sp_PageSelectChildPages", StringComparison.OrdinalIgnoreCase)
                        || sp.Equals("cms_sp_PageSelectParentPages", StringComparison.OrdinalIgnoreCase))
			{
				result.ParentPageId = reader.IsDBNull(reader.GetOrdinal("ParentPageId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("ParentPageId"));
				result.PageLevel = reader.IsDBNull(reader.GetOrdinal("PageLevel")) ? 0 : (int)reader.GetInt16(reader.GetOrdinal("PageLevel"));
				// A NULL child count reads as 0.
				result.ChildrenCount = !reader.IsDBNull(reader.GetOrdinal("ChildrenCount")) ? reader.GetInt32(reader.GetOrdinal("ChildrenCount")) : 0;
				result.IsVisible = !reader.IsDBNull(reader.GetOrdinal("IsVisible")) ? reader.GetBoolean(reader.GetOrdinal("IsVisible")) : true;
				result.UserCreatedBy = !reader.IsDBNull(reader.GetOrdinal("UserCreatedBy")) ? reader.GetString(reader.GetOrdinal("UserCreatedBy")) : string.Empty;
				result.UserLastUpdatedBy = !reader.IsDBNull(reader.GetOrdinal("UserLastUpdatedBy")) ? reader.GetString(reader.GetOrdinal("UserLastUpdatedBy")) : string.Empty;
				result.IsPublished = !reader.IsDBNull(reader.GetOrdinal("IsPublished")) ? reader.GetBoolean(reader.GetOrdinal("IsPublished")) : true;
				result.PublishStartDate = reader.IsDBNull(reader.GetOrdinal("PublishStartDate")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("PublishStartDate"));
				result.PublishEndDate = reader.IsDBNull(reader.GetOrdinal("PublishEndDate")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("PublishEndDate"));
				result.IsLatestRevision = reader.IsDBNull(reader.GetOrdinal("IsLatestRevision")) ? (bool?)null : reader.GetBoolean(reader.GetOrdinal("IsLatestRevision"));
				result.IsLatestCompletedRevision = reader.IsDBNull(reader.GetOrdinal("IsLatestCompletedRevision")) ? (bool?)null : reader.GetBoolean(reader.GetOrdinal("IsLatestCompletedRevision"));
				result.IsDeleted = reader.IsDBNull(reader.GetOrdinal("IsDeleted")) ? (bool?)null : reader.GetBoolean(reader.GetOrdinal("IsDeleted"));
                // A row with no template still gets a Template object, with Id 0 and an empty
                // name, so callers never see a null Template from these procedures.
                result.Template = new CmsTemplate()
                {
                    Id = !reader.IsDBNull(reader.GetOrdinal("Template_TemplateId")) ? reader.GetInt32(reader.GetOrdinal("Template_TemplateId")) : 0,
                    TemplateName = !reader.IsDBNull(reader.GetOrdinal("Template_TemplateName")) ? reader.GetString(reader.GetOrdinal("Template_TemplateName")) : "",
                    DefaultRegionId = reader.IsDBNull(reader.GetOrdinal("Template_DefaultRegionId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("Template_DefaultRegionId"))
                };
			}

			return result;
		}

		/// <summary>
		/// Index says which result set the row came from: 0 for the page header, 1 for region and
		/// control rows. Index-1 rows add to stepEntity, so the caller must pass back the entity
		/// returned by the previous call; a null one throws when its Template is read.
		/// </summary>
		public override CmsPage MapFromMulti(string sp, SqlDataReader reader, CmsPage stepEntity, int index)
		{
			Guard.ArgumentNotEmpty(sp, "sp");
			Guard.ArgumentNotNull(reader, "reader");

			// Any stepEntity passed in with index 0 is discarded and replaced by a fresh page.
			if (index == 0)
			{
				// Unlike MapFrom, PageLevel, IsPublished and the template columns are read here
				// without NULL checks, and the template columns have no prefix.
				stepEntity = new CmsPage()
				             	{
				             		Id = reader.GetInt32(reader.GetOrdinal("PageId")),
									PublicPageId = reader.GetInt32(reader.GetOrdinal("PublicPageId")),
				             		ParentPageId = reader.IsDBNull(reader.GetOrdinal("ParentPageId"))
				             		               	? (int?)null
				             		               	: reader.GetInt32(reader.GetOrdinal("ParentPageId")),
				             		SiteId = reader.IsDBNull(reader.GetOrdinal("SiteId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("SiteId")),
				             		SiteGroupId = reader.IsDBNull(reader.GetOrdinal("SiteGroupId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("SiteGroupId")),
				             		SystemLanguageId = reader.IsDBNull(reader.GetOrdinal("SystemLanguageId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("SystemLanguageId")),
				             		PageName = reader.GetString(reader.GetOrdinal("PageName")),
				             		PageUrl = reader.GetString(reader.GetOrdinal("PageUrl")),
				             		PageTypeKey = reader.GetInt32(reader.GetOrdinal("PageTypeKey")),
				             		PageBehaviourTypeKey = reader.GetInt32(reader.GetOrdinal("PageBehaviourTypeKey")),
				             		PageLevel = reader.GetInt16(reader.GetOrdinal("PageLevel")),
				             		CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
				             		DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
				             		LastUpdatedBy =
				             			reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy"))
				             				? (int?)null
				             				: reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")),
				             		DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated"))
				             		                  	? (DateTime?)null
				             		                  	: reader.GetDateTime(reader.GetOrdinal("DateLastUpdated")),
				             		IsPublished = reader.GetBoolean(reader.GetOrdinal("IsPublished")),
				             		PublishStartDate = reader.IsDBNull(reader.GetOrdinal("PublishStartDate"))
				             		                   	? (DateTime?)null
				             		                   	: reader.GetDateTime(reader.GetOrdinal("PublishStartDate")),
				             		PublishEndDate = reader.IsDBNull(reader.GetOrdinal("PublishEndDate"))
				             		                 	? (DateTime?)null
				             		                 	: reader.GetDateTime(reader.GetOrdinal("PublishEndDate")),
				             		Template = new CmsTemplate()
				             		           	{
				             		           		Id = reader.GetInt32(reader.GetOrdinal("TemplateId")),
				             		           		TemplateName = reader.GetString(reader.GetOrdinal("TemplateName")),
				             		           		TemplateTypeKey = reader.GetInt32(reader.GetOrdinal("TemplateTypeKey")),
				             		           		TemplateUrl = reader.GetString(reader.GetOrdinal("TemplateUrl"))
				             		           	},
				             		// replaced by the region rows; a template without regions leaves it empty, not null
				             		PageControls = new List<CmsPageControl>(),
                                    PageKey = !reader.IsDBNull(reader.GetOrdinal("PageKey")) ? reader.GetString(reader.GetOrdinal("PageKey")) : null
				             	};

				// Single-page loads also read the edit-screen values. Here the revision flags
				// default to false on NULL, where MapFrom leaves them null, and UseFileCache
				// defaults to true.
				if (sp.Equals("cms_sp_PageSelectOne", StringComparison.OrdinalIgnoreCase))
				{
					stepEntity.IsVisible = !reader.IsDBNull(reader.GetOrdinal("IsVisible")) ? reader.GetBoolean(reader.GetOrdinal("IsVisible")) : true;
					stepEntity.UseFileCache = !reader.IsDBNull(reader.GetOrdinal("UseFileCache")) ? reader.GetBoolean(reader.GetOrdinal("UseFileCache")) : true;
					stepEntity.IsLatestRevision = !reader.IsDBNull(reader.GetOrdinal("IsLatestRevision")) ? reader.GetBoolean(reader.GetOrdinal("IsLatestRevision")) : false;
					stepEntity.IsLatestCompletedRevision = !reader.IsDBNull(reader.GetOrdinal("IsLatestCompletedRevision")) ? reader.GetBoolean(reader.GetOrdinal("IsLatestCompletedRevision")) : false;
					stepEntity.WorkflowId = reader.IsDBNull(reader.GetOrdinal("WorkflowId")) ? (Guid?)null : reader.GetGuid(reader.GetOrdinal("WorkflowId"));
					stepEntity.IsPublished = !reader.IsDBNull(reader.GetOrdinal("IsPublished")) ? reader.GetBoolean(reader.GetOrdinal("IsPublished")) : true;
					stepEntity.PublishStartDate = reader.IsDBNull(reader.GetOrdinal("PublishStartDate")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("PublishStartDate"));
					stepEntity.PublishEndDate = reader.IsDBNull(reader.GetOrdinal("PublishEndDate")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("PublishEndDate"));
					stepEntity.ParentPageName = !reader.IsDBNull(reader.GetOrdinal("ParentPageName")) ? reader.GetString(reader.GetOrdinal("ParentPageName")) : null;
				}

				// The SEO columns come back from the single-page, front-end and preview procedures.
				// IsVisible is set again here with the same null-to-true rule, so the result
				// matches the block above.
				if (sp.Equals("cms_sp_PageSelectOne", StringComparison.OrdinalIgnoreCase)
                    || sp.Equals("cms_sp_PageGetFrontEndPage", StringComparison.OrdinalIgnoreCase)
                    || sp.Equals("cms_sp_PagePreview", StringComparison.OrdinalIgnoreCase))
				{
					stepEntity.PageTitle = !reader.IsDBNull(reader.GetOrdinal("PageTitle")) ? reader.GetString(reader.GetOrdinal("PageTitle")) : null;
					stepEntity.PageDescription = !reader.IsDBNull(reader.GetOrdinal("PageDescription")) ? reader.GetString(reader.GetOrdinal("PageDescription")) : null;
					stepEntity.PageKeywords = !reader.IsDBNull(reader.GetOrdinal("PageKeywords")) ? reader.GetString(reader.GetOrdinal("PageKeywords")) : null;
					stepEntity.IsVisible = reader.IsDBNull(reader.GetOrdinal("IsVisible")) ? true : reader.GetBoolean(reader.GetOrdinal("IsVisible"));
				}
			}
			else if (index == 1)
			{
				// Each index-1 row gives one template region and, when PageControlId is not NULL,
				// one control placed in it; rows sharing a TemplateRegionId are merged into one
				// region below.
				var region = new CmsTemplateRegion()
				             	{
				             		Id = reader.GetInt32(reader.GetOrdinal("TemplateRegionId")),
				             		TemplateRegionName = reader.GetString(reader.GetOrdinal("TemplateRegionName")),
									TemplateId = reader.GetInt32(reader.GetOrdinal("TemplateId")),
				             	};

				if (!reader.IsDBNull(reader.GetOrdinal("PageControlId")))
				{
					var currentControl = new CmsPageControl
					                         {
					                         	Id = reader.GetInt32(reader.GetOrdinal("PageControlId")),
					                         	PageId = reader.GetInt32(reader.GetOrdinal("PageId")),
					                         	TemplateRegionId = reader.GetInt32(reader.GetOrdinal("TemplateRegionId")),
					                         	PageControlTypeKey = reader.GetInt32(reader.GetOrdinal("PageControlTypeKey")),
					                         	PageControlViewValue = !reader.IsDBNull(reader.GetOrdinal("PageControlViewValue"))
					                         	                       	? reader.GetString(reader.GetOrdinal("PageControlViewValue"))
					                         	                       	: null,
					                         	PageControlModelValue = !reader.IsDBNull(reader.GetOrdinal("PageControlModelValue"))
					                         	                        	? reader.GetString(reader.GetOrdinal("PageControlModelValue"))
					                         	                        	: null,
					                         	PageControlOrder = reader.GetInt32(reader.GetOrdinal("PageControlOrder")),
					                         	PageControlContentId = reader.IsDBNull(reader.GetOrdinal("PageControlContentId"))
					                         	                       	? (int?)null
					                         	                       	: reader.GetInt32(reader.GetOrdinal("PageControlContentId")),
					                         	ModuleId = reader.IsDBNull(reader.GetOrdinal("ModuleId"))
					                         	           	? (int?)null
					                         	           	: reader.GetInt32(reader.GetOrdinal("ModuleId")),
					                         	PageControlContent = !reader.IsDBNull(reader.GetOrdinal("PageControlContent"))
					                         	                     	? reader.GetString(reader.GetOrdinal("PageControlContent"))
					                         	                     	: null
					                         };

					// AdminCaption is read only for the single-page procedure; other procedures
					// need not return that column.
					if (sp.Equals("cms_sp_PageSelectOne", StringComparison.OrdinalIgnoreCase))
					{
						currentControl.AdminCaption = !reader.IsDBNull(reader.GetOrdinal("AdminCaption"))
						                              	? reader.GetString(reader.GetOrdinal("AdminCaption"))
						                              	: null;
					}

					// A one-element list, so the merge below can append it to the controls
					// gathered from earlier rows.
					region.RegionControls = new[] { currentControl }.ToList();
				}
				else
				{
					region.RegionControls = new List<CmsPageControl>();
				}


				// The first region row starts the list; every later row goes through the merge.
				if (!stepEntity.Template.HasRegions)
				{
					stepEntity.Template.TemplateRegions = new[] { region }.ToList();
				}
				else
				{
					// Append the new region, then collapse duplicates by Id while keeping the
					// order in which Ids first appeared.
					stepEntity.Template.TemplateRegions = stepEntity.Template.TemplateRegions.Concat(new[] { region }).ToList();

					// Example: regions [A{c1}, B{}] and a new row A{c2} become [A{c1}, B{},
					// A{c2}]; the fold keeps A and B, finds A again and sets A's controls to c1
					// then c2, giving [A{c1,c2}, B{}].
					stepEntity.Template.TemplateRegions =
						stepEntity.Template.TemplateRegions
						.Aggregate(new CmsTemplateRegion[0].AsEnumerable(),
									(working, next) =>
									{
										// found is an object already in working, so changing its
										// RegionControls changes the region that is kept; the
										// duplicate next is dropped.
										var found = working.FirstOrDefault(p => p.Id == next.Id);

										if (found != null)
										{
											// A duplicate region row with no control adds nothing
											// and is dropped.
											if (next.HasControls)
											{
												if (found.HasControls)
												{
													// Concat is deferred, so RegionControls holds a
													// chained sequence that is enumerated when
													// PageControls is rebuilt below.
													found.RegionControls = found.RegionControls.Concat(next.RegionControls);
												}
												else
												{
													found.RegionControls = next.RegionControls;
												}
											}
										}
										else
										{
											// An Id not seen before is appended at the end.
											working = working.Concat(new[] { next }).ToList();
										}

										return working;
									});
				}

				if (stepEntity.Template.HasRegions)
				{
					// Rebuilt from all regions after every row, in region order and then control
					// order, so after the last row it lists every control on the page; the empty
					// list set at index 0 stays until a region is present.
					stepEntity.PageControls = stepEntity.Template.TemplateRegions.SelectMany(p => p.RegionControls).ToList();

				}
                
			}
			else
			{
				// Only two result sets are handled; any other index throws, naming the procedure
				// and the index.
				throw new InvalidOperationException(string.Format("Stored procedure {0} can't return more than {1} result", sp, index));
			}

			return stepEntity;
		}

		/// <summary>
		/// Builds the cms_sp_PageAdd parameters. An argument that is not a CmsPage yields an empty
		/// list rather than an error.
		/// </summary>
		private static IList<SqlParameter> CreateMapperForPageCreate(object parameter)
		{
			IList<SqlParameter> result = new List<SqlParameter>();

			var entity = parameter as CmsPage;
			if (entity != null)
			{
				// A ReturnValue parameter, so entity.Id is not sent; it receives the procedure's
				// RETURN value, which the last MapFrom overload copies onto entity.Id for this
				// procedure when a PageId value is present.
				result.Add(new SqlParameter("@PageId", entity.Id) {Direction = ParameterDirection.ReturnValue});

			    // Nullable ids are left out of the list when they have no value, rather than sent
			    // as NULL.
			    if (entity.SiteId.HasValue)
			    {
			        result.Add(new SqlParameter("SiteId", entity.SiteId.Value));
			    }

			    if (entity.SiteGroupId.HasValue)
			    {
			        result.Add(new SqlParameter("SiteGroupId", entity.SiteGroupId.Value));
			    }

			    if (entity.SystemLanguageId.HasValue)
			    {
			        result.Add(new SqlParameter("SystemLanguageId", entity.SystemLanguageId.Value));
			    }

			    // TemplateId is always sent, with no null check.
			    result.Add(new SqlParameter("TemplateId", entity.TemplateId));

                if (entity.ParentPageId.HasValue)
                {
                    result.Add(new SqlParameter("ParentPageId", entity.ParentPageId.Value));
                }

				result.Add(new SqlParameter("PageTypeKey", entity.PageTypeKey));
				result.Add(new SqlParameter("PageBehaviourTypeKey", entity.PageBehaviourTypeKey));
				result.Add(new SqlParameter("PageName", entity.PageName));
				result.Add(new SqlParameter("PageUrl", entity.PageUrl));
				result.Add(new SqlParameter("IsVisible", entity.IsVisible));
				result.Add(new SqlParameter("UseFileCache", entity.UseFileCache));
				// These strings are added even when null; SqlClient treats a parameter whose Value
				// is null as not supplied, so the procedure sees its default or reports a missing
				// argument, not a NULL.
				result.Add(new SqlParameter("PageTitle", entity.PageTitle));
				result.Add(new SqlParameter("PageDescription", entity.PageDescription));
				result.Add(new SqlParameter("PageKeywords", entity.PageKeywords));
				result.Add(new SqlParameter("CreatedBy", entity.CreatedBy));
				result.Add(new SqlParameter("DateCreated", entity.DateCreated));

				// A fixed marker value; the update and delete builders send the same one.
				result.Add(new SqlParameter("PageTypeParameter", "Page"));

                result.Add(new SqlParameter("PageKey", entity.PageKey));

                if (entity.WorkflowId.HasValue)
                {
                    result.Add(new SqlParameter("WorkflowId", entity.WorkflowId.Value));
                }

				// Sent only when the flag has a value.
				if(entity.IsLatestCompletedRevision.HasValue)
				{
					result.Add(new SqlParameter("IsLatestCompletedRevision", entity.IsLatestCompletedRevision.Value));
				}
				result.Add(new SqlParameter("IsPublished", entity.IsPublished));
			    // The publish dates are boxed nullables, so a missing date becomes a null Value
			    // and counts as not supplied; the update builder instead leaves such dates out of
			    // the list.
			    result.Add(new SqlParameter("PublishStartDate", entity.PublishStartDate));
			    result.Add(new SqlParameter("PublishEndDate", entity.PublishEndDate));
			}

			return result;
		}

		/// <summary>
		/// Builds the parameters for cms_sp_PageSave. It does not send PageTypeKey.
		/// </summary>
		private static IList<SqlParameter> CreateMapperForPageUpdate(object parameter)
		{
			IList<SqlParameter> result = new List<SqlParameter>();

			// As with insert, an argument that is not a CmsPage gives an empty list.
			var entity = parameter as CmsPage;
			if (entity != null)
			{
				// Here PageId is a normal input parameter, unlike the ReturnValue used on insert.
				result.Add(new SqlParameter("PageId", entity.Id));

			    if (entity.SiteId.HasValue)
			    {
			        result.Add(new SqlParameter("SiteId", entity.SiteId.Value));
			    }

			    if (entity.SiteGroupId.HasValue)
			    {
			        result.Add(new SqlParameter("SiteGroupId", entity.SiteGroupId.Value));
			    }

			    if (entity.SystemLanguageId.HasValue)
			    {
			        result.Add(new SqlParameter("SystemLanguageId", entity.SystemLanguageId.Value));
			    }

				result.Add(new SqlParameter("TemplateId", entity.TemplateId));

                if (entity.ParentPageId.HasValue)
                {
                    result.Add(new SqlParameter("ParentPageId", entity.ParentPageId.Value));
                }

				result.Add(new SqlParameter("PageBehaviourTypeKey", entity.PageBehaviourTypeKey));
				result.Add(new SqlParameter("PageName", entity.PageName));
				result.Add(new SqlParameter("PageUrl", entity.PageUrl));
				result.Add(new SqlParameter("IsVisible", entity.IsVisible));
				result.Add(new SqlParameter("UseFileCache", entity.UseFileCache));
				result.Add(new SqlParameter("PageTitle", entity.PageTitle));
				result.Add(new SqlParameter("PageDescription", entity.PageDescription));
				result.Add(new SqlParameter("PageKeywords", entity.PageKeywords));
				// LastUpdatedBy and DateLastUpdated are nullable and are added even when empty, so
				// a missing value counts as not supplied.
				result.Add(new SqlParameter("LastUpdatedBy", entity.LastUpdatedBy));
				result.Add(new SqlParameter("DateLastUpdated", entity.DateLastUpdated));
				result.Add(new SqlParameter("CreatedBy", entity.CreatedBy));
				result.Add(new SqlParameter("DateCreated", entity.DateCreated));

				result.Add(new SqlParameter("PageTypeParameter", "Page"));
				result.Add(new SqlParameter("ContentTypeParameter", "Content"));
				// Unlike insert, the update also sends the content and page-control type markers.
				result.Add(new SqlParameter("PageContentTypeParameter", CmsContentType.PageContentSystemContentType));
				result.Add(new SqlParameter("PageControlTypeParameter", "PageControl"));

				result.Add(new SqlParameter("PageKey", entity.PageKey));
                if (entity.WorkflowId.HasValue)
                {
                    result.Add(new SqlParameter("WorkflowId", entity.WorkflowId.Value));
                }

				if(entity.IsLatestCompletedRevision.HasValue)
				{
					result.Add(new SqlParameter("IsLatestCompletedRevision", entity.IsLatestCompletedRevision.Value));
				}
				result.Add(new SqlParameter("IsPublished", entity.IsPublished));
                // Publish dates are sent only when set.
                if (entity.PublishStartDate.HasValue)
                {
                    result.Add(new SqlParameter("PublishStartDate", entity.PublishStartDate.Value));
                }
			    if (entity.PublishEndDate.HasValue)
			    {
			        result.Add(new SqlParameter("PublishEndDate", entity.PublishEndDate.Value));
			    }

                // The procedure's RETURN value lands in NewPageId; the values-based MapFrom below
                // special-cases only cms_sp_PageAdd, so this value is left to the base mapping.
                result.Add(new SqlParameter("NewPageId", entity.Id) { Direction = ParameterDirection.ReturnValue });
			}

			return result;
		}

		/// <summary>
		/// Ignores its argument; it only supplies the marker that the Delete entry appends to the
		/// base parameters.
		/// </summary>
		private static IList<SqlParameter> CreateMapperForPageDelete(object parameter)
		{
			IList<SqlParameter> result = new List<SqlParameter>();
			result.Add(new SqlParameter("PageTypeParameter", "Page"));
			return result;
		}
		#endregion ex
    
		/// <summary>
		/// Copies values returned by a call back onto the entity. For an insert it takes the PageId
		/// value and converts it with Convert.ToInt32, which accepts a boxed int, decimal or
		/// numeric string. Any other procedure, or an insert without a PageId key, goes to the base
		/// implementation.
		/// </summary>
		public override void MapFrom(string sp, CmsPage entity, Dictionary<string, object> values)
		{
			// This comparison is case-sensitive, unlike the OrdinalIgnoreCase checks in the
			// readers above.
			if (sp == "cms_sp_PageAdd" && values.ContainsKey("PageId"))
			{
				entity.Id = Convert.ToInt32(values["PageId"]);
			}
			else
			{
				base.MapFrom(sp, entity, values);
			}
		}
	}
}
