/*
 * Helpers for a DevExpress navigation bar: one finds an item of a group by its Name, the other
 * shows or hides every item of every group at once.
 */
using DevExpress.Xpf.NavBar;

namespace talreRel.Tools
{
    /// <summary>
    /// 导航栏操作
    /// </summary>
    public static class tlNavBar
    {
        /// <summary>
        /// 组中名称为 itemName 的项；没有时为 null
        /// </summary>
        public static NavBarItem GetNavBarItem(NavBarGroup group, string itemName)
        {
            // Linear scan that returns the first item whose Name matches exactly.
            foreach (NavBarItem item in group.Items)
            {
                if (item.Name == itemName)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// 设置所有组中所有项的可见性
        /// </summary>
        public static void SetNavGroupItemVisible(NavBarControl navBar, bool isVisible)
        {
            // Only item visibility changes; the groups themselves stay as they are.
            foreach (NavBarGroup group in navBar.Groups)
            {
                foreach (NavBarItem item in group.Items)
                {
                    item.IsVisible = isVisible;
                }
            }
        }
    }
}
