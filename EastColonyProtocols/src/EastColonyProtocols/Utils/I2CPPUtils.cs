/*
 * Converts between System lists and Il2Cpp lists by copying each element in order, and compares an
 * Il2Cpp object's runtime type with T. The conversions build new lists and leave the source list
 * unchanged.
 */
using System;
using System.Collections.Generic;
using UnhollowerRuntimeLib;
using GameData;
namespace EastColonyProtocols.Utils
{
    public static class I2CPPUtils
    {
        /// <summary>
        /// Extension method on System lists. The reverse conversion below is a plain static call.
        /// </summary>
        public static Il2CppSystem.Collections.Generic.List<T> ToCppList<T>(this System.Collections.Generic.List<T> list)
        {
            var l = new Il2CppSystem.Collections.Generic.List<T>();
            foreach (var item in list)
            {
                l.Add(item);
            }
            return l;
        }

        public static System.Collections.Generic.List<T> ToSystemList<T>(Il2CppSystem.Collections.Generic.List<T> list)
        {
            var l = new System.Collections.Generic.List<T>();
            // Iterates with an explicit enumerator and MoveNext, adding each Current item in
            // order.
            var it = list.GetEnumerator();
            while (it.MoveNext())
            {
                var item = it.Current;
                l.Add(item);
            }

            return l;
        }

        /// <summary>
        /// Matches only the object's exact Il2Cpp type, so an instance of a subclass of T returns
        /// false.
        /// </summary>
        public static bool IsEquals<T>(this Il2CppSystem.Object obj) =>
            obj.GetIl2CppType().Equals(Il2CppType.Of<T>());
    }
}
