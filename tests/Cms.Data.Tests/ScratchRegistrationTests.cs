using System;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.DataAccess;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CmsUser;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common.Locator;
using Xunit;

namespace Cms.Data.Tests
{
    public class ScratchRegistrationTests
    {
        [Fact]
        public void Scratch()
        {
            FakeContext.Install(new CmsSite { Id = 12, SiteGroupId = 5 });
            DataAccessPolicy.Register(type => "Data Source=127.0.0.1;Initial Catalog=cms");
            BusinessFacadePolicy.Register();
            var l = DependencyServiceLocator.Current;
            Console.WriteLine(l.GetInstance<CmsPageSelectAllCommand>().GetType().Name);
            Console.WriteLine(l.GetInstance<CmsEntitySearchCommand<CmsPage>>().GetType().Name);
            Console.WriteLine(l.GetInstance<CmsEntityGetAllWorkflowNotesCommand<CmsPage>>().GetType().Name);
            Console.WriteLine(l.GetInstance<CmsUserGetByEmailCommand>().GetType().Name);
            Console.WriteLine(l.GetInstance<ICmsSearchService>("Pages").GetType().Name);
            Console.WriteLine(l.GetInstance<ICmsEntityRevisionService>("Page").GetType().Name);
            Console.WriteLine(l.GetInstance<IEntityBusinessService<CmsWorkflow, Guid>>().GetType().Name);
            Console.WriteLine(new BusinessServiceFacade<CmsWorkflowHistory, int>().Entity.GetType().Name);
            Console.WriteLine(l.GetAllInstances<ICmsEntityRevisionService>().GetType().Name);
            foreach (var s in l.GetAllInstances<ICmsEntityRevisionService>()) Console.WriteLine("rev " + s.GetType().Name);
            throw new Exception("show");
        }
    }
}
