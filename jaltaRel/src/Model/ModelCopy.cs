using System;
using System.Reflection;
namespace jaltaRel.Model
{
    /// <summary>
    /// Copies a model's public properties, for the BLL's Copy and CopyTo.
    /// </summary>
    public static class ModelCopy
    {
        /// <summary>
        /// Copies every public property of source into target and returns target; with a null target,
        /// into a new T.
        /// </summary>
        public static T CopyTo<T>(this T source, T target) where T : class, new()
        {
            if (target == null)
                target = new T();
            foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                    p.SetValue(target, p.GetValue(source, null), null);
            }
            return target;
        }
    }
}
