/*
 * Picks a random sprite from the array when the object wakes and shows it. Through save and load
 * it keeps that chosen index, so the same sprite is restored after a reload.
 */
using UnityEngine;

public class RandomSprite : MonoBehaviour, IComponentSaver
{
    public Sprite[] sprites;

    private int spriteChosen = 0;

    // Use this for initialization
    void Awake()
    {
        spriteChosen = RandomExt.Int(sprites.Length);
        updateSprite();
    }

    void updateSprite()
    {
        GetComponent<SpriteRenderer>().sprite = sprites[spriteChosen];
    }

    /// <summary>
    /// Runs after Awake, so the saved index replaces the random one picked there.
    /// </summary>
    public void load(ES2Reader reader)
    {
        spriteChosen = reader.Read<int>();
        updateSprite();
    }

    public void save(ES2Writer writer)
    {
        writer.Write(spriteChosen);
    }
}
