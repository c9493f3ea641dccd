namespace Lannorex.ContentManagementFramework.SystemFacade.Utilities
{
  using System;
  using System.IO;
  using System.Runtime.InteropServices;
  using System.Text;
  using System.Xml.Serialization;
  using DomainFramework.Common;

  /// <summary>
  /// Serializer implements serialization using System.Xml.Serialization.XmlSerializer 
  /// </summary>
  [ComVisible(false)]
  public class PlainXmlSerializer
  {
    /// <summary>
    /// Gets Serializer.
    /// </summary>
    [ComVisible(false)]
    public XmlSerializer Serializer { get; protected set; }

    /// <summary>
    /// This leaves Serializer null. A subclass must set it through the protected setter, or both
    /// inner methods throw.
    /// </summary>
    public PlainXmlSerializer()
    {
    }

    public PlainXmlSerializer(Type entityType)
    {
      Guard.ArgumentNotNull(entityType, "entityType");
      // The XmlSerializer(Type) constructor caches its generated serialization assembly, so
      // repeated construction for one type stays cheap.
      Serializer = new XmlSerializer(entityType);
    }

    /// <summary>
    /// Сериализует объект в Xml строку
    /// </summary>
    /// <param name="obj">Объект, подлежащий сериализации</param>
    /// <returns>Сериализованный в xml строку объект</returns>
    internal string InnerSerialize(object obj)
    {
      if (Serializer == null)
      {
        throw new ArgumentNullException("Serializer isn't defined");
      }

      var result = new StringBuilder();
      using (var oSw = new StringWriter(result))
      {
        // Writing to a StringWriter puts encoding="utf-16" in the XML declaration.
        Serializer.Serialize(oSw, obj);
      }

      return result.ToString();
    }

    /// <summary>
    /// Десериализует объект из строки
    /// </summary>
    /// <param name="storedObj">Строка с данными объекта</param>
    /// <returns>Десериализованный объект</returns>
    internal object InnerDeserialize(string storedObj)
    {
      if (Serializer == null)
      {
        throw new ArgumentNullException("Serializer isn't defined");
      }

      object result = null;
      using (var oSr = new StringReader(storedObj))
      {
        // Malformed XML, or a root element that does not match the type, makes Deserialize throw
        // InvalidOperationException.
        result = Serializer.Deserialize(oSr);
      }

      return result;
    }
  }

  [ComVisible(false)]
  public class PlainXmlSerializer<T> : PlainXmlSerializer where T : class, new()
  {
    private static object _syncRoot = new object();

    /// <summary>
    /// There is one instance per closed type T, created on first use and shared by all callers.
    /// XmlSerializer Serialize and Deserialize can be called concurrently.
    /// </summary>
    private static PlainXmlSerializer _instance = new PlainXmlSerializer(typeof(T));

    /// <summary>
    /// Сериализует объект в xml
    /// </summary>
    /// <param name="obj">Объект, подлежащий сериализации</param>
    /// <returns>Сериализованный в xml строку объект</returns>
    [ComVisible(false)]
    public static string Serialize(T obj)
    {
      Guard.ArgumentNotNull(obj, "obj");

      return _instance.InnerSerialize(obj);      
    }

    /// <summary>
    /// Десериализует объект из строки
    /// </summary>
    /// <param name="storedObj">Строка с данными объекта</param>
    /// <returns>Десериализованный объект</returns>
    [ComVisible(false)]
    public static T Deserialize(string storedObj)
    {
      Guard.ArgumentNotEmpty(storedObj, "storedObj");

      return (T)_instance.InnerDeserialize(storedObj);
    }
  }
}
