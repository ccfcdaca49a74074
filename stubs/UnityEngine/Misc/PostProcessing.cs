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

        public virtual bool IsEnabledAndSupported() => active;
    }

    [Serializable]
    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
        public float intensity;
        public float radius = 0.25f;
    }

    [Serializable]
    public sealed class ScreenSpaceReflections : PostProcessEffectSettings
    {
        public float maximumMarchDistance = 100f;
        public float distanceFade = 0.5f;
    }

    [Serializable]
    public sealed class Bloom : PostProcessEffectSettings
    {
        public float intensity;
        public float threshold = 1f;
        public float softKnee = 0.5f;
        public Color color = Color.white;
    }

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

        public PostProcessEffectSettings AddSettings(PostProcessEffectSettings effect)
        {
            if (HasSettings(effect.GetType()))
                throw new InvalidOperationException("Effect already exists in the stack");
            settings.Add(effect);
            return effect;
        }

        public void RemoveSettings<T>() where T : PostProcessEffectSettings
        {
            settings.RemoveAll(s => s is T);
        }

        public bool HasSettings<T>() where T : PostProcessEffectSettings => HasSettings(typeof(T));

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
        public PostProcessProfile sharedProfile;
        public bool isGlobal;
        public float blendDistance;
        public float weight = 1f;
        public float priority;

        private PostProcessProfile m_InternalProfile;

        /// <summary>This volume's own profile: a copy of sharedProfile's settings made when first asked (an empty one when there is none).</summary>
        public PostProcessProfile profile
        {
            get
            {
                if (m_InternalProfile == null)
                {
                    m_InternalProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
                    if (sharedProfile != null)
                        foreach (var s in sharedProfile.settings)
                            if (s != null) m_InternalProfile.settings.Add(Instantiate(s));
                }
                return m_InternalProfile;
            }
            set { m_InternalProfile = value; }
        }

        public bool HasInstantiatedProfile() => m_InternalProfile != null;
    }
}
