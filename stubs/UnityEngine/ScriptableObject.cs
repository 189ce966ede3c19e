// Stand-in for UnityEngine.ScriptableObject (Unity engine): the base class of data assets.
using System;

namespace UnityEngine
{
    /// <summary>A data asset. The host creates instances with CreateInstance; they get Awake and OnEnable as in the engine.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Send(asset, Message.Awake);
            Engine.Send(asset, Message.OnEnable);
            return asset;
        }

        internal ScriptableObject ShallowCopy()
        {
            ScriptableObject copy = (ScriptableObject)MemberwiseClone();
            copy.m_instanceId = NextId();
            return copy;
        }
    }
}
