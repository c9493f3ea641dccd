/*
 * Turns any object into an XElement tree by reflecting over its public properties. Each property
 * becomes a child element: simple values (as IsSimpleType decides) become element text, arrays go
 * through GetArrayElement, and other values recurse into ToXml under the property name. Null
 * children are dropped, so a null complex value or a null array leaves no element, while a null
 * simple value still gives an empty element.
 */
namespace Lannorex.ContentManagementFramework.SystemFacade.Utilities
{
  using System;
  using System.Linq;
  using System.Reflection;
  using System.Runtime.InteropServices;
  using System.Xml;
  using System.Xml.Linq;

  /// <summary>Класс для сериализации "чужих" объектов.</summary>
  [ComVisible(false)]
  public static class DynamicXmlSerializer
  {
    #region Fields

    /// <summary>
    /// Only these exact types, enum types and primitive types, or nullable forms of them, are
    /// written as element text. Every other non-array property type is serialized recursively
    /// through ToXml.
    /// </summary>
    private static readonly Type[] _writeTypes = new[] { typeof(string), typeof(int), typeof(long), typeof(decimal), typeof(DateTime), typeof(Enum), typeof(Guid) };

    #endregion

    [ComVisible(false)]
    public static XElement ToXml(this object input)
    {
      // With no name given, the element falls back to "object".
      return ToXml(input, null);
    }

    [ComVisible(false)]
    public static XElement ToXml(this object input, string element)
    {
      if (input == null)
      {
        return null;
      }

      if (string.IsNullOrEmpty(element))
      {
        element = "object";
      }

      // EncodeName escapes characters not allowed in XML names (for example "a b" becomes
      // "a_x0020_b"), so XElement does not throw on them.
      element = XmlConvert.EncodeName(element);
      var outputElem = new XElement(element);
      if (input != null)
      {
        var type = input.GetType();
        // The query is lazy, so property getters run only when Add enumerates it below.
        var properties = type.GetProperties().Select(prop => new { prop, name = XmlConvert.EncodeName(prop.Name) }).Select(a => new { a, value = a.prop.PropertyType.IsArray ? "array" : a.prop.GetValue(input, null) });
        // Array properties are read again here, so the "array" placeholder above is never written.
        var elements = properties.Select(a => new
        {
          a,
          value =
                    a.a.prop.PropertyType.IsArray
              ? GetArrayElement(a.a.prop, (Array)a.a.prop.GetValue(input, null))
                          : (IsSimpleType(a.a.prop.PropertyType)
                ? new XElement(a.a.name, a.value)
                : ToXml(a.value, a.a.name))
        }).Where(a => a.value != null).Select(a => a.value);
        outputElem.Add(elements);
      }

      return outputElem;
    }

    private static bool IsSimpleType(this Type type)
    {
      // Nullable types are unwrapped first, so int? is judged as int.
      type = Nullable.GetUnderlyingType(type) ?? type;
      return type.IsPrimitive || type.IsEnum || _writeTypes.Contains(type);
    }

    private static XElement GetArrayElement(PropertyInfo info, Array input)
    {
      if (input == null)
      {
        return null;
      }

      var element = XmlConvert.EncodeName(info.Name);
      var parent = new XElement(element);
      var length = input.GetLength(0);
      for (var i = 0; i < length; i++)
      {
        var value = input.GetValue(i);
        // Simple items are named after the property plus "Child", so a Tags array gives TagsChild
        // elements. Other items recurse as "object" elements.
        var arrayElementValue = IsSimpleType(value.GetType()) 
          ? new XElement(element + "Child", value)
                                  : ToXml(value);
        parent.Add(arrayElementValue);
      }

      return parent;
    }
  }
}
