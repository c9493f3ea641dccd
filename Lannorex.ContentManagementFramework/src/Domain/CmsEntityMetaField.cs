namespace Lannorex.ContentManagementFramework.Domain
{
    using System;
    using System.Runtime.InteropServices;
    using System.Web.Script.Serialization;
    using System.Xml.Serialization;
    using Lannorex.DomainFramework.Domain;

    /// <summary>
    /// Класс сущности значений полей для метаданных (CmsEntityMetaField).
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class CmsEntityMetaField : Int32EntityObject
    {
        #region Поля сущности

        /// <summary>
        /// Идентификатор связанного поля для метаданных.
        /// </summary>
        [XmlIgnore]
        [ScriptIgnore]
        [ComVisible(false)]
        public int EntityMetaFieldLinkId { get; set; }

        /// <summary>
        /// Название поля.
        /// </summary>
        [ComVisible(false)]
        public virtual string MetaFieldName { get; set; }

        /// <summary>
        /// Описание поля.
        /// </summary>
        [ComVisible(false)]
        public virtual string MetaFieldDescription { get; set; }

        /// <summary>
        /// Тип поля.
        /// </summary>
        [ComVisible(false)]
        public virtual string MetaFieldType { get; set; }

        /// <summary>
        /// Признак системного поля.
        /// </summary>
        [ComVisible(false)]
        public virtual bool IsSystem { get; set; }

        #endregion Поля сущности

        /// <summary>
        /// Конструктор.
        /// </summary>
        public CmsEntityMetaField()
        {
        }

        #region Переопределение родительских методов

        /// <summary>
        ///     Возвращает параметр типа сущности
        /// </summary>
        [ComVisible(false)]
        public override string TypeParameter
        {
            get
            {
                // Fixed for every instance of this class, unlike the data properties. A link's
                // EntityTypeParameter names the type a field belongs to with a value of this kind,
                // so stored values depend on this literal staying the same.
                return "EntityMetaField";
            }
        }

        #endregion Переопределение родительских методов
    }
}
