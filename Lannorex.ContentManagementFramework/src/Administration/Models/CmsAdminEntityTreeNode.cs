namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// One node of an entity tree: the entity and the nodes below it.
	/// </summary>
	/// <typeparam name="T">Entity type.</typeparam>
	public class CmsAdminEntityTreeNode<T>
	{
		public T RootInstance { get; set; }

		public CmsAdminEntityTreeNode<T>[] NestedTreeNodes { get; set; }
	}
}
