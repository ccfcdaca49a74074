/*
 * Room entry in the light list: when its toggle turns on, it passes its room and that room's
 * lights to the Action callback, and turning it off does nothing. Awake must run before FillItem
 * or FillAllItem, because both write to the label Awake finds.
 */
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LightRoomItem : MonoBehaviour
{
    public Toggle toggle;

    private Text label;

    private Lanvafen.MelvoVio.Models.Room room;

    private List<Lighting> lightList;

    public Action<Lanvafen.MelvoVio.Models.Room, List<Lighting>> Action;

    private void Awake()
    {
        this.toggle = base.transform.GetComponent<Toggle>();
        this.label = base.transform.GetComponentInChildren<Text>();
        this.toggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.ToggleSelectChanged));
    }

    private void ToggleSelectChanged(bool isTrue)
    {
        if (isTrue)
        {
            this.Action(this.room, this.lightList);
        }
    }

    public void FillItem(Lanvafen.MelvoVio.Models.Room room, Action<Lanvafen.MelvoVio.Models.Room, List<Lighting>> Action)
    {
        this.room = room;
        this.Action = Action;
        this.label.text = room.Name;
        this.lightList = HousePlanHelper.GetLightings(room.Id);
    }

    /// <summary>
    /// Unlike FillItem, which fetches the lights by room.Id, this takes the light list from the
    /// caller.
    /// </summary>
    public void FillAllItem(Lanvafen.MelvoVio.Models.Room room, List<Lighting> lightList, Action<Lanvafen.MelvoVio.Models.Room, List<Lighting>> Action)
    {
        this.room = room;
        this.Action = Action;
        this.label.text = room.Name;
        this.lightList = lightList;
    }
}
