using System;
using System.Reflection;

namespace EVRALIX.Utility
{
    /// <summary>
    /// Lookups that carry null through a chain instead of throwing.
    /// </summary>
    public static class NullSafeExtensions
    {
        public static T GetFirst<T>(this T[] items) where T : class => items != null && items.Length > 0 ? items[0] : null;

        public static A Attribute<A>(this MemberInfo member) where A : System.Attribute =>
            member == null ? null : (A)System.Attribute.GetCustomAttribute(member, typeof(A), false);

        public static R Return<T, R>(this T value, Func<T, R> select, R fallback) where T : class =>
            value == null ? fallback : select(value);
    }
}
