/*
 * Action data stored as ScriptableObject assets; HeroAction adds nothing to CharAction.
 */
using UnityEngine;

public class HeroAction : CharAction
{

}
public class CharAction : ScriptableObject
{
    public int dst;
    public MonoBehaviour target;

    public ActionType type;
}
