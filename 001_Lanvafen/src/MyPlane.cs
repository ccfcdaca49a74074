/*
 * Holds a plane as a unit normal and a distance, so points p on it satisfy Dot(normal, p) +
 * distance = 0.
 */
using System;
using UnityEngine;

public class MyPlane : MonoBehaviour
{
    private Vector3 m_Normal;

    private float m_Distance;

    public Vector3 normal
    {
        get
        {
            return m_Normal;
        }
        set
        {
            m_Normal = value;
        }
    }

    public float distance
    {
        get
        {
            return m_Distance;
        }
        set
        {
            m_Distance = value;
        }
    }

    public void SetPlane(Vector3 a, Vector3 b, Vector3 c)
    {
        // The normal's direction follows the order a, b, c; swapping b and c flips it.
        m_Normal = Vector3.Normalize(Vector3.Cross(b - a, c - a));
        m_Distance = -Vector3.Dot(m_Normal, a);
    }
}
