using UnityEngine;

/// <summary>
/// The player car. Its gun hands it the explosion effect; missile hits change its health and the
/// robber counts.
/// </summary>
public class playerCarControl : MonoBehaviour
{
    public GameObject blastEff;
    public static int playerHealth;
    public static int numberOfRobbers;
    public static int robbersEliminated;
}
