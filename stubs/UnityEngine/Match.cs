// Stand-in for the Unity engine: making a component of a class that declares no parameterless constructor (as the engine does for AIGraph).
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class ComponentFactory
    {
        /// <summary>A new component of the type: by its parameterless constructor, or, when the class has none, with its engine base classes constructed.</summary>
        internal static Component Create(Type type)
        {
            if (type.GetConstructor(Type.EmptyTypes) != null)
            {
                return (Component)Activator.CreateInstance(type);
            }
            var component = (Component)RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type.BaseType; t != null; t = t.BaseType)
            {
                ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null)
                {
                    ctor.Invoke(component, null);
                    break;
                }
            }
            return component;
        }
    }
}
