/*
 * Mob that heals the hero on up to three of its turns. A turn heals only when the hero stands
 * within two cells and shares its camp. Each heal is an HP buff worth 5% of the hero's max HP. The
 * remaining count is saved.
 */
using UnityEngine;

public class MobDoctor : Mob {
    int hpBuffCount = 3;
    public override bool doTurn() {
        Hero hero = World.instance.getHero();
        if (world.getLevel().distance(pos, hero.getPos()) <= 2 && hero.Camp == Camp) {
            // Post-decrement: values 3, 2 and 1 heal, after which the count keeps falling below
            // zero without healing.
            if (hpBuffCount-- > 0) {
                BuffHP buffItem = hero.addBuff(Buff.BuffType.HP) as BuffHP;
                buffItem.deltaHP = 0.05f * hero.MaxHP;
                buffItem.apply();
                GLog.p(hero.displayName + " are healing by " + displayName);
            }
        }
        return base.doTurn();
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(hpBuffCount);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        hpBuffCount = reader.Read<int>();
    }
    
}
