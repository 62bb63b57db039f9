using UnityEngine;
public class playerenter : MonoBehaviour
{
    // Enemies killed and the score, shared by the whole level.
    public static float enemy;
    public static int score;
}
