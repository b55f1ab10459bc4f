/*
 * A shared instance that lives on across scene loads. A copy that wakes while the instance is
 * alive (a scene that holds one is loaded again) destroys itself.
 */
using UnityEngine;

public class SingletonPersistMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
}
