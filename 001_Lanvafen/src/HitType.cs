/// <summary>
/// What a VR controller did, as InputManager.VRHitPicked takes it: 1 press, 2 release (pick),
/// 3 hold and move.
/// </summary>
public static class HitType
{
    public const int Down = 1;
    public const int Up = 2;
    public const int Move = 3;
}
