// Stand-in for the Unity engine (UnityEngine.Rendering.PostProcessing, from Unity's Post Processing package): a volume with its profile and the effect
// settings the code switches on and off; no image effect is applied.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public class PostProcessEffectSettings : ScriptableObject
    {
        /// <summary>Whether the effect is in use.</summary>
        public bool active = true;
    }

    [Serializable]
    public sealed class AmbientOcclusion : PostProcessEffectSettings { }

    [Serializable]
    public sealed class ScreenSpaceReflections : PostProcessEffectSettings { }

    [Serializable]
    public sealed class Bloom : PostProcessEffectSettings { }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            return (T)AddSettings(typeof(T));
        }

        public PostProcessEffectSettings AddSettings(Type type)
        {
            if (HasSettings(type))
                throw new InvalidOperationException("Effect already exists in the stack");
            var effect = (PostProcessEffectSettings)ScriptableObject.CreateInstance(type);
            effect.name = type.Name;
            settings.Add(effect);
            return effect;
        }

        public bool HasSettings(Type type)
        {
            foreach (var s in settings)
                if (s != null && s.GetType() == type) return true;
            return false;
        }

        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            foreach (var s in settings)
                if (s is T t) return t;
            return null;
        }

        /// <summary>The profile's settings of that effect; false (and null) when the profile does not hold it.</summary>
        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = GetSetting<T>();
            return outSetting != null;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        private PostProcessProfile m_InternalProfile;

        /// <summary>The profile the host set (an empty one when there is none).</summary>
        public PostProcessProfile profile
        {
            get
            {
                if (m_InternalProfile == null) m_InternalProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
                return m_InternalProfile;
            }
            set { m_InternalProfile = value; }
        }
    }
}
