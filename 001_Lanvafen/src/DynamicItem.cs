/*
 * One icon entry in a list of interactive elements. FillItem binds an element and its light
 * object, looks up the matching Lighting by node and light name, loads an icon sprite and records
 * the item's position. A click reports the item, the light object and that position to the
 * supplied callback.
 */
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DynamicItem : MonoBehaviour
{
    public InteractionElement element;
    public Action<DynamicItem, GameObject, int> ClickAction;
    public Image image;
    public Transform seleceImage;
    public GameObject lightObj;
    private int index;
    public Lighting lighting;
    private void Awake()
    {
        image = transform.GetComponent<Image>();
        seleceImage = transform.Find("seleceImage");
        UIClickListener.Get(transform.gameObject).ClickHandler = ItemClick;
    }

    void ItemClick(GameObject obj)
    {
        ClickAction(this, lightObj, index);
    }

    public void FillItem(InteractionElement element, GameObject lightObj, Action<DynamicItem, GameObject, int> ClickAction)
    {
        this.lightObj = lightObj;
        lighting = Singleton<DynamicShowModel>.Instance.lightList.Find(x =>
        {
            return x.Node == element.Node && x.Id == lightObj.name;
        });
        this.element = element;
        this.ClickAction = ClickAction;
        // The position is taken as the last child, so FillItem must run right after the item is
        // added to its parent.
        index = transform.parent.childCount - 1;
        CreateIcon(element.Name);
    }

    public void CloseSelect()
    {
        seleceImage.gameObject.SetActive(false);
    }

    public void SelectItem()
    {
        seleceImage.gameObject.SetActive(true);
    }

    private void CreateIcon(string name)
    {
        // Example: "lightLamp" loads EditModel/element/Lamp; if no sprite is found there, Tv1 is
        // used instead.
        name = name.Replace("light",string.Empty);
        Sprite sprite = Resources.Load<Sprite>("EditModel/element/" + name);
        if (sprite == null)
        {
            sprite = Resources.Load<Sprite>("EditModel/element/Tv1");
        }
        image.sprite = sprite;
    }

    public string GetElementType
    {
        get
        {
           return element.Type;
        }
    }

    public int GetLightType
    {
        get
        {
            // Returns -1 when FillItem found no Lighting with the same node and light name.
            if(lighting==null)
            {
                return -1;
            }
            return lighting.Type;
        }
    }
}
