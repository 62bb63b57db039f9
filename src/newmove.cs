using UnityEngine;
// Ship movement. enable names the type; nothing calls a member of it.
public class newmove : MonoBehaviour
{
}
