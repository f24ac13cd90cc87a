// Stand-in for the Il2Cpp interop libraries (Il2CppSystem, UnhollowerBaseLib, UnhollowerRuntimeLib):
// plain managed types with the members the plug-ins call.
using System;
using System.Collections.Generic;

namespace Il2CppSystem
{
    public class Object
    {
        public System.Type GetIl2CppType() => GetType();

        public T TryCast<T>() where T : Object => this as T;
    }

    public class Action : Object
    {
        internal System.Action m_delegate;

        public static implicit operator Action(System.Action d) => d == null ? null : new Action { m_delegate = d };

        public static Action operator +(Action a, Action b) => (System.Action)Delegate.Combine(a?.m_delegate, b?.m_delegate);

        public static Action operator -(Action a, Action b) => (System.Action)Delegate.Remove(a?.m_delegate, b?.m_delegate);

        public void Invoke() => m_delegate?.Invoke();
    }

    public class Action<T> : Object
    {
        internal System.Action<T> m_delegate;

        public static implicit operator Action<T>(System.Action<T> d) => d == null ? null : new Action<T> { m_delegate = d };

        public static Action<T> operator +(Action<T> a, Action<T> b) => (System.Action<T>)Delegate.Combine(a?.m_delegate, b?.m_delegate);

        public static Action<T> operator -(Action<T> a, Action<T> b) => (System.Action<T>)Delegate.Remove(a?.m_delegate, b?.m_delegate);

        public void Invoke(T arg) => m_delegate?.Invoke(arg);
    }
}

namespace Il2CppSystem.Collections.Generic
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}

namespace UnhollowerBaseLib
{
    public class Il2CppStructArray<T> where T : unmanaged
    {
    }
}

namespace UnhollowerRuntimeLib
{
    public static class ClassInjector
    {
        internal static readonly HashSet<System.Type> s_registered = new HashSet<System.Type>();

        /// <summary>
        /// Only records the type for AddComponent's check; the real method injects the class into
        /// Il2Cpp.
        /// </summary>
        public static void RegisterTypeInIl2Cpp<T>() => s_registered.Add(typeof(T));
    }

    public static class Il2CppType
    {
        /// <summary>
        /// Returns a managed System.Type; the real one returns an Il2CppSystem.Type.
        /// </summary>
        public static System.Type Of<T>() => typeof(T);
    }
}
