namespace Lannorex.ContentManagementFramework.SystemFacade.Utilities
{
  using System.Runtime.InteropServices;
  using ServiceStack.Text;

  /// <summary>
  /// Serializer implements serialization using ServiceStack.Text.TypeSerializer
  /// </summary>
  /// <typeparam name="T">Type that will be serialized</typeparam>
  [ComVisible(false)]
  public static class ServiceStackTypeSerializer<T> where T : class, new()
  {
    /// <summary>
    /// TypeSerializer instance.
    /// </summary>
    private static TypeSerializer<T> _instance = new TypeSerializer<T>();

    /// <summary>
    /// Сериализует объект в строку
    /// </summary>
    /// <param name="obj">Объект, подлежащий сериализации</param>
    /// <returns>Сериализованный в строку объект</returns>
    [ComVisible(false)]
    public static string Serialize(T obj)
    {
      // Null in gives null out, without calling the serializer.
      return obj != null ? _instance.SerializeToString(obj) : null;
    }

    /// <summary>
    /// Десериализует объект из строки
    /// </summary>
    /// <param name="storedObj">Строка с данными объекта</param>
    /// <returns>Десериализованный объект</returns>
    [ComVisible(false)]
    public static T Deserialize(string storedObj)
    {
      // Blank or whitespace input gives default(T), which is null because T is a class. This way
      // Serialize(null) round-trips back to null.
      return string.IsNullOrWhiteSpace(storedObj)
               ? default(T)
               : _instance.DeserializeFromString(storedObj);
    }
  }
}
