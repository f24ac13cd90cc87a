// Stand-in for the Unity engine (UnityEngine): objects with instance ids, game objects holding live
// components, and one frame that runs every live component's Update.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public class Object : Il2CppSystem.Object
    {
        private static int s_nextID;
        internal static readonly List<MonoBehaviour> s_live = new List<MonoBehaviour>();
        private static readonly HashSet<Object> s_kept = new HashSet<Object>();
        private readonly int m_instanceID = ++s_nextID;

        public int GetInstanceID() => m_instanceID;

        /// <summary>
        /// Only tests for a null reference; Unity also gives false for an object that has been
        /// destroyed.
        /// </summary>
        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null);

        public static void DontDestroyOnLoad(Object target) => s_kept.Add(target);

        /// <summary>Stand-in: a scene load drops every live component not kept by DontDestroyOnLoad.</summary>
        public static void UnloadScene() => s_live.RemoveAll(c => !s_kept.Contains(c));

        internal static void UpdateLive()
        {
            // Unity calls Update only on enabled behaviours; here every live component gets it by
            // reflection.
            foreach (MonoBehaviour component in s_live.ToArray())
                component.GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(component, null);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<MonoBehaviour> m_components = new List<MonoBehaviour>();

        public T AddComponent<T>() where T : MonoBehaviour => (T)AddComponent(typeof(T));

        internal MonoBehaviour AddComponent(Type type)
        {
            ConstructorInfo injected = type.GetConstructor(new[] { typeof(IntPtr) });
            if (injected != null && !UnhollowerRuntimeLib.ClassInjector.s_registered.Contains(type))
                throw new InvalidOperationException(type + " is not registered in Il2Cpp");
            MonoBehaviour component = (MonoBehaviour)(injected != null ? injected.Invoke(new object[] { IntPtr.Zero }) : Activator.CreateInstance(type));
            m_components.Add(component);
            s_live.Add(component);
            return component;
        }
    }

    public class MonoBehaviour : Object
    {
        public MonoBehaviour()
        {
        }

        public MonoBehaviour(IntPtr ptr)
        {
        }

        public Transform transform { get; } = new Transform();
    }

    public class Transform
    {
        public Vector3 position;
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Gives the default struct; Unity's identity is (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;

        public Color(string hex)
        {
            int rgb = int.Parse(hex, NumberStyles.HexNumber);
            r = (rgb >> 16 & 255) / 255f;
            g = (rgb >> 8 & 255) / 255f;
            b = (rgb & 255) / 255f;
        }
    }
}
