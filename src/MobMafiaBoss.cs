/*
 * Mob carrying ten times its normal gold drop, which it sheds bit by bit. Each damage call drops 5
 * to 20% of that total around its cell until the pool is empty.
 */
using UnityEngine;

public class MobMafiaBoss : Mob {
    int goldToDrop;
	public MobMafiaBoss() {

    }
    public override bool initDesign(ActorDesign design) {
        if (!base.initDesign(design))
            return false;
        // Filled from the design here; load overwrites it.
        goldToDrop = getTotalGoldToDrop();
        return true;
    }

    int getTotalGoldToDrop() {
        return getGoldToDrop() * 10;
    }

    public override bool damage(Damage dmg, BaseObject src) {
        bool killed = base.damage(dmg, src);
        // Example: a total of 200 gives 10 to 40 per hit, capped at what remains in the pool.
        int amount = Mathf.RoundToInt(getTotalGoldToDrop() * RandomExt.Float(0.05f, 0.2f));
        // base.damage has already run, so gold still drops on the killing hit.
        if (goldToDrop > 0 && amount > 0) {  
            if (amount > goldToDrop)
                amount = goldToDrop;
            goldToDrop -= amount;            
            Gold gold = world.createItemInCell(Design.GoldName, pos) as Gold;
            gold.goldAmount = amount;
            gold.dropAround(pos);
        }
        return killed;
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(goldToDrop);
    }
    public override void load(ES2Reader reader) {
        base.load(reader);
        goldToDrop = reader.Read<int>();
    }

}
