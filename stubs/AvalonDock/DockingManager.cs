// Stand-in for AvalonDock (not served by any registry here): only the members the program calls.
// The docking manager carries a theme, and setting the theme merges that theme's resource
// dictionary into the manager's resources, where the program picks it up.
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock.Themes;

namespace AvalonDock
{
    public class DockingManager : Control
    {
        private ResourceDictionary themeResources;
        private Theme theme;

        public Theme Theme
        {
            get { return theme; }
            set
            {
                if (themeResources != null)
                {
                    Resources.MergedDictionaries.Remove(themeResources);
                    themeResources = null;
                }
                theme = value;
                if (theme != null)
                {
                    themeResources = new ResourceDictionary() { Source = theme.GetResourceUri() };
                    Resources.MergedDictionaries.Add(themeResources);
                }
            }
        }
    }
}

namespace AvalonDock.Themes
{
    /// <summary>
    /// A docking theme: the URI of its resource dictionary.
    /// </summary>
    public abstract class Theme : DependencyObject
    {
        public abstract Uri GetResourceUri();
    }
}
