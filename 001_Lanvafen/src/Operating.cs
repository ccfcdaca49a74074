/// <summary>
/// Kinds of light change sent with MyEventType.ModifyLighting (DataManager.TriggerLightEvent,
/// LightItem, LightingControl).
/// </summary>
public enum Operating
{
    None = 0,
    Delete = 2,
    Power = 3,
    Rename = 4,
    /// <summary>
    /// The light (or a group holding lights) was moved.
    /// </summary>
    Modify = 5,
    /// <summary>
    /// Lights were added (copied item, new light group).
    /// </summary>
    Add = 6,
}
