using UnityEngine;
public class destroywarning : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }


    void Update()
    {
        // Runs every frame. The object is removed 3.5 seconds after its first frame.
        Destroy(this.gameObject, 3.5f);
    }
}
