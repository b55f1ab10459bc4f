/*
 * Holds a list of mob entries and releases them at the object's grid position. This happens when
 * the object is opened through InteractOpenable or when its Damageable is about to die. The list
 * is written and read through IComponentSaver, so its contents survive a save.
 */
using System.Collections.Generic;
using UnityEngine;

public class MobContainer : MonoBehaviour, IComponentSaver {
    BaseObject baseObject;
    List<ObjectDesc> objList = new List<ObjectDesc>();

    void Start() {
        baseObject = GetComponent<BaseObject>(); 
        Interactable interact = GetComponent<InteractOpenable>();
        if (interact) {
            interact.OnInteract += OnOpened;
        }
        Damageable damageable = GetComponent<Damageable>();
        if (damageable) {
            damageable.WillDie += DropMobs;
        }
    }

    bool OnOpened(BaseObject src) {
        DropMobs();
        return true;
    }

    void DropMobs() {
        // Each entry spawns one Zombie-camp mob that is set straight to Hunting; the sound plays
        // only when at least one entry exists. The entries are then gone: a later event drops none.
        int pos = baseObject.getPos();

        foreach(ObjectDesc item in objList) {
            Mob monster = World.instance.spawnMob(pos, Camp.Zombie);
            monster.state = MobAiState.Hunting;

        }
        if (objList.Count > 0) {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("zombie_rebirth" + RandomExt.IntRange(1, 2), false);
        }
        objList.Clear();
    }

    public void addMob(string mobName, int amount = 1) {
        ObjectDesc desc = new ObjectDesc();
        desc.name = mobName;
        desc.amount = amount;
        objList.Add(desc);
    }

    #region IComponentSaver implementation
    public void save(ES2Writer writer) {
        writer.Write<int>(objList.Count);
        foreach (ObjectDesc objDesc in objList) {
            writer.Write<ObjectDesc>(objDesc);
        }
    }

    public void load(ES2Reader reader) {
        // Reads the count written by save, then a name and an amount for each entry, and rebuilds
        // the list through addMob.
        int objCount = reader.Read<int>();
        for (int i = 0; i < objCount; i++) {
            string mobName = reader.Read<string>();
            int amt = reader.Read<int>();
            addMob(mobName, amt);
        }
    }
    #endregion
}

[System.Serializable]
public class ObjectDesc {
    public string name;
    public int amount;

    public ObjectDesc() {}
    public ObjectDesc(string n, int a = 1) {
        name = n;
        amount = a;
    }
}
