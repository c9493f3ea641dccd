namespace Lannorex.ContentManagementFramework.SystemFacade.Extensions
{
	/// <summary>
	/// Кодеки для сериализации.
	/// </summary>
	internal enum ObjectSerializers
	{
		/// <summary>
		/// Codec choices for serializing objects; the order sets the underlying integer values.
		/// </summary>
		Xml,

		Jsv,

		Json,

		UniversalBinaryJson,

		ProtoBuf,
	}
}
