using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
    /// <summary>
    /// Базовый объект CMS.
    /// Для работы с записью (только!) доступны методы словаря:
    /// + Values
    /// + Добавление записи по индексу
    /// Для работы с записю через DataMapper используется объекты этого же класа. Только для работы с DataMapper нужно заполнить тип записи
    /// </summary>
    [Serializable]
	[ComVisible(false)]
	public class GenericCmsEntity : IGenericCmsEntity
    {
		/// <summary>
		/// Values is assigned only here because its setter is private, so it is never null after
		/// construction.
		/// </summary>
		public GenericCmsEntity()
        {
            // The default comparer is used, so keys are case-sensitive.
            Values = new Dictionary<string, object>();
        }

		#region Реализация интерфейсов

		[ComVisible(false)]
		public string TypeParameter
		{
			[ComVisible(false)]
			get
			{
				return "GenericCmsEntity";
			}
		}



		#endregion

		#region Реализация интерфейса IEntityObject<Int32>



		/// <summary>
		/// Id as text: an Id of 42 gives "42".
		/// </summary>
		[ComVisible(false)]
		public string EntityIdentfier
		{
			[ComVisible(false)]
			get
			{
				return this.Id.ToString();
			}
		}


		/// <summary>
		/// A negative Id counts as neither new nor created.
		/// </summary>
		[ComVisible(false)]
		public bool IsNew
		{
			[ComVisible(false)]
			get
			{
				return this.Id == 0;
			}
		}

		[ComVisible(false)]
		public bool IsCreated
		{
			[ComVisible(false)]
			get
			{
				return this.Id > 0;
			}
		}


		/// <summary>
		/// Equality and hashing use only Id, so records with the same Id but different Values are
		/// equal. A null argument throws NullReferenceException.
		/// </summary>
		[ComVisible(false)]
		public bool Equals(IEntityObject<int> x, IEntityObject<int> y)
		{
			return x.Id.Equals(y.Id);
		}

		[ComVisible(false)]
		public int GetHashCode(IEntityObject<int> obj)
		{
			return obj.Id.GetHashCode();
		}

		[ComVisible(false)]
		public void IncreaseId()
		{
		}



		/// <summary>
		/// Идентификатор записи
		/// </summary>
		[ComVisible(false)]

		public int Id
		{
			[ComVisible(false)]

			get;
			[ComVisible(false)]

			set;
		}

		#endregion



		#region Работа с текущей версией записи
		/// <summary>
		/// Доступ к значениям записи
		/// </summary>
		[ComVisible(false)]
		public Dictionary<string, object>  Values { get; private set; }

        /// <summary>
        /// Доступ по индексу к записям
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
		[ComVisible(false)]
		public object this[string key]
        {
			[ComVisible(false)]
			get
            {
                // A missing key and a key stored with null both read back as null.
                if (Values.ContainsKey(key))
                {
                    return Values[key];
                }
                else return null;
            }
			[ComVisible(false)]
			set
            {
                // Overwrites an existing key. Add, by contrast, throws ArgumentException on a
                // duplicate key.
                Values[key] = value;
            }
        }

		[ComVisible(false)]
		public void Add(string key, object value)
		{
			Values.Add(key, value);
		}
		#endregion
	}
}
