/*
 * Paints a shop of at most 6 by 6 with EMPTY_SP floor and a shopkeeper at the centre: Peppa below
 * tire 5 and George from tire 5 on. Each fills its drop list through independent random rolls,
 * weapons first for Peppa and armor first for George. Shared bomb rolls follow, and
 * setupBagItemsForMerchant and assignDialogue then finish the merchant.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

    public class ShopRoom : SpecialRoom
    {
        public override int maxWidth()
        {
            return Mathf.Min(base.maxWidth(), 6);
        }

        public override int maxHeight()
        {
            return Mathf.Min(base.maxHeight(), 6);
        }

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Tiles.WALL);
            Painter.fill(level, this, 1, Tiles.EMPTY_SP);

            Vector2INT c = new Vector2INT((left + right) / 2, (top + bottom) / 2);
            int pos = level.point2Cell(c);
            string name = Design.CurrentTire() < 5 ? "Peppa" : "George";
            Mob shopkeeper = World.instance.createMob(name, pos, false);
            // Example at tire 2: the tire-2 melee list is always added. Then there is a 30% chance
            // of a tire-4 list, 30% of another tire-2 list, 10% of a tire-4 list and 20% of a
            // tire-1 armor list.
            if (name == "Peppa")
            {
                shopkeeper.addToDropList(LevelItemGenerator.getMeleeWeaponDropList(Design.CurrentTire()));
                if (RandomExt.Float() < 0.3f)
                {
                    shopkeeper.addToDropList(LevelItemGenerator.getMeleeWeaponDropList(Design.CurrentTire() + 2));
                }
                if (RandomExt.Float() < 0.3f)
                {
                    shopkeeper.addToDropList(LevelItemGenerator.getMeleeWeaponDropList(Design.CurrentTire()));
                }
                if (RandomExt.Float() < 0.1f)
                {
                    shopkeeper.addToDropList(LevelItemGenerator.getMeleeWeaponDropList(Design.CurrentTire() + 2));
                }
                if (RandomExt.Float() < 0.2f)
                {
                    shopkeeper.addToDropList(LevelItemGenerator.getArmorDropList(Design.CurrentTire() - 1));
                }
            } else
            {
                // George's guaranteed entry is armor of the current tire, with a 30% roll for
                // tire+2 armor and a 20% roll for a tire-1 weapon list.
                shopkeeper.addToDropList(LevelItemGenerator.getArmorDropList(Design.CurrentTire()));
                if (RandomExt.Float() < 0.3f)
                {
                    shopkeeper.addToDropList(LevelItemGenerator.getArmorDropList(Design.CurrentTire() + 2));
                }
                if (RandomExt.Float() < 0.2f)
                {
                    shopkeeper.addToDropList(LevelItemGenerator.getMeleeWeaponDropList(Design.CurrentTire() - 1));
                }
            }
            // Both shopkeepers roll 30% for a current-tire bomb list and 10% for a tire+2 one.
            // Every RandomExt.Float() call is a separate draw.
            if (RandomExt.Float() < 0.3f)
            {
                shopkeeper.addToDropList(LevelItemGenerator.getBombDropList(Design.CurrentTire()));
            }
            if (RandomExt.Float() < 0.1f)
            {
                shopkeeper.addToDropList(LevelItemGenerator.getBombDropList(Design.CurrentTire() + 2));
            }
            // Called only after every drop list has been added.
            shopkeeper.setupBagItemsForMerchant(10);
            shopkeeper.assignDialogue(1004);
        }
    }
}
