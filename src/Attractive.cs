/*
 * Tests whether a character's attract flags overlap this object's mask.
 */
using UnityEngine;

public class Attractive : MonoBehaviour {

    [SerializeField]
    [EnumFlag]
    protected AttractType attractMask;

    public bool CanAttract(Character ch) => (attractMask & ch.AttractableType) != 0;

}
