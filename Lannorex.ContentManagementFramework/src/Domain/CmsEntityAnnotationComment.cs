/*
 * Represents a comment on an annotation, holding its text, order index and creator login, and
 * loads the linked annotation lazily from AnnotationId. The Annotation getter fetches it through a
 * business service facade on first read and caches it, while the setter updates the id and the
 * cache together.
 */
namespace Lannorex.ContentManagementFramework.Domain
{
    using System;
    using System.Runtime.InteropServices;
    using Lannorex.DomainFramework.BusinessService;

    /// <summary>
    /// Класс комментария к аннотации.
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class CmsEntityAnnotationComment : CmsTrackingEntityObject
    {
        #region Поля сущности

        /// <summary>
        /// Cache behind Annotation; null means the getter will look the annotation up again.
        /// </summary>
        private CmsEntityAnnotation _annotation;

        /// <summary>
        /// Логин автора, создавшего комментарий.
        /// </summary>
        [ComVisible(false)]
        public string UserCreatedBy { get; set; }

        /// <summary>
        /// Идентификатор аннотации.
        /// </summary>
        [ComVisible(false)]
        public virtual int AnnotationId { get; set; }

        /// <summary>
        /// Текст комментария.
        /// </summary>
        [ComVisible(false)]
        public virtual string CommentText { get; set; }

        /// <summary>
        /// Порядковый номер комментария.
        /// </summary>
        [ComVisible(false)]
        public virtual int OrderIndex { get; set; }

        #endregion Поля сущности

        #region Свойства сущности

        /// <summary>
        /// Возвращает или задает аннотацию.
        /// </summary>
        [ComVisible(false)]
        public CmsEntityAnnotation Annotation
        {
            get
            {
                // While the cache stays null, each read repeats the lookup.
                if (_annotation == null)
                {
                    // The entity holds no service, so a new facade is built for each lookup.
                    var annotationBusinessService = new BusinessServiceFacade<CmsEntityAnnotation, int>();
                    _annotation = annotationBusinessService.FindOne(AnnotationId);
                }

                return _annotation;
            }

            set
            {
                // A null value stores id 0; assigning an annotation with Id 5 sets AnnotationId to
                // 5.
                AnnotationId = value != null ? value.Id : 0;
                // Only this setter changes both; writing AnnotationId directly leaves the cached
                // annotation as it is.
                _annotation = value;
            }
        }

        #endregion Свойства сущности
    }
}
