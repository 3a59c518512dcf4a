/*
 * Searches a WPF visual tree depth-first for a descendant of a given type and name.
 */
using System.Windows;
using System.Windows.Media;

namespace LocalTool.Tools
{
    public static class ControlQuerier
    {
        /// <summary>
        /// 可视树中 parent 之下（深度优先）第一个该名称的 T 类型元素，没有则返回 null。
        /// </summary>
        public static T GetVisualChild<T>(DependencyObject parent, string name) where T : FrameworkElement
        {
            // A null parent, or one with no children, yields null.
            if (parent == null)
            {
                return null;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // Each child is tested before its subtree, and earlier children's subtrees are
                // searched before later children, so the first match in that order wins.
                if (child is T element && element.Name == name)
                {
                    return element;
                }
                T found = GetVisualChild<T>(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
