/*
 * Static registry of the game's services, one object per type: components register themselves in
 * Awake with Set and others look them up with Get.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Dependencies
{
    static Dictionary<Type, object> registry = new Dictionary<Type, object>();

    /// <summary>
    /// Stores the object under typeof(T), replacing the one registered before.
    /// </summary>
    public static void Set<T>(T obj)
    {
        registry[typeof(T)] = obj;
    }

    /// <summary>
    /// The object registered under typeof(T), or default when none is; logs a warning then if
    /// warnIfMissing is set.
    /// </summary>
    public static T Get<T>(bool warnIfMissing = true)
    {
        object obj;
        if (registry.TryGetValue(typeof(T), out obj))
        {
            return (T)obj;
        }

        if (warnIfMissing)
        {
            Debug.LogWarning("Dependencies: nothing registered for " + typeof(T).Name);
        }
        return default(T);
    }
}
