/*
 * A plain RGB colour model without alpha that converts implicitly to and from Unity Color.
 * Converting from Color drops the alpha, and converting back uses the three-argument Color
 * constructor, which sets alpha to 1.
 */
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    public class IColor
    {
        float r;

        float g;

        float b;

        /// <summary>
        /// The parameterless constructor leaves all three channels at 0, which is black.
        /// </summary>
        public IColor()
        {
        }

        public IColor(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public IColor(Color color)
        {
            r = color.r;
            g = color.g;
            b = color.b;
        }

        public static implicit operator IColor(Color color)
        {
            return new IColor(color);
        }

        public static implicit operator Color(IColor icolor)
        {
            return new Color(icolor.r, icolor.g, icolor.b);
        }

        public float R
        {
            get
            {
                return r;
            }

            set
            {
                r = value;
            }
        }

        public float G
        {
            get
            {
                return g;
            }

            set
            {
                g = value;
            }
        }

        public float B
        {
            get
            {
                return b;
            }

            set
            {
                b = value;
            }
        }
    }
}
