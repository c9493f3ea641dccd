using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    /// <summary>
    /// Команда доменной модели выборки Доменного имени для сайта
    /// </summary>
    [ComVisible(false)]
    public class CmsDomainGetBySiteIdCommand : BaseEntityParameterCommand<CmsDomain, CmsDomainGetBySiteIdCommandParameter>
    {

        /// <summary>
        /// Публичный уникальный ключ/имя сущности внутри домена.
        /// </summary>
        [ComVisible(false)]
        public override string CommandName
        {
            // The command's name within the domain must stay unique.
            [ComVisible(false)]
            get { return "CmsDomainGetBySiteIdCommand"; }
        }

        /// <summary>
        /// Ключ для кеширования параметров
        /// </summary>
        [ComVisible(false)]
        public override string CacheKey
        {
            // One cache entry per site. The key holds only the site id, so any other parameters do
            // not vary the entry.
            [ComVisible(false)]
            get { return string.Format("Site_{0}", CommandParameter.SiteId); }
        }
    }
}
