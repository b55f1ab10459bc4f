/*
 * Interactable that shows its text in a tip dialogue and plays a read sound on every interaction.
 */
using UnityEngine;

public class InteractReadable : Interactable
{
    public string readSFXFileName;
    public string text = "text content";
	public override void Interact(BaseObject src)
    {
        World.instance.ui.showTipDialogue(text);

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(readSFXFileName);
    }
}
