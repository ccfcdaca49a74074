using System;

/// <summary>
/// Fresh identifiers for plan elements and generated objects.
/// </summary>
public static class GUIDUtility
{
    /// <summary>
    /// A new GUID on every read, as 32 hex digits without dashes: link keys such as LampConnection's
    /// "<lamp id>-<index>" split on '-'.
    /// </summary>
    public static string GUID
    {
        get { return Guid.NewGuid().ToString("N"); }
    }
}
