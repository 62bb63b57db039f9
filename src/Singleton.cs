using UnityEngine;
/// <summary>
/// Keeps the one T in the scene in instance, set when it wakes.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T instance;
    protected void Awake()
    {
        instance = this as T;
    }
}
