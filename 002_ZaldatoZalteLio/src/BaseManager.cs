using System;

namespace Zaldato.ZalteLio
{
    /// <summary>
    /// One shared instance per manager type, created on first use.
    /// </summary>
    public abstract class BaseManager<T> where T : BaseManager<T>
    {
        private static readonly Lazy<T> lazy = new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true));

        public static T Instance => lazy.Value;
    }
}
