/*
 * Serializable save payload for one annotation comment, tied to its annotation by AnnotationId.
 */
using System;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
    [Serializable]
    public class CmsAdminAnnotationCommentForSaveModel
    {
        public int Id { get; set; }
        public int AnnotationId { get; set; }
        public string CommentText { get; set; }
    }
}
