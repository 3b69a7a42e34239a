using UnityEngine;

/// <summary>
/// The HUD. Its fire and missile buttons set these flags; Fire clears them.
/// </summary>
public class UIControl : MonoBehaviour
{
    public static bool Firing;
    public static bool FireMissile;
}
