/*
 * Loads a Lighting model into the light panel. PassValue takes the model from the fifth argument
 * and copies its power, name, type, intensity, range, angle and color into the view's controls; a
 * shorter argument array leaves the view unchanged.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class LightingControl : UIController
{
    /// <summary>
    /// Registers the controller for LightingControlView on the Back layer at Middle depth.
    /// </summary>
    public LightingControl() : base(UIType.LightingControlView, UILayer.Back, UIDepth.Middle)
    {
    }

    public override void PassValue(object[] args)
    {
        // Only args[4] is read, so four or fewer entries do nothing. The view's WhenStart calls
        // this with a default white Lighting when it has no model yet.
        if (args.Length > 4)
        {
            (view as LightingControlView).lighting = (Lanvafen.MelvoVio.Models.Lighting) args[4];
            (view as LightingControlView).powerSwitch.isOn = (view as LightingControlView).lighting.Power;
            // The power label follows the model's Power flag, using the same two texts that the
            // view's own switch listener sets.
            if ((view as LightingControlView).lighting.Power)
            {
                (view as LightingControlView).powerSwitch.GetComponentInChildren<Text>().text = "开灯";
            }
            else
            {
                (view as LightingControlView).powerSwitch.GetComponentInChildren<Text>().text = "关灯";
            }

            (view as LightingControlView).nameField.onEndEdit.AddListener((string value) =>
            {
                (view as LightingControlView).lighting.Name = value;
                // Finishing a name edit writes the name to the model and raises ModifyLighting
                // with the light's id and 4.
                EventDispatcher.TriggerEvent(MyEventType.ModifyLighting, (view as LightingControlView).lighting.Id, 4);
            });

            // Type 0 is shown as a point light, with the angle group dimmed to 0.3 and not
            // interactable; any other type is shown as a spot light with the angle group enabled.
            if ((view as LightingControlView).lighting.Type == 0)
            {
                (view as LightingControlView).pointToggle.isOn = true;
                (view as LightingControlView).spotToggle.isOn = false;
                (view as LightingControlView).angleGroup.alpha = 0.3f;
                (view as LightingControlView).angleGroup.interactable = false;
            }
            else
            {
                (view as LightingControlView).pointToggle.isOn = false;
                (view as LightingControlView).spotToggle.isOn = true;
                (view as LightingControlView).angleGroup.alpha = 1f;
                (view as LightingControlView).angleGroup.interactable = true;
            }

            (view as LightingControlView).nameField.text = (view as LightingControlView).lighting.Name;
            (view as LightingControlView).intensitySlider.value = (view as LightingControlView).lighting.Intensity;
            (view as LightingControlView).rangeSlider.value = (view as LightingControlView).lighting.Range;
            (view as LightingControlView).angleSlider.value = (view as LightingControlView).lighting.Angle;
            (view as LightingControlView).intensityValue.text = (view as LightingControlView).intensitySlider.value
                .ToString("0.0");
            (view as LightingControlView).rangeValue.text = (view as LightingControlView).rangeSlider.value
                .ToString("0.0");
            (view as LightingControlView).angleValue.text = (view as LightingControlView).angleSlider.value
                .ToString("0");
            (view as LightingControlView).palette.color =
                (HSBColor) (Color) (view as LightingControlView).lighting.Color;
        }
    }
}
