using UnityEngine;
public class restart : MonoBehaviour
{
    // True while the game runs: enemies move and the ship can be hit.
    public static bool pausego = true;
}
