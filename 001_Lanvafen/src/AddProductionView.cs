/*
 * Scene references for the add-production screen, filled in through the Unity inspector.
 */
using UnityEngine;

public class AddProductionView : PersonalNextView {
    public GameObject addRecommendWorkBtn;

    public GameObject recommendWorkTemplate;

    public Transform recommendWorksGrid;

    public Transform workSelectGrid;

    public GameObject workSelectViewContent;
}
