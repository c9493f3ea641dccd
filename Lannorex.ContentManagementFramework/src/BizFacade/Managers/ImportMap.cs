/*
 * Maps ids from an import package to ids in the current database for entity type T. T is used only
 * to name the type in error messages.
 */
using System;
using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.BizFacade.Managers
{
    internal class ImportMap<T>
    {
        private readonly Dictionary<int, int> _dictionary;

        public int this[int key]
        {
            get
            {
                // Reading a missing id throws. For example, key 7 in an ImportMap<CmsPage> gives
                // "CmsPage with Id 7 was not found in the import package", so test with
                // ContainsKey first. Setting an existing key overwrites its value.
                if (!_dictionary.ContainsKey(key))
                    throw new CmsSiteImportException(String.Format("{0} with Id {1} was not found in the import package", typeof(T).Name, key));
                return _dictionary[key];
            }
            set { _dictionary[key]=value; }
        }

        public bool ContainsKey(int key)
        {
            return _dictionary.ContainsKey(key);
        }

        public ImportMap()
        {
            _dictionary = new Dictionary<int, int>();
        }
    }
}
