using System;
using System.Collections.Generic;
using System.Windows;

namespace Zaldato.Message.Manager
{
    /// <summary>
    /// The content views that exist once at a time (blocked contacts, create group, profile, feedback), kept by their
    /// type's name until the plug switches away from them.
    /// </summary>
    public class ViewsFactory
    {
        private readonly Dictionary<string, FrameworkElement> views = new Dictionary<string, FrameworkElement>();

        public static ViewsFactory Instance { get; } = new ViewsFactory();

        private ViewsFactory()
        {
        }

        /// <summary>
        /// The kept view of the type, or a new one made by create.
        /// </summary>
        public T GetView<T>(Func<T> create) where T : FrameworkElement
        {
            string name = typeof(T).Name;
            if (!views.TryGetValue(name, out FrameworkElement view))
            {
                view = create();
                views[name] = view;
            }
            return (T)view;
        }

        public bool Remove(string viewType, out FrameworkElement view)
        {
            if (views.TryGetValue(viewType, out view))
            {
                views.Remove(viewType);
                return true;
            }
            return false;
        }
    }
}
