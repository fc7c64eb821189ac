namespace FenneTec.Runtime.ConfigurationSettings
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Holds one instance per type. A lookup falls back to the parent settings, while what is
    /// created is kept here, so it stays in this scope.
    /// </summary>
    public class Settings : ISettings
    {
        readonly Dictionary<Type, object> values = new Dictionary<Type, object>();
        readonly ISettings parent;

        public Settings(ISettings parent = null) => this.parent = parent;

        public T GetOrCreate<T>() where T : class, new()
        {
            var value = Find<T>();
            if (value == null)
            {
                value = new T();
                values[typeof(T)] = value;
            }

            return value;
        }

        T Find<T>() where T : class =>
            values.TryGetValue(typeof(T), out var value) ? (T)value : (parent as Settings)?.Find<T>();
    }
}
