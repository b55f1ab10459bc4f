/*
 * Lets a pooled GameObject return itself to TrashMan by calling SelfTrash.
 */
using UnityEngine;

public class TrashSelf : MonoBehaviour
{
    public void SelfTrash()
    {
        TrashMan.despawn(gameObject);
    }
}
