/*
 * Armor whose empty Start and Update override the base ones, so neither base version runs.
 */
using UnityEngine;

public class Shield : Armor
{
    protected override void Start()
    {
        
    }

    protected override void Update()
    {
        
    }
}
