namespace Lannorex.ContentManagementFramework.Domain
{
    using System;
    using System.Runtime.InteropServices;
    using System.Web.Script.Serialization;
    using System.Xml.Serialization;
    using Lannorex.DomainFramework.BusinessService;
    using Lannorex.DomainFramework.Domain;

    /// <summary>
    ///     Класс связи типа сущности с полем метаданных
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class CmsEntityMetaFieldLink : Int32EntityObject
    {
        #region Поля сущности

        /// <summary>
        /// Holds the loaded field; null means not loaded yet.
        /// </summary>
        private CmsEntityMetaField _entityMetaField;

        /// <summary>
        /// Признак последнего поля.
        /// </summary>
        [ComVisible(false)]
        public bool IsLast { get; set; }

        /// <summary>
        /// Признак первого поля.
        /// </summary>
        [ComVisible(false)]
        public bool IsFirst { get; set; }

        /// <summary>
        /// Идентификатор поля. 
        /// </summary>
        [ComVisible(false)]
        public virtual int EntityMetaFieldId { get; set; }

        /// <summary>
        /// Параметр типа сущности к которой относится данное поле.
        /// </summary>
        [ComVisible(false)]
        public virtual string EntityTypeParameter { get; set; }

        /// <summary>
        /// Отображаемая в интерфейсе метка.
        /// </summary>
        [ComVisible(false)]
        public virtual string DisplayLabel { get; set; }

        /// <summary>
        /// Признак допустимости нескольких значений.
        /// </summary>
        [ComVisible(false)]
        public virtual bool IsAllowMultipleValues { get; set; }

        /// <summary>
        /// Значения полей.
        /// </summary>
        [ComVisible(false)]
        public virtual string MetaFieldValues { get; set; }

        /// <summary>
        /// Признак обязательности заполнения поля.
        /// </summary>
        [ComVisible(false)]
        public virtual bool IsRequired { get; set; }

        /// <summary>
        /// Порядок вывода.
        /// </summary>
        [ComVisible(false)]
        public virtual int MetaFieldOrder { get; set; }

        /// <summary>
        /// Имя редактора.
        /// </summary>
        [ComVisible(false)]
        public virtual string EditorName { get; set; }

        /// <summary>
        /// Значение по умолчанию.
        /// </summary>
        [ComVisible(false)]
        public virtual string DefaultValue { get; set; }

        #endregion Поля сущности

        #region Свойства сущности

        /// <summary>
        /// Возвращает и устанавливает связанное поле метаданных.
        /// </summary>
        [XmlIgnore]
        [ScriptIgnore]
        [ComVisible(false)]
        public CmsEntityMetaField EntityMetaField
        {
            get
            {
                // A lookup that finds nothing leaves the cache null, so the next read queries
                // again.
                if (_entityMetaField == null)
                {
                    var entityMetaFieldBusinessService = new BusinessServiceFacade<CmsEntityMetaField, int>();

                    if (entityMetaFieldBusinessService != null)
                    {
                        _entityMetaField = entityMetaFieldBusinessService.FindOne(EntityMetaFieldId);
                    }
                }

                return _entityMetaField;
            }

            set
            {
                // The id is updated first because the check below compares the cached field
                // against the new id.
                EntityMetaFieldId = value != null ? value.Id : 0;

                if (_entityMetaField != null)
                {
                    // The passed object is kept only when its id matches the cached one. Otherwise
                    // the cache is cleared and the next read loads by id. For example, with field
                    // 5 cached, assigning field 7 sets the id to 7 and the next read fetches 7
                    // through FindOne. Assigning null sets the id to 0 and clears the cache.
                    _entityMetaField = _entityMetaField.Id == EntityMetaFieldId ? value : null;
                }
                else
                {
                    // With nothing cached, the value is stored as given, null included.
                    _entityMetaField = value;
                }
            }
        }

        #endregion Свойства сущности

        /// <summary>
        /// Конструктор.
        /// </summary>
        public CmsEntityMetaFieldLink()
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
                // Fixed for every instance of this class, like the one on CmsEntityMetaField.
                return "EntityMetaFieldLink";
            }
        }

        #endregion Переопределение родительских методов
    }
}
