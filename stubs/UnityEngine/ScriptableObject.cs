// Stand-in for UnityEngine.ScriptableObject: data objects made by CreateInstance (which calls their Awake) or by Resources.Load.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Makes instances by reflection and runs their Awake, then OnEnable; for each message it walks
    /// up from the runtime type and invokes only the first parameterless declaration found.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = "";
            instance.CallMessage("Awake");
            instance.CallMessage("OnEnable");
            return instance;
        }

        internal void CallMessage(string message)
        {
            for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                System.Reflection.MethodInfo m = t.GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try
                {
                    m.Invoke(this, null);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    EngineLoop.ReportException(e.InnerException ?? e);
                }
                return;
            }
        }
    }
}
