using System;
using System.Reflection;
using System.Windows;

namespace LocalTool.Tools
{
    public static class EventTool
    {
        /// <summary>
        /// Detaches every handler from the object, so that nothing it raises keeps its
        /// subscribers alive: the routed-event handlers of a UIElement and the delegates behind
        /// its plain events.
        /// </summary>
        public static void RemoveAllEvent(object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is UIElement element)
            {
                object store = typeof(UIElement).GetProperty("EventHandlersStore", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(element);
                if (store != null)
                {
                    MethodInfo getHandlers = store.GetType().GetMethod("GetRoutedEventHandlers", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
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
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) && type.GetEvent(field.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null)
                    {
                        field.SetValue(obj, null);
                    }
                }
            }
        }
    }
}
