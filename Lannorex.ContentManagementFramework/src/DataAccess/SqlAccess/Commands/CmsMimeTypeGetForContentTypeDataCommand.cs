/*
 * Finds the MIME type entry that matches a content type string. It runs a reader procedure in the
 * SQL unit of work and returns the first mapped row.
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
	internal class CmsMimeTypeGetForContentTypeDataCommand : CmsMimeTypeGetForContentTypeCommand
	{
		[ComVisible(false)]
		public override CmsMimeType ExecuteOne()
		{
			CmsMimeType result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsMimeType>>();
			var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsMimeType>;
			if (unitOfWork != null)
			{
                // Only CommandParameter.ContentType is passed, so the match is not narrowed by
                // site or site group.
                var list = SqlUtility<CmsMimeType, int>.ExecuteReader(unitOfWork.Connection,
                    unitOfWork.Transaction, "cms_sp_GetMimeTypeForContentType",
					new
					{
						CommandParameter.ContentType
					}
                    , DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsMimeType, int>>());
				// With no rows, a null list or a non-SQL unit of work, the method returns null, so
				// callers must handle a missing MIME type.
				if (list != null)
				{
					result = list.FirstOrDefault();
				}
			}

			return result;
		}
	}
}
