/*
 * Interactable that opens only once. The first interaction raises the base OnInteract event, to
 * which ItemContainer hooks its drops, plays a sound and then either destroys the GameObject or
 * swaps in the opened sprite. The opened flag is saved so that a reloaded object reappears open.
 */
using UnityEngine;

public class InteractOpenable : Interactable {
    [SerializeField]
    protected Sprite openedSprite;
    [SerializeField]
    protected string openSFXFileName;
    [SerializeField]
    protected bool destroyAfterOpen;

    protected bool opened = false;

    private SpriteRenderer spriteRenderer;

	protected virtual void Awake()
    {
        // Expects a child named "sprite" that has a SpriteRenderer.
        spriteRenderer = transform.Find("sprite").gameObject.GetComponent<SpriteRenderer>();
    }

	
	public override void Interact(BaseObject src)
	{
		// Later interactions do nothing, so listeners fire only once.
		if (opened)
            return;
        base.Interact(src);// dropping items to surroundings
        opened = true;

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(openSFXFileName);

        if (destroyAfterOpen)
        {
            Destroy(this.gameObject);
        }
        else
        {
            ChangeToOpenedSprite();
        }
	}

    private void ChangeToOpenedSprite()
    {
        spriteRenderer.sprite = openedSprite;
    }

	public bool WillDestroyAfterOpen()
	{
		return destroyAfterOpen;
	}

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(opened);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        opened = reader.Read<bool>();

        if (opened)
        {
            ChangeToOpenedSprite();
        }
    }
}
