#region Using Directives

using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common;

#endregion

namespace Lannorex.ContentManagementFramework.Administration.Controls
{
  /// <summary>
  /// Контейнер страниц.
  /// </summary>
  [ComVisible(false)]
  public class CmsPageContainer
  {
    #region Public Properties

    /// <summary>
    /// Порядок отображения страницы.
    /// </summary>
    [ComVisible(false)] 
    public int Order { [ComVisible(false)] get; [ComVisible(false)] set; }

    /// <summary>
    /// Страница CMS.
    /// </summary>
    [ComVisible(false)]
    public CmsPage Page { [ComVisible(false)] get; [ComVisible(false)] set; }

    #endregion

    #region Operators

    /// <summary>
    /// Оператор >.
    /// </summary>
    /// <param name="first">Первый элемент для сравнения.</param>
    /// <param name="second">Второй элемент для сравнения.</param>
    /// <returns>Результат сравнения.</returns>
    [ComVisible(false)]
    public static bool operator >(CmsPageContainer first, CmsPageContainer second)
    {
      // Only Order is compared, never Page, so two containers with equal Order are neither greater
      // nor less than each other.
      Guard.ArgumentNotNull(first, "first");
      Guard.ArgumentNotNull(second, "second");
      return first.Order > second.Order;
    }

    /// <summary>
    /// Оператор <.
    /// </summary>
    /// <param name="first">Первый элемент для сравнения.</param>
    /// <param name="second">Второй элемент для сравнения.</param>
    /// <returns>Результат сравнения.</returns>
    [ComVisible(false)]
    public static bool operator <(CmsPageContainer first, CmsPageContainer second)
    {
      // Defined through > with the operands swapped, so the null checks and the Order comparison
      // stay in one place. For example, Order 1 < Order 3 becomes 3 > 1, which is true.
      return second > first;
    }

    #endregion
  }
}
