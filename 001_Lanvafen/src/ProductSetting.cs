/*
 * ScriptableObject asset holding per-build product settings (key, channel, branding sprites, link,
 * language, feature flags), with CountryId defaulting to 1.
 */
using UnityEngine;

public class ProductSetting : ScriptableObject {
    public string Key;
    public string Channel;
    public bool X64;
    public Sprite LogoSprite;
    public Sprite TextSprite;
    public bool DisableLink;
    public string Link;
    public LauguageType Lauguage;
    public bool EnableFeaturePermission;
    public bool DeveloperTest;
    public int CountryId = 1;
}
