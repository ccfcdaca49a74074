/// <summary>
/// Names the callers use for the sign-in level of UserHelper.AuthLevel: a guest (visitor) is a
/// user who has not signed in, i.e. AccessLevel.None.
/// </summary>
public static class AuthLevel
{
    public const AccessLevel Guest = AccessLevel.None;
    public const AccessLevel Visitor = AccessLevel.None;
}

/// <summary>
/// Same as AuthLevel, under the name MyInfoController uses.
/// </summary>
public static class UserAuthLevel
{
    public const AccessLevel Guest = AccessLevel.None;
}
