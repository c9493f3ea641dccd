/*
 * Turns a save-many command for one entity's annotations into SQL parameters. The procedure
 * "cms_sp_EntityAnnotationSaveMany" is routed to MapForAddMany. That method sends scalar audit
 * fields, an XML document of annotations with nested comments, and comma-separated lists of
 * annotation and comment ids to delete. Every other procedure name goes to the inherited
 * base.MapTo.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    public class CmsEntityAnnotationDataMapper : BaseSqlEntityDataMapper<CmsEntityAnnotation, int>
    {
        #region BasedMapper
        private static readonly BaseSqlEntityDataMapper<CmsMediaContent, int> _based = new BaseSqlEntityDataMapper<CmsMediaContent, int>(new List<string> {
           "Comments"
        });
        #endregion

        private static readonly Dictionary<string, Func<object, IList<SqlParameter>>> _mappersTo;
        
        static CmsEntityAnnotationDataMapper()
        {
            _mappersTo = new Dictionary<string, Func<object, IList<SqlParameter>>>();
            // The key must match the procedure name exactly, because MapTo looks it up with
            // ContainsKey.
            _mappersTo.Add("cms_sp_EntityAnnotationSaveMany", p => MapForAddMany(p));
        }

        public override IList<SqlParameter> MapTo(string sp, object parameter, bool isForCreate)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(parameter, "parameter");

            // Unregistered procedures fall back to the inherited implementation.
            return _mappersTo.ContainsKey(sp) ? _mappersTo[sp](parameter) : base.MapTo(sp, parameter, isForCreate);
        }

        public static IList<SqlParameter> MapForAddMany(object parameter)
        {
            Guard.ArgumentNotNull(parameter, "parameter");

            IList<SqlParameter> p = new List<SqlParameter>();

            // If the parameter is not a CmsEntityAnnotationSaveForEntityCommandParameter, nothing
            // is added and an empty list is returned.
            var cm = parameter as CmsEntityAnnotationSaveForEntityCommandParameter;
            if (cm != null)
            {
                p.Add(new SqlParameter("EntityId", cm.EntityId));
                p.Add(new SqlParameter("EntityTypeParameter", cm.EntityTypeParameter));
                // ContentXml is left out when Annotations is null. An empty collection still sends
                // an empty Annotations root element.
                if (cm.Annotations != null)
                {
                    p.Add(new SqlParameter("ContentXml", CreateContentXml(cm.Annotations)));
                }

                // Any() is required because Aggregate without a seed throws on an empty sequence.
                if (cm.AnnotationsForDelete != null && cm.AnnotationsForDelete.Any())
                {
                    // Joins the ids with ", ". For example, ids 3, 7 and 9 become "3, 7, 9", and a
                    // single id 4 becomes "4".
                    p.Add(new SqlParameter("AnnotationsForDelete", cm.AnnotationsForDelete.Select(p2 => p2.ToString()).Aggregate((working, next) => string.Format("{0}, {1}", working, next))));
                }

                if (cm.CommentsForDelete != null && cm.CommentsForDelete.Any())
                {
                    p.Add(new SqlParameter("CommentsForDelete", cm.CommentsForDelete.Select(p2 => p2.ToString()).Aggregate((working, next) => string.Format("{0}, {1}", working, next))));
                }

                p.Add(new SqlParameter("CreatedBy", cm.CreatedBy));
                p.Add(new SqlParameter("DateCreated", cm.DateCreated));
                p.Add(new SqlParameter("LastUpdatedBy", cm.LastUpdatedBy));
                p.Add(new SqlParameter("DateLastUpdated", cm.DateLastUpdated));
            }

            return p;
        }

        /// <summary>
        /// Writes the XML into an in-memory stream using UTF-16 and then reads it back as a string.
        /// The declaration therefore names utf-16. The structure is Annotations, then Annotation,
        /// then scalar fields plus a Comments element holding Comment entries.
        /// </summary>
        private static string CreateContentXml(IEnumerable<CmsEntityAnnotation> annotations)
        {
            string contentXmlStr = string.Empty;

            using (var ms = new MemoryStream())
            {
                using (var w = new XmlTextWriter(ms, Encoding.Unicode))
                {
                    // The reader wraps the same stream as the writer. It reads only after the
                    // writer is flushed and the position is rewound.
                    using (var sr = new StreamReader(w.BaseStream, Encoding.Unicode))
                    {
                        w.WriteStartDocument();
                        w.WriteStartElement("Annotations");

                        foreach (var annotation in annotations)
                        {
                            w.WriteStartElement("Annotation");

                            w.WriteStartElement("Id");
                            w.WriteValue(annotation.Id);
                            w.WriteEndElement();

                            w.WriteStartElement("AnnotationText");
                            w.WriteValue(annotation.AnnotationText);
                            w.WriteEndElement();

                            w.WriteStartElement("X");
                            w.WriteValue(annotation.X);
                            w.WriteEndElement();

                            w.WriteStartElement("Y");
                            w.WriteValue(annotation.Y);
                            w.WriteEndElement();

                            w.WriteStartElement("Z");
                            w.WriteValue(annotation.Z);
                            w.WriteEndElement();

                            w.WriteStartElement("IsMinimized");
                            w.WriteValue(annotation.IsMinimized);
                            w.WriteEndElement();

                            // Comments is always written, and it is empty when the annotation has
                            // no comments.
                            w.WriteStartElement("Comments");

                            if (annotation.Comments != null)
                            {
                                foreach (var comment in annotation.Comments)
                                {
                                    w.WriteStartElement("Comment");

                                    w.WriteStartElement("Id");
                                    w.WriteValue(comment.Id);
                                    w.WriteEndElement();

                                    w.WriteStartElement("AnnotationId");
                                    // Takes the id of the enclosing annotation rather than a value
                                    // stored on the comment, so every comment is tied to the
                                    // parent it is nested under.
                                    w.WriteValue(annotation.Id);
                                    w.WriteEndElement();

                                    w.WriteStartElement("CommentText");
                                    w.WriteValue(comment.CommentText);
                                    w.WriteEndElement();

                                    w.WriteStartElement("OrderIndex");
                                    w.WriteValue(comment.OrderIndex);
                                    w.WriteEndElement();

                                    w.WriteEndElement();
                                }
                            }

                            w.WriteEndElement();

                            w.WriteEndElement();
                        }

                        w.WriteEndElement();
                        w.WriteEndDocument();

                        // Flush pushes buffered output into the MemoryStream. Without it, the read
                        // below could miss the end of the document.
                        w.Flush();

                        // Writing leaves the position at the end of the stream, so it is reset to
                        // 0 before ReadToEnd.
                        ms.Position = 0;
                        contentXmlStr = sr.ReadToEnd();
                    }
                }
            }

            return contentXmlStr;
        }
    }
}
