/*
 * Sets a public property, found by name, on an object. The value's text is parsed for int, int?
 * and bool properties, and any other value is assigned unchanged. A name that matches no property
 * is ignored.
 */
namespace Lannorex.ContentManagementFramework.SystemFacade.Utilities
{
  using System;
  using System.Linq;
  using System.Reflection;
  using System.Runtime.InteropServices;
  using DomainFramework.Common;

  /// <summary>
  /// Провайдер устанавливающий значения для сущности по названию свойства
  /// </summary>
  [ComVisible(false)]
  public static class MapEntityFromProperties
  {
    [ComVisible(false)]
    public static void SetProperty(object source, string propertyName, object propertyValue)
    {
      Guard.ArgumentNotNull(source, "source");
      Guard.ArgumentNotEmpty(propertyName, "propertyName");
      Guard.ArgumentNotNull(propertyValue, "propertyValue");

      var propInfo = source.GetType().GetProperty(propertyName);
      if (propInfo != null)
      {
        // целочисленный тип
        if (propInfo.PropertyType == typeof(int))
        {
          // int.Parse uses the current culture and throws on text that is not a whole number or is
          // outside the int range.
          propInfo.SetValue(source, int.Parse(propertyValue.ToString()), null);
          return;
        }

        // целочисленный необязательный тип
        if (propInfo.PropertyType == typeof(int?))
        {
          // Empty or whitespace text leaves the property unchanged rather than setting it to null.
          if (propertyValue != null && !string.IsNullOrWhiteSpace(propertyValue.ToString()))
          {
            propInfo.SetValue(source, int.Parse(propertyValue.ToString()), null);
          }

          return;
        }

        // для бинарного типа проверить наличие true в списке полученных значений
        if (propInfo.PropertyType == typeof(bool))
        {
          var splittedPropVal = propertyValue.ToString().Split(new[] { ',' });
          // The value counts as true if any comma-separated item is "true" in any case, so
          // "false,true" gives true. Otherwise the whole text must parse as a bool.
          var value = splittedPropVal.Any(p => p.Equals("true", StringComparison.OrdinalIgnoreCase))
                        ? "true" : propertyValue.ToString();

          propInfo.SetValue(source, bool.Parse(value), null);
          return;
        }

        // все остальные типы
        {
          // Reflection throws if the value's type cannot be assigned to the property.
          propInfo.SetValue(source, propertyValue, null);
        }
      }
    }
  }
}
