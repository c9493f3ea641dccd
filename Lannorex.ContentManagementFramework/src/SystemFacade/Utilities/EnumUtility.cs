namespace Lannorex.ContentManagementFramework.SystemFacade.Utilities
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Runtime.InteropServices;
  using Extensions;
  using Globalization;

  /// <summary>Класс утилиты для перечислителей.</summary>
  /// <typeparam name="T">Тип перечислителя.</typeparam>
  [ComVisible(false)]
  public static class EnumUtility<T>
  {
    #region Public members

    /// <summary>Получить перечислитель по значению.</summary>
    /// <param name="intVal">Значение, по которому необходимо получить перечисление.</param>
    /// <returns>Перечисление.</returns>
    [ComVisible(false)]
    public static T GetValue(int intVal)
    {
      // Enum.ToObject accepts any int, so a value with no named member still comes back as T.
      return (T)Enum.ToObject(typeof(T), intVal);
    }

    /// <summary>Получить перечислитель по nullable значению.</summary>
    /// <param name="intNullableVal">Значение, по которому необходимо получить перечисление.</param>
    /// <returns>Перечисление.</returns>
    [ComVisible(false)]
    public static T GetValue(int? intNullableVal)
    {
      // Null is treated as 0.
      return GetValue(intNullableVal ?? 0);
    }

    /// <summary>Получить перечислитель по значению или значение по умолчанию (передается вторым параметром).</summary>
    /// <param name="intVal">Значение, по которому необходимо получить перечисление.</param>
    /// <param name="defaultValue">Значение по умолчанию (возвращается если перечисление соответствующее указанному значению в intVal не найдено).</param>
    /// <returns>Перечисление.</returns>
    [ComVisible(false)]
    public static T GetValueOrDefault(int intVal, T defaultValue)
    {
      // GetName returns null when no member has this exact value, which sends the call to
      // defaultValue.
      var namesOfValue = Enum.GetName(typeof(T), intVal);

      var result = defaultValue;
      if (namesOfValue != null)
      {
        result = (T)Enum.ToObject(typeof(T), intVal);
      }

      return result;
    }

    /// <summary>Получить перечислитель по его описанию.</summary>
    /// <param name="description">Описание, по которому необходимо получить перечисление. (Результат атрибута Description).</param>
    /// <returns>Найденное по описанию перечисление.</returns>
    [ComVisible(false)]
    public static T GetEnumValue(string description)
    {
      var descriptToEnums = GetDescriptionsAndNames();

      // The fallback is the value 0 of T, returned when the description is not in the dictionary.
      var val = GetValue(0);
      if (descriptToEnums.ContainsKey(description))
      {
        // The description is mapped to the member name, and the name is parsed back into T.
        val = (T)Enum.Parse(typeof(T), descriptToEnums[description]);
      }

      return val;
    }   

    /// <summary>Получить коллекцию перечислителей используемых в параметре T.</summary>
    /// <returns>Коллекция перечислителей.</returns>
    [ComVisible(false)]
    public static IList<T> GetValues()
    {
      return Enum.GetValues(typeof(T)).Cast<T>().ToList();
    }

    /// <summary>Получить коллекцию описаний для перечислителей используемых в параметре T.</summary>
    /// <returns>Коллекция описаний перечислений.</returns>
    [ComVisible(false)]
    public static IList<string> GetDescriptions()
    {
      var descriptions = new List<string>();

      foreach (Enum item in Enum.GetValues(typeof(T)))
      {
        // Members named "NotDefined" are left out of every description list and dictionary.
        // GetValues and GetValuesAndNames still include them.
        if (item.ToString() != "NotDefined")
        {
          descriptions.Add(item.GetDescription());
        }
      }

      return descriptions;
    }

    /// <summary>Возвращает словарь значение - перечислитель.</summary>
    /// <returns>Словарь с данными.</returns>
    [ComVisible(false)]
    public static Dictionary<int, string> GetValuesAndNames()
    {
      // The (int) unboxing only works for enums whose underlying type is int. Two members sharing
      // one value make ToDictionary throw on the duplicate key.
      return Enum.GetValues(typeof(T)).Cast<T>().ToDictionary(item => (int)Enum.Parse(typeof(T), item.ToString()), item => item.ToString());
    }

    /// <summary>Возвращает словарь значение - название.</summary>
    /// <returns>Словарь с данными.</returns>
    [ComVisible(false)]
    public static Dictionary<int, string> GetValuesAndDescriptions()
    {
      var valuesToDescriptions = new Dictionary<int, string>();

      foreach (Enum item in Enum.GetValues(typeof(T)))
      {
        if (item.ToString() != "NotDefined")
        {
          // Add throws ArgumentException if two members share one value.
          valuesToDescriptions.Add((int)Enum.Parse(typeof(T), item.ToString()), item.GetDescription());
        }
      }

      return valuesToDescriptions;
    }

    /// <summary>Вернуть словарь имя-описание.</summary>
    /// <param name="localized">Булевый параметр, указывающий, надо ли вложенные описания локализовать?</param>
    /// <returns>Словарь имя-описание.</returns>
    [ComVisible(false)]
    public static Dictionary<string, string> GetNamesAndDescriptions(bool localized = false)
    {
      var namesToDescriptions = new Dictionary<string, string>();

      foreach (Enum item in Enum.GetValues(typeof(T)))
      {
        if (item.ToString() != "NotDefined")
        {
          var description = item.GetDescription();

          if (localized)
          {
            // Получить переведённое на текущий язык описание. Работает только если фасад GlobalizationFacade уже инициализирован.
            description = GlobalizationFacade.Current.WithDomain("cms_Common", CultureInfo.CurrentUICulture).GetText(description);
          }

          namesToDescriptions.Add(item.ToString(), description);
        }
      }

      return namesToDescriptions;
    }

    /// <summary>Возвращает словарь описание - значение.</summary>
    /// <returns>Словарь с данными.</returns>
    [ComVisible(false)]
    public static Dictionary<string, string> GetDescriptionsAndNames()
    {
      var descriptionToNames = new Dictionary<string, string>();

      foreach (Enum item in Enum.GetValues(typeof(T)))
      {
        if (item.ToString() != "NotDefined")
        {
          // Two members with the same description make Add throw ArgumentException.
          descriptionToNames.Add(item.GetDescription(), item.ToString());
        }
      }

      return descriptionToNames;
    }
    
    #endregion
  }
}
