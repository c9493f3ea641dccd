/*
 * Declares an empty public class that has no members and no behavior.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade.Contents;

namespace Lannorex.ContentManagementFramework.DataAccess.Contents
{
    public class CmsContentItemDataMapper
    {
    }
}
