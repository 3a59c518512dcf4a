/*
 * Strips handlers from an object: first the routed-event handlers held in a UIElement's handler
 * store, then the delegate fields behind events declared on its type and base types.
 */
using System;
using System.Reflection;
using System.Windows;

namespace LocalTool.Tools
{
    public static class EventTool
    {
        /// <summary>
        /// 移除对象上的全部事件处理程序，使其事件不再让订阅者保持存活：
        /// 包括 UIElement 的路由事件处理程序和普通事件背后的委托。
        /// </summary>
        public static void RemoveAllEvent(object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is UIElement element)
            {
                // The store is a non-public property and is null when no handler was ever added.
                object store = typeof(UIElement).GetProperty("EventHandlersStore", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(element);
                if (store != null)
                {
                    MethodInfo getHandlers = store.GetType().GetMethod("GetRoutedEventHandlers", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    // The store is queried for every registered routed event because its handlers
                    // are not listed through public members.
                    foreach (RoutedEvent routedEvent in EventManager.GetRoutedEvents())
                    {
                        if (getHandlers.Invoke(store, new object[] { routedEvent }) is RoutedEventHandlerInfo[] handlers)
                        {
                            foreach (RoutedEventHandlerInfo handler in handlers)
                            {
                                element.RemoveHandler(routedEvent, handler.Handler);
                            }
                        }
                    }
                }
            }
            for (Type type = obj.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A delegate field counts only if an event of the same name is declared on
                    // that type, as with field-like events; other delegate fields stay.
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) && type.GetEvent(field.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null)
                    {
                        field.SetValue(obj, null);
                    }
                }
            }
        }
    }
}
