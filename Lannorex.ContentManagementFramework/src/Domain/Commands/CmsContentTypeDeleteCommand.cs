namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    /// <summary>
    /// <para>RU: Команда на удаление типа контента. При создании команды необходимо указать идентификатор удаляемого типа контента.</para>
    /// <para>EN: Content-type deletion event. 
    /// The identifier of the to be deleted content type should be set when the event is issued.</para>
    /// </summary>
    public abstract class CmsContentTypeDeleteCommand : DomainFramework.Domain.BaseEntityCommand<CmsContentType>
    {
        /// <inheritdoc />
        public override string CommandName { get { return "CmsContentTypeDeleteCommand"; } }

        /// <inheritdoc />
        public override string CacheKey { get { return ""; } }

        /// <summary>
        /// <para>RU: Идентификатор удаляемого типа контента.</para>
        /// <para>EN: The identifier of the to be deleted content type.</para>
        /// </summary>
        public int Id { get; set; }
    }
}
