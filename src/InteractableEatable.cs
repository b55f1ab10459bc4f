/*
 * Interactable eaten by a character. Each bite deals 1 Eat damage to the linked Damageable,
 * restores HP at the configured rate when the eater is a Character, and raises infection only when
 * the eater is a Hero. Both rates are saved and loaded so per-object values survive a reload.
 */
using UnityEngine;

public class InteractableEatable : Interactable, IComponentSaver {
    public Damageable damageable;

    [SerializeField]
    protected float hpRestoreRateWhenEat = 0.015f;

    [SerializeField]
    protected float infectionIncreaseRateWhenEat = 2.5f;

    public override void Interact(BaseObject src)
    {
        // Raises the OnInteract event before the bite is applied.
        base.Interact(src);

        damageable.Damage(new Damage(1, false, Damage.DamageType.Eat));

        if (src is Character)
        {
            (src as Character).eatAddHP(hpRestoreRateWhenEat);

            if (src is Hero)
            {
                (src as Hero).changeInfection(infectionIncreaseRateWhenEat);
            }
        }

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("eat");
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write<float>(hpRestoreRateWhenEat);
        writer.Write<float>(infectionIncreaseRateWhenEat);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        hpRestoreRateWhenEat = reader.Read<float>();
        infectionIncreaseRateWhenEat = reader.Read<float>();
    }
}
