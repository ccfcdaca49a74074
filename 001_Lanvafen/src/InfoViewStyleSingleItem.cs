/*
 * Holds a style ID and a tone ID for one item, both starting at -1.
 */
using UnityEngine;

public class InfoViewStyleSingleItem : MonoBehaviour
{
    [HideInInspector]
    public int styleID = -1;

    [HideInInspector]
    public int toneID = -1;

}
