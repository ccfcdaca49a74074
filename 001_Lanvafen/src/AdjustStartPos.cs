/*
 * Moves the search box so it starts at the city button's right edge (city x plus city width)
 * whenever that button's selection action fires, keeping the search box's own y.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdjustStartPos : MonoBehaviour
{
    public RectTransform city;
    public RectTransform search;
    public SelectAreaBtn btn;
        
    private void Start() 
    {
        btn = city.GetComponent<SelectAreaBtn>();
        btn.SelectAction += AdjustPos;    
    }

    private void Destroy()
    {
        btn.SelectAction -= AdjustPos;
    }

    private void AdjustPos(string s)
    {
        search.anchoredPosition = new Vector2(city.anchoredPosition.x + city.sizeDelta.x, search.anchoredPosition.y);
    }
}
