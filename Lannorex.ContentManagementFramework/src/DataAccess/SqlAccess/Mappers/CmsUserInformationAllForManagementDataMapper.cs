/*
 * Converts between SQL Server stored procedure calls and user-management domain objects: command
 * parameters become SqlParameter lists, and reader rows become CmsUserInformation entities. MapTo
 * looks up a delegate by stored procedure name in a static dictionary that the static constructor
 * fills once. Read procedures go to a plain base mapper instance, while create, update and group
 * assignment build their parameter lists by hand. MapFrom turns one row of a user listing into an
 * entity. MapFromMulti builds one entity across two result sets, the user row at index 0 and one
 * group per row at index 1, and the caller passes the returned entity back in on each call so the
 * groups accumulate.
 */
namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Runtime.InteropServices;

    using Lannorex.ContentManagementFramework.Domain;
    using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
    using Lannorex.ContentManagementFramework.Domain.Special;
    using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
    using Lannorex.DomainFramework.Common;
    using Lannorex.DomainFramework.DataAccess.SqlDatabase;

    /// <summary>
    /// A base class for mapping between domain <see cref="CmsUserInformation"/> entity and SQL table and view.
    /// </summary>
    internal class CmsUserInformationAllForManagementDataMapper : BaseSqlEntityDataMapper<CmsUserInformation, int>
    {
        /// <summary>
        /// A static lambda cannot reach the base class of an instance, so the delegates in the
        /// static constructor use this separate base mapper for the generic read mappings. Calling
        /// it also avoids going back into the dictionary lookup in this class's MapTo override.
        /// </summary>
        private static BaseSqlEntityDataMapper<CmsUserInformation, int> _based = new BaseSqlEntityDataMapper<CmsUserInformation, int>();

        /// <summary>
        /// The keys are stored procedure names, and the default string comparer matches them
        /// case-sensitively. The dictionary is shared by all instances, written only in the static
        /// constructor and only read afterwards.
        /// </summary>
        private static Dictionary<string, Func<object, IList<SqlParameter>>> _mappersTo =
            new Dictionary<string, Func<object, IList<SqlParameter>>>();

        static CmsUserInformationAllForManagementDataMapper()
        {
            // All three read procedures use the generic base mapping, with isForCreate fixed to
            // false whatever the caller passes.
            _mappersTo.Add("cms_sp_GetUserForManagement", p => _based.MapTo("cms_sp_GetUserForManagement", p, false));
            _mappersTo.Add("cms_sp_GetUsersForManagement", p => _based.MapTo("cms_sp_GetUsersForManagement", p, false));
            _mappersTo.Add("cms_sp_GetUserAndUserGroups", p => _based.MapTo("cms_sp_GetUserAndUserGroups", p, false));
            // Create and update need hand-built lists: create returns the new id through a
            // return-value parameter, and update leaves out a blank password hash.
            _mappersTo.Add("cms_sp_CreateUser", CreateMapperForUserCreate);
            _mappersTo.Add("cms_sp_UpdateUser", CreateMapperForUserUpdate);
            // Assigning and removing groups take the same two parameters, so both procedure names
            // share one mapper.
            _mappersTo.Add("cms_sp_UserAssignGroups", CreateMapperForUserAssignOrRemoveGroups);
            _mappersTo.Add("cms_sp_UserRemoveGroups", CreateMapperForUserAssignOrRemoveGroups);
        }

        /// <summary>
        /// Maps parameters of passed entity to <see cref="IList&lt;SqlParameter&gt;"/> according to mapper description.
        /// </summary>
        /// <param name="sp">Stored procedure</param>
        /// <param name="parameter">Entity which needs to be mapped.</param>
        /// <param name="isForCreate">Shows if entity is going to be newly created.</param>
        ///  <returns><see cref="IList&lt;SqlParameter&gt;"/> collecton of <see cref="SqlParameter"/> according to mapping description.</returns>
        [ComVisible(false)]
        public override IList<SqlParameter> MapTo(string sp, object parameter, bool isForCreate)
        {
            // Both guards run before the lookup, so an empty name or a null parameter fails here
            // rather than inside a delegate.
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(parameter, "parameter");
            // There is no fallback here: a name not registered in the static constructor makes the
            // indexer throw KeyNotFoundException. The isForCreate argument is ignored, because
            // each delegate fixes its own value.
            return _mappersTo[sp].Invoke(parameter);
        }

        /// <summary>
        /// Maps data reader passed from SQL to business entity by reading all avaiable fields.
        /// </summary>
        /// <param name="sp">Storedprocedure</param>
        /// <param name="reader"> <see cref="SqlDataReader"/> from which Domain entity is going to be restored.</param>
        /// <returns>Mapped business entity.</returns>
        [ComVisible(false)]
        public override CmsUserInformation MapFrom(string sp, SqlDataReader reader)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(reader, "reader");
            // Every column is located by name with GetOrdinal, so a result set that lacks any of
            // these columns throws. Non-nullable reads such as LoginName or IsEnabled throw if the
            // column holds DB NULL. TotalCount is read from every row, and the password columns
            // are not read at all. A NULL Lastname or Locale becomes null, but a NULL
            // UserCreatedBy or UserLastUpdatedBy becomes string.Empty.
            var entity = new CmsUserInformation
                {
                    TotalCount = reader.GetInt32(reader.GetOrdinal("TotalCount")),
                    LoggedInUser = new CmsUser
                        {
                            Id = reader.GetInt32(reader.GetOrdinal("UserId")),
                            SiteId = reader.IsDBNull(reader.GetOrdinal("SiteId"))
                                         ? (int?)null
                                         : reader.GetInt32(reader.GetOrdinal("SiteId")),
                            SiteGroupId =
                                reader.IsDBNull(reader.GetOrdinal("SiteGroupId"))
                                    ? (int?)null
                                    : reader.GetInt32(reader.GetOrdinal("SiteGroupId")),
                            LoginName = reader.GetString(reader.GetOrdinal("LoginName")),
                            UserEmail = reader.GetString(reader.GetOrdinal("UserEmail")),
                            Firstname = reader.GetString(reader.GetOrdinal("Firstname")),
                            Lastname = reader.IsDBNull(reader.GetOrdinal("Lastname"))
                                           ? null
                                           : reader.GetString(reader.GetOrdinal("Lastname")),
                            Locale = reader.IsDBNull(reader.GetOrdinal("Locale"))
                                         ? null
                                         : reader.GetString(reader.GetOrdinal("Locale")),
                            IsEnabled = reader.GetBoolean(reader.GetOrdinal("IsEnabled")),
                            IsSystem = reader.GetBoolean(reader.GetOrdinal("IsSystem")),
                            CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
                            DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
                            LastUpdatedBy =
                                reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy"))
                                    ? (int?)null
                                    : reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")),
                            DateLastUpdated =
                                reader.IsDBNull(reader.GetOrdinal("DateLastUpdated"))
                                    ? (DateTime?)null
                                    : reader.GetDateTime(reader.GetOrdinal("DateLastUpdated")),
                            UserCreatedBy = reader.IsDBNull(reader.GetOrdinal("UserCreatedBy"))
                                                ? string.Empty
                                                : reader.GetString(reader.GetOrdinal("UserCreatedBy")),
                            UserLastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("UserLastUpdatedBy"))
                                                    ? string.Empty
                                                    : reader.GetString(reader.GetOrdinal("UserLastUpdatedBy"))
                        }
                };

            return entity;
        }

        /// <summary>
        /// Maps data reader passed from SQL to business entity by reading all avaiable fields.
        /// </summary>
        /// <param name="sp">Storedprocedure</param>
        /// <param name="reader"> <see cref="SqlDataReader"/> from which Domain entity is going to be restored.</param>
        /// <param name="stepEntity">Step History don't has id and it will be aggregated to concrete entity what need to be. For SPes with several selects.</param>
        /// <param name="index">This number show the select in SP. Start with 0.</param>
        /// <returns>
        /// Mapped business entity.
        /// </returns>
        [ComVisible(false)]
        public override CmsUserInformation MapFromMulti(
            string sp, SqlDataReader reader, CmsUserInformation stepEntity, int index)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(reader, "reader");
            // On the first call the caller may pass null, and a fresh entity is created to collect
            // the rows.
            if (stepEntity == null)
            {
                stepEntity = new CmsUserInformation();
            }

            // Result set 0 replaces LoggedInUser on each call, so if it returned two rows the last
            // one would win. Unlike MapFrom, this reads PasswordHash, which must not be NULL, the
            // nullable PasswordSalt, and the IsInitial column into HasInitialPassword. It does not
            // read TotalCount or the creator and updater names.
            if (index == 0)
            {
                stepEntity.LoggedInUser = new CmsUser
                {
                    Id = reader.GetInt32(reader.GetOrdinal("UserId")),
                    SiteId = reader.IsDBNull(reader.GetOrdinal("SiteId"))
                                 ? (int?)null
                                 : reader.GetInt32(reader.GetOrdinal("SiteId")),
                    SiteGroupId = reader.IsDBNull(reader.GetOrdinal("SiteGroupId"))
                                      ? (int?)null
                                      : reader.GetInt32(reader.GetOrdinal("SiteGroupId")),
                    LoginName = reader.GetString(reader.GetOrdinal("LoginName")),
                    UserEmail = reader.GetString(reader.GetOrdinal("UserEmail")),
                    Firstname = reader.GetString(reader.GetOrdinal("Firstname")),
                    Lastname = reader.IsDBNull(reader.GetOrdinal("Lastname"))
                                   ? null
                                   : reader.GetString(reader.GetOrdinal("Lastname")),
                    Locale = reader.IsDBNull(reader.GetOrdinal("Locale"))
                                 ? null
                                 : reader.GetString(reader.GetOrdinal("Locale")),
                    PasswordHash = reader.GetString(reader.GetOrdinal("PasswordHash")),
                    PasswordSalt = reader.IsDBNull(reader.GetOrdinal("PasswordSalt"))
                                       ? null
                                       : reader.GetString(reader.GetOrdinal("PasswordSalt")),
                    HasInitialPassword = reader.GetBoolean(reader.GetOrdinal("IsInitial")),
                    IsEnabled = reader.GetBoolean(reader.GetOrdinal("IsEnabled")),
                    IsSystem = reader.GetBoolean(reader.GetOrdinal("IsSystem")),
                    CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
                    DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
                    LastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy"))
                                        ? (int?)null
                                        : reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")),
                    DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated"))
                                          ? (DateTime?)null
                                          : reader.GetDateTime(reader.GetOrdinal("DateLastUpdated"))
                };
            }
            else if (index == 1)
            {
                // Each row of result set 1 is one group the user belongs to; its SiteId and
                // SiteGroupId come from the group row, not the user row.
                var group = new CmsUserGroup
                {
                    Id = reader.GetInt32(reader.GetOrdinal("UserGroupId")),
                    SiteId = reader.IsDBNull(reader.GetOrdinal("SiteId"))
                                 ? (int?)null
                                 : reader.GetInt32(reader.GetOrdinal("SiteId")),
                    SiteGroupId = reader.IsDBNull(reader.GetOrdinal("SiteGroupId"))
                                      ? (int?)null
                                      : reader.GetInt32(reader.GetOrdinal("SiteGroupId")),
                    GroupName = reader.GetString(reader.GetOrdinal("GroupName")),
                    IsEnabled = reader.GetBoolean(reader.GetOrdinal("IsEnabled")),
                    IsSystem = reader.GetBoolean(reader.GetOrdinal("IsSystem")),
                    CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
                    DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
                    LastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy"))
                                        ? (int?)null
                                        : reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")),
                    DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated"))
                                          ? (DateTime?)null
                                          : reader.GetDateTime(reader.GetOrdinal("DateLastUpdated"))
                };

                // The first group is stored as a one-element array, and each later group copies
                // the existing sequence into a new list. For three rows this gives [g1], then [g1,
                // g2], then [g1, g2, g3], and that final list is what the caller receives.
                stepEntity.LoggedInUserGroups = stepEntity.LoggedInUserGroups == null
                                                    ? (IEnumerable<CmsUserGroup>)new[] { group }
                                                    : stepEntity.LoggedInUserGroups.Concat(new[] { group }).ToList();
            }
            else
            {
                // Any index other than 0 or 1, including a negative one, ends here. The message
                // shows the index passed in, so index 2 reads "...can't return more than 2
                // result".
                throw new InvalidOperationException(
                    string.Format(
                        "Stored procedure {0} can't return more than {1} result", sp, index));
            }

            return stepEntity;
        }

        /// <summary>
        /// If the parameter is not a CmsCreateUpdateUserCommandParameter, the cast gives null and
        /// an empty list is returned without an error.
        /// </summary>
        private static IList<SqlParameter> CreateMapperForUserCreate(object parameter)
        {
            IList<SqlParameter> list = new List<SqlParameter>();
            var domainObject = parameter as CmsCreateUpdateUserCommandParameter;
            if (domainObject != null)
            {
                // With ReturnValue direction, this parameter receives the procedure's RETURN value
                // after execution; the Id passed in is only its starting value.
                list.Add(
                    new SqlParameter("UserId", domainObject.Id) { Direction = ParameterDirection.ReturnValue });
                // A null SiteId or SiteGroupId is left out of the list entirely rather than being
                // sent with a null value.
                if (domainObject.SiteId != null)
                {
                    list.Add(new SqlParameter("SiteId", domainObject.SiteId.Value));
                }

                if (domainObject.SiteGroupId != null)
                {
                    list.Add(new SqlParameter("SiteGroupId", domainObject.SiteGroupId.Value));
                }

                // The remaining values are added whether or not they are null. IsEnabled is never
                // sent on create, but the IsInitial flag is.
                list.Add(new SqlParameter("LoginName", domainObject.LoginName));
                list.Add(new SqlParameter("UserEmail", domainObject.UserEmail));
                list.Add(new SqlParameter("Firstname", domainObject.Firstname));
                list.Add(new SqlParameter("Lastname", domainObject.Lastname));
                list.Add(new SqlParameter("PasswordHash", domainObject.PasswordHash));
                list.Add(new SqlParameter("PasswordSalt", domainObject.PasswordSalt));
                list.Add(new SqlParameter("IsSystem", domainObject.IsSystem));
                list.Add(new SqlParameter("CreatedBy", domainObject.CreatedBy));
                list.Add(new SqlParameter("DateCreated", domainObject.DateCreated));
                list.Add(new SqlParameter("IsInitial", domainObject.IsInitial));
                list.Add(new SqlParameter("Locale", domainObject.Locale));
            }

            return list;
        }

        /// <summary>
        /// Like the create mapper, this returns an empty list when the parameter has the wrong
        /// type. UserId is a plain input here, naming the row to change.
        /// </summary>
        private static IList<SqlParameter> CreateMapperForUserUpdate(object parameter)
        {
            IList<SqlParameter> list = new List<SqlParameter>();
            var domainObject = parameter as CmsCreateUpdateUserCommandParameter;
            if (domainObject != null)
            {
                list.Add(new SqlParameter("UserId", domainObject.Id));
                if (domainObject.SiteId != null)
                {
                    list.Add(new SqlParameter("SiteId", domainObject.SiteId.Value));
                }

                if (domainObject.SiteGroupId != null)
                {
                    list.Add(new SqlParameter("SiteGroupId", domainObject.SiteGroupId.Value));
                }

                list.Add(new SqlParameter("LoginName", domainObject.LoginName));
                list.Add(new SqlParameter("UserEmail", domainObject.UserEmail));
                list.Add(new SqlParameter("Firstname", domainObject.Firstname));
                list.Add(new SqlParameter("Lastname", domainObject.Lastname));
                // A null, empty or whitespace-only hash is not sent, while PasswordSalt on the
                // next line is always added.
                if (!string.IsNullOrWhiteSpace(domainObject.PasswordHash))
                {
                    list.Add(new SqlParameter("PasswordHash", domainObject.PasswordHash));
                }

                list.Add(new SqlParameter("PasswordSalt", domainObject.PasswordSalt));
                // Update sends IsEnabled together with the last-updated pair, and it never sends
                // CreatedBy, DateCreated or IsInitial.
                list.Add(new SqlParameter("IsEnabled", domainObject.IsEnabled));
                list.Add(new SqlParameter("IsSystem", domainObject.IsSystem));
                list.Add(new SqlParameter("LastUpdatedBy", domainObject.LastUpdatedBy));
                list.Add(new SqlParameter("DateLastUpdated", domainObject.DateLastUpdated));
                list.Add(new SqlParameter("Locale", domainObject.Locale));
            }

            return list;
        }

        /// <summary>
        /// Returns an empty list when the parameter is not a CmsUserAssignToGroupsCommandParameter.
        /// </summary>
        private static IList<SqlParameter> CreateMapperForUserAssignOrRemoveGroups(object parameter)
        {
            IList<SqlParameter> list = new List<SqlParameter>();
            var domainObject = parameter as CmsUserAssignToGroupsCommandParameter;
            if (domainObject != null)
            {
                list.Add(new SqlParameter("UserId", domainObject.UserId));
                // The group ids are converted to strings and joined into a single value by the
                // ToPlainString extension. A null UserGroupIds makes the LINQ Select throw
                // ArgumentNullException.
                list.Add(
                    new SqlParameter(
                        "UserGroupIds", domainObject.UserGroupIds.Select(p => p.ToString()).ToPlainString()));
            }

            return list;
        }
    }
}
