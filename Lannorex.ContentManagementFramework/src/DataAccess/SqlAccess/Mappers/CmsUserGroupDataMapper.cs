namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
	#region Using Directives

	using System.Collections.Generic;
	using System.Data.SqlClient;
	using System.Diagnostics.CodeAnalysis;

	using Lannorex.ContentManagementFramework.Domain;
	using Lannorex.DomainFramework.Common;

	#endregion

	/// <summary>
	/// Map CmsUserGroup into sql command
	/// </summary>
	internal class CmsUserGroupDataMapper : CmsBaseSqlEntityDataMapper<CmsUserGroup, int>
	{
		#region Private static fields

		/// <summary>
		/// Key - name of stored procedure, Value - function for serializing CmsUserGroup to sql parameters
		/// </summary>
		private static Dictionary<string, System.Func<object, IList<SqlParameter>>> _mappersTo
			= new Dictionary<string, System.Func<object, IList<SqlParameter>>>
			  {
				  { "cms_sp_UserGroupSave", CreateMapperForUpdate }
			  };

		#endregion

		#region Class life cycle

		/// <summary>
		/// Create instance of CmsUserGroupDataMapper
		/// </summary>
		/// <param name="ignoreProperties">List of properties to ignore.</param>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "This is normal"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "UtilityFramework.Reflection.Introspector.GetMembersWithCache(System.Type,UtilityFramework.Reflection.MemberTypeAttribute)")]
		public CmsUserGroupDataMapper(IList<string> ignoreProperties)
			: base(ignoreProperties) { }

		#endregion

		#region Public methods

		/// <summary>
		/// Position sensitive mapping parameters to sql query 
		/// </summary>
		/// <param name="sp">Name of stored procedure</param>
		/// <param name="parameter">Instance of CmsUserGroup</param>
		/// <param name="isForCreate">Use create or update mapper</param>
		/// <returns>Mapping result</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Validates in Guard")]
		public override IList<SqlParameter> MapTo(string sp, object parameter, bool isForCreate)
		{
			Guard.ArgumentNotEmpty(sp, "sp");

			// Only cms_sp_UserGroupSave has its own serializer; all other procedures go to the
			// base mapper. No null check on parameter happens here.
			return _mappersTo.ContainsKey(sp)
			       	? _mappersTo[sp](parameter)
			       	: base.MapTo(sp, parameter, isForCreate);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Creates collection of sql parameters for updating CmsUserGroup
		/// </summary>
		/// <param name="parameter">The entity which need map to parameters</param>
		/// <returns>Collection of sql parameters</returns>
		private static IList<SqlParameter> CreateMapperForUpdate(object parameter)
		{
			IList<SqlParameter> sqlParameters = new List<SqlParameter>();

			// A parameter that is not a CmsUserGroup gives an empty list instead of an exception.
			CmsUserGroup userGroup = parameter as CmsUserGroup;
			if (userGroup != null)
			{
				// Every property is always sent, including null ones, so the procedure gets the
				// same parameter set on every save.
				sqlParameters.Add(new SqlParameter("Id", userGroup.Id));
				sqlParameters.Add(new SqlParameter("SiteGroupId", userGroup.SiteGroupId));
				sqlParameters.Add(new SqlParameter("SiteId", userGroup.SiteId));
				sqlParameters.Add(new SqlParameter("GroupName", userGroup.GroupName));
				sqlParameters.Add(new SqlParameter("IsEnabled", userGroup.IsEnabled));
				sqlParameters.Add(new SqlParameter("IsSystem", userGroup.IsSystem));
				sqlParameters.Add(new SqlParameter("LastUpdatedBy", userGroup.LastUpdatedBy));
				sqlParameters.Add(new SqlParameter("DateLastUpdated", userGroup.DateLastUpdated));
			}

			return sqlParameters;
		}

		#endregion
	}
}
