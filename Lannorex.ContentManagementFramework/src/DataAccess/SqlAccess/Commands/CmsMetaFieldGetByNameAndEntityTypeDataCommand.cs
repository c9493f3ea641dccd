/*
 * Looks up one entity meta field by name, field type and entity type. It reads through the SQL
 * unit of work and keeps the first mapped row.
 */
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Common.Locator;
using System.Linq;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
	internal class CmsMetaFieldGetByNameAndEntityTypeDataCommand : CmsMetaFieldGetByNameAndEntityTypeCommand
	{
		[ComVisible(false)]
		public override CmsEntityMetaField ExecuteOne()
		{
			CmsEntityMetaField result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsEntityMetaField>>();
			var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsEntityMetaField>;
			if (unitOfWork != null)
			{
                // All three values, MetaFieldName, MetaFieldType and EntityType, are sent,
                // although the procedure name mentions only the name.
                var list = SqlUtility<CmsEntityMetaField, int>.ExecuteReader(unitOfWork.Connection,
                    unitOfWork.Transaction, "cms_sp_EntityMetaFieldGetByName",
					new
					{
						CommandParameter.MetaFieldName,
						CommandParameter.MetaFieldType,
						CommandParameter.EntityType
					}
				    , DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsEntityMetaField, int>>());
				// A null list leaves result null; an empty list also gives null through
				// FirstOrDefault.
				if (list != null)
				{
					result = list.FirstOrDefault();
				}
			}
			return result;
		}
	}
}
