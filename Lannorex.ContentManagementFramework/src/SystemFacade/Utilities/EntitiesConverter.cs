namespace Lannorex.ContentManagementFramework.SystemFacade.Utilities
{
  using System;
  using System.Runtime.InteropServices;
  using DomainFramework.Common;
  using Lannorex.ContentManagementFramework.SystemFacade.Extensions;

  /// <summary>The entities converter.</summary>
  [ComVisible(false)]
  public static class EntitiesConverter
  {
    /// <summary>The convert to type.</summary>
    /// <param name="valueType">The value type.</param>
    /// <param name="val">The value.</param>
    /// <returns>The converted object like valueType type.</returns>
    /// <exception cref="InvalidCastException">Возникает когда val не из enum и преобразование невозможно.</exception>
    /// <exception cref="ArgumentException">Возникает когда параметр не удовлетворяет условиям.</exception>
    [ComVisible(false)]
    public static object ConvertToType(string valueType, string val)
    {
      Guard.ArgumentNotEmpty(valueType, "valueType");

      object result = null;
      // A null, empty or whitespace val returns null without resolving the type name.
      if (!string.IsNullOrWhiteSpace(val))
      {
        // An unresolvable name gives null here, and then the result is null. Types outside
        // mscorlib and the calling assembly need an assembly-qualified name.
        var type = Type.GetType(valueType);
        if (type != null)
        {
          if (!type.IsEnum)
          {
            result = EntitySerializator.DigUpFromString(val, type);
          }
          else
          {
            // Names match case-insensitively, and numeric strings are accepted as well.
            result = Enum.Parse(type, val, true);
          }
        }
      }

      return result;
    }
  }
}
