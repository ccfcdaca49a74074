// Stand-in for the RockVR video-capture plug-in's FPS counter (RockVR.Common.FPSDisplay): counts
// frames per second of unscaled time while enabled; nothing is drawn.
using UnityEngine;

namespace RockVR.Common
{
    public class FPSDisplay : MonoBehaviour
    {
        public float fps;
        private float elapsed;
        private int frames;

        private void Update()
        {
            elapsed += Time.unscaledDeltaTime;
            frames++;
            if (elapsed >= 0.5f)
            {
                fps = frames / elapsed;
                elapsed = 0f;
                frames = 0;
            }
        }
    }
}
