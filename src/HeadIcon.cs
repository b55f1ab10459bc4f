/*
 * Shows the hero's portrait for its current form and, whenever the form is set, briefly pops up a
 * speech image with a matching line.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HeadIcon : MonoBehaviour {

	public Sprite humanIcon;
	public Sprite hybridIcon;
	public Sprite zombieIcon;

	public enum IconType {
		Human,
		Hybrid,
		Zombie
	};

    public Text text;
    public Image infectionHeadSpeak;
	private Image image;


	void Start () {
		// setIcon writes to this cached Image, so it needs Start to have run.
		image = GetComponent<Image>();
		infectionHeadSpeak.gameObject.SetActive(false);
	}
	
	void Update () {
	}

	public void setIcon(Hero.HeroForm form) {
		switch (form) {
			case Hero.HeroForm.Human:
				image.sprite = humanIcon;
                text.text = "Great!";
				break;
			case Hero.HeroForm.HybridZombie:
				image.sprite = hybridIcon;
                text.text = "Amazing!";
                break;
			case Hero.HeroForm.Zombie:
				image.sprite = zombieIcon;
                text.text = "Killing!";
				break;
		}
        showInfectionHeadSpeak();
	}

    private void showInfectionHeadSpeak() {
        // Killing running tweens and restoring alpha to 1 lets a repeat call restart the effect.
        // After a 3 s delay both fade over 0.5 s, and only the speech image is then deactivated.
        infectionHeadSpeak.DOKill();
        text.DOKill();
        Color c = infectionHeadSpeak.color;
        c.a = 1;
        infectionHeadSpeak.color = c;
        c = text.color;
        c.a = 1;
        text.color = c;
        infectionHeadSpeak.gameObject.SetActive(true);
        infectionHeadSpeak.DOFade(0, 0.5f).SetDelay(3f).OnComplete(delegate() {
            infectionHeadSpeak.gameObject.SetActive(false);
        });
        text.DOFade(0, 0.5f).SetDelay(3f);
    }
}
