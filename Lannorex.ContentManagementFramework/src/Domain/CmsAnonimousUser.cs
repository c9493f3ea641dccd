namespace Lannorex.ContentManagementFramework.Domain
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    ///     Сущность анонимного пользователя
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class CmsAnonimousUser : CmsUser
    {
    }
}
