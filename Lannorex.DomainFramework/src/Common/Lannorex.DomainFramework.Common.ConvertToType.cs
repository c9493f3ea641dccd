namespace Lannorex.DomainFramework.Common
{
    /// <summary>
    /// Делегат конвертации объекта
    /// </summary>
    public delegate object ConvertToType(string valueType, string val);
}
