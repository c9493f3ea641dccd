using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
  /// <summary>
  /// Holds one user's group choice: the groups that can still be added and the groups already
  /// chosen.
  /// </summary>
  [ComVisible(false)]
  public class CmsUserGroupContainer
  {
    private int _cmsUserId;
    private IEnumerable<CmsUserGroup> _availableUserGroups;
    /// <summary>
    /// Both collections start null. Nothing here keeps chosen groups out of the available ones or
    /// removes duplicates.
    /// </summary>
    private IEnumerable<CmsUserGroup> _selectedUserGroups;

    /// <summary>
    /// ID пользователя для которого выполняется выбор групп.
    /// </summary>
    [ComVisible(false)]
    public int CmsUserId { [ComVisible(false)]get { return _cmsUserId; } [ComVisible(false)]set { _cmsUserId = value; } }

    /// <summary>
    /// Доступные для добавления пользователю группы.
    /// </summary>
    [ComVisible(false)]
    public IEnumerable<CmsUserGroup> AvailableUserGroups { [ComVisible(false)]get { return _availableUserGroups; } [ComVisible(false)]set { _availableUserGroups = value; } }

    /// <summary>
    /// Группы, выбранные для добавления пользователю.
    /// </summary>
    [ComVisible(false)]
    public IEnumerable<CmsUserGroup> SelectedUserGroups { [ComVisible(false)]get { return _selectedUserGroups; } [ComVisible(false)]set { _selectedUserGroups = value; } }
  }
}
