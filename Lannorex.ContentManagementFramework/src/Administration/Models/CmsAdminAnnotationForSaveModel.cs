/*
 * Serializable save payload for one annotation: its text, X, Y and Z values, minimized and deleted
 * flags, and comments.
 */
using System;
using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
    [Serializable]
    public class CmsAdminAnnotationForSaveModel
    {
        public int Id { get; set; }
        public string AnnotationText { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }

        public bool IsMinimized { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Holds comment save models; stays null unless a caller assigns it.
        /// </summary>
        public IList<CmsAdminAnnotationCommentForSaveModel> Comments { get; set; }
    }
}
