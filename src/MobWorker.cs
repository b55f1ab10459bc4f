/*
 * A basic mob that is given a fixed dialogue when it starts.
 */
using UnityEngine;

public class MobWorker : Mob
{
    public MobWorker() : base() { }

    protected override void Start()
    {
        base.Start();
        assignDialogue(1008);
    }
}
