using UnityEngine;

/// <summary>
/// A rectangular (area) light of a model, e.g. a light strip of a lofted ceiling: its colour,
/// intensity, spread angle and the size of the emitting rectangle. The values are what plans
/// and model configs store; a Light on the same object (the light that stands in for the area
/// while rendering) is kept in step with them.
/// </summary>
public class AreaLight : MonoBehaviour
{
    public Color m_Color = Color.white;
    public float m_Intensity = 1f;
    /// <summary>
    /// Spread of the emitted light in degrees.
    /// </summary>
    public float m_Angle = 90f;
    /// <summary>
    /// Size of the emitting rectangle (x by y; z is its depth).
    /// </summary>
    public Vector3 m_Size = Vector3.one;

    private Light m_Light;

    private void OnEnable()
    {
        m_Light = GetComponent<Light>();
        Apply();
    }

    private void Update()
    {
        Apply();
    }

    private void OnDisable()
    {
        if (m_Light)
        {
            m_Light.enabled = false;
        }
    }

    /// <summary>
    /// Copies the area's values to its Light.
    /// </summary>
    private void Apply()
    {
        if (!m_Light)
        {
            return;
        }
        m_Light.enabled = true;
        m_Light.color = m_Color;
        m_Light.intensity = m_Intensity;
        m_Light.spotAngle = m_Angle;
        m_Light.areaSize = new Vector2(m_Size.x, m_Size.y);
    }
}
