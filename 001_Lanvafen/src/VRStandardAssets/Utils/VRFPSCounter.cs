using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    // This script is used to display frames per second on a Canvas Text.
    // It uses exponential smoothing to average the FPS over a second.
    public class VRFPSCounter : MonoBehaviour
    {
        private float m_DeltaTime;
        private Text m_Text; // This is what displays the FPS.


        private const float k_SmoothingCoef = 0.1f;

        private void Start()
        {
            // Cache the Text component before we need it.
            m_Text = GetComponent<Text>();
        }

        private void Update()
        {
            // Exponential smoothing: each frame moves the average 10% toward the new delta, so
            // about ten frames dominate.
            m_DeltaTime += (Time.deltaTime - m_DeltaTime)*k_SmoothingCoef;
            float fps = 1.0f/m_DeltaTime;
            m_Text.text = Mathf.FloorToInt (fps) + " fps";

            // F toggles only the text visibility; the counter keeps updating.
            if(Input.GetKeyDown (KeyCode.F))
            {
                m_Text.enabled = !m_Text.enabled;
            }

        }
    }
}
