/*
 * Serializable data record for a light's settings, exposing plain get/set properties over private
 * fields. A copy can be made with Clone, or one can be built from a Unity Light through an
 * implicit conversion that carries over only the intensity.
 */
namespace Lanvafen.MelvoVio.Models
{
    using System;
    using UnityEngine;


    [Serializable]
    public class Lighting
    {
        private string id;
        private string name;
        private int type;
        private float angle;
        private float range;
        private IColor color;
        private float intensity;
        private int shadow;
        private string node;
        private string cookie;
        private bool power;
        private bool primary;
        /// <summary>
        /// MemberwiseClone is shallow: value and string fields are copied, while a reference-typed
        /// colour would be shared with the original.
        /// </summary>
        public Lighting Clone()
        {
            return (Lighting)this.MemberwiseClone();
        }
        /// <summary>
        /// Only intensity comes from the Light; every other field keeps its default of null, zero
        /// or false.
        /// </summary>
        public static implicit operator Lighting(Light light)
        {
            return new Lighting()
            {
                intensity = (float)light.intensity
            };
        }
        public string Id { get { return this.id; } set { this.id = value; } }
        public string Name { get { return this.name; } set { this.name = value; } }
        public int Type { get { return this.type; } set { this.type = value; } }
        public float Angle { get { return this.angle; } set { this.angle = value; } }
        public float Range { get { return this.range; } set { this.range = value; } }
        public IColor Color { get { return this.color; } set { this.color = value; } }
        public float Intensity { get { return this.intensity; } set { this.intensity = value; } }
        public int Shadow { get { return this.shadow; } set { this.shadow = value; } }
        public string Node { get { return this.node; } set { this.node = value; } }
        public string Cookie { get { return this.cookie; } set { this.cookie = value; } }
        public bool Power { get { return this.power; } set { this.power = value; } }
        public bool Primary { get { return this.primary; } set { this.primary = value; } }
    }
}
