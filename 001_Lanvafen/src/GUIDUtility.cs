using System;

/// <summary>
/// Fresh identifiers for plan elements and generated objects.
/// </summary>
public static class GUIDUtility
{
    /// <summary>
    /// A new GUID on every read, in the usual 8-4-4-4-12 form.
    /// </summary>
    public static string GUID
    {
        get { return Guid.NewGuid().ToString(); }
    }
}
