using UnityEngine;

public class MobMerchant : Mob {  
	// Use this for initialization
	protected override void Start () {
        base.Start();
	}

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }
    // Overrided
    protected override void dropItems(bool hasFlesh) {
        // nothing
    }
}
