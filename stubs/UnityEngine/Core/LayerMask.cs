// Stand-in for the Unity engine (UnityEngine.LayerMask): layer names (Unity's built-in ones plus a table the host sets) and masks.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] s_names = new string[32];

        static LayerMask()
        {
            s_names[0] = "Default";
            s_names[1] = "TransparentFX";
            s_names[2] = "Ignore Raycast";
            s_names[4] = "Water";
            s_names[5] = "UI";
        }

        private int m_Mask;

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_names[layer] ?? string.Empty : string.Empty;

        public static int NameToLayer(string layerName)
        {
            if (layerName == null) return -1;
            for (int i = 0; i < 32; i++)
                if (s_names[i] == layerName) return i;
            return -1;
        }

        /// <summary>Stand-in only: names a user layer (8..31, or any free slot) as the project's tag manager would.</summary>
        public static void SetLayerName(int layer, string layerName)
        {
            if (layer < 0 || layer > 31) throw new ArgumentOutOfRangeException(nameof(layer));
            s_names[layer] = layerName;
        }
    }
}
