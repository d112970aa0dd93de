/*
 * Keeps one process-wide table of named values; each name must be added once before it can be read
 * or replaced.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    public static class GlobalVariablePool
    {
        static Dictionary<string, object> globalVarPool = new Dictionary<string,object>();

        public static void Add<T>(string name, object value)
        {
            // The cast to T throws if the value is not a T, and Dictionary.Add throws on a name
            // that is already present.
            globalVarPool.Add(name, (T)value);
        }

        public static object GetValue(string name)
        {
            return globalVarPool[name];
        }

        public static void SetValue(string name, object value)
        {
            if (globalVarPool.ContainsKey(name))
            {
                globalVarPool[name] = value;
            }
            else
            {
                // Setting an unknown name always throws, so SetValue never creates entries.
                throw new ArgumentNullException("name", "Value should be added to the global variable pool before using it");
            }
        }

        public static bool KeyExists(string key)
        {
            return globalVarPool.ContainsKey(key);
        }
    }
}
