// Stand-in for the Unity engine (UnityEngine.RectOffset): left/right/top/bottom offsets (paddings of layout groups).
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }

        [JsonIgnore] public int horizontal => left + right;
        [JsonIgnore] public int vertical => top + bottom;

        public override string ToString() => "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")";
    }
}
