/*
 * Pulses the mesh material's alpha until a left click hits anything on layer
 * GlobalValue.layerTo2D, then sets it opaque and removes itself.
 */
using UnityEngine;
 
public class MeshFlash : MonoBehaviour
{
 
    Material mat;
    Color color;
    RaycastHit hit;
    void Start()
    {
        mat = GetComponent<MeshRenderer>().material;
        color = mat.color;
    }
    void Update()
    {
        // Time.time 1.3 gives alpha 0.7, as it falls back from 1.
        float emission = Mathf.PingPong(Time.time, 1.0f);
        mat.SetVector("_Color", new Vector4(color.r, color.g, color.b, emission));
        
        if (Input.GetMouseButtonDown(0))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),out hit, 1000))
            {
                if (hit.collider.gameObject.layer == GlobalValue.layerTo2D)
                {
                    mat.SetVector("_Color", new Vector4(color.r, color.g, color.b, 1));
                    // Only this component goes, so Update stops and alpha stays 1.
                    Destroy(this);
                }
            }
            
        }
    }
}
