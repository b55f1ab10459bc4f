using UnityEngine;

// Sprites by Resources path ("Zombie/npc/hero_01", an actor design's sprite).
public class SpriteMgr
{
    static SpriteMgr instance;

    public static SpriteMgr I
    {
        get
        {
            if (instance == null)
            {
                instance = new SpriteMgr();
            }
            return instance;
        }
    }

    public Sprite getSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }
}
