/*
 * Swaps the UI Image's sprite to match the hero's form: human, hybrid zombie or zombie.
 */
using UnityEngine;

using UnityEngine.UI;
public class HeroPortraitImage : MonoBehaviour {
	public Sprite human;
	public Sprite hybrid;
	public Sprite zombie;

	Image image;
	// Use this for initialization
	void Start () {
		// updateImage depends on Start having run first, since the Image is looked up here.
		image = GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void updateImage(Hero.HeroForm form)
	{
		// Any form other than the three listed leaves the sprite unchanged.
		switch (form)
		{

			case Hero.HeroForm.Human:
				image.sprite = human;
				break;
            case Hero.HeroForm.HybridZombie:
                image.sprite = hybrid;
                break;
            case Hero.HeroForm.Zombie:
                image.sprite = zombie;
                break;
        }
	}
}
