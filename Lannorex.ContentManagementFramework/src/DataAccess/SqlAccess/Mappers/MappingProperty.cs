/*
 * Holds reflection data for one mapped member: a property, a second property, a predicate over
 * three objects and an entity type. It has no logic, so every value is only what a caller assigns,
 * and it stays null until then.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    internal class MappingProperty
    {
        private PropertyInfo property;
        private PropertyInfo backProperty;
        /// <summary>
        /// A predicate over three objects. It is stored exactly as assigned, and its callers decide
        /// what the arguments mean.
        /// </summary>
        private Func<object, object, object, bool> matching;
        private Type listEntityType;
        
        /// <summary>
        /// ComVisible(false) keeps the property and each accessor out of any COM type library
        /// export.
        /// </summary>
        [ComVisible(false)]
        public PropertyInfo Property
        {
            [ComVisible(false)]
            get { return property; }
            [ComVisible(false)]
            set { property = value; }
        }
        
        [ComVisible(false)]
        public PropertyInfo BackProperty
        {
            [ComVisible(false)]
            get { return backProperty; }
            [ComVisible(false)]
            set { backProperty = value; }
        }
        
        [ComVisible(false)]
        public Func<object, object, object, bool> Matching
        {
            [ComVisible(false)]
            get { return matching; }
            [ComVisible(false)]
            set { matching = value; }
        }
        
        [ComVisible(false)]
        public Type ListEntityType
        {
            [ComVisible(false)]
            get { return listEntityType; }
            [ComVisible(false)]
            set { listEntityType = value; }
        }
    }
}
