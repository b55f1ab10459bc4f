/*
 * Shows a character's overhead HUD: HP and energy bars, optional HP text, a name label, one status
 * tip above the head and buff icons. Serialized slots and bars are shown and hidden in pairs. Bar
 * colours come from chooseHPBarColor, which compares the character's camp with the hero's, and the
 * name label reuses the same colours. Awake finds the name label and starts with the energy bar,
 * the HP text and the label hidden. updateTip picks a tip from the mob's camp, quest and sleep
 * state and passes it to changeTipOnHead, which clears all tips first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CharHUD : MonoBehaviour {

	public static readonly Color EnergyBarColor = new Color (0, 0.255f, 1);

	[SerializeField]
	protected Transform hpSlot;
	[SerializeField]
	protected ValueBar hpBar;
	[SerializeField]
	protected HPText hpText;

	[SerializeField]
	protected Transform energySlot;
	[SerializeField]
	protected ValueBar energyBar;

	/// <summary>
	/// Indexed by the integer value of TipsOnHead, so element order must match the enum order;
	/// entries may be null and the array may be shorter than the enum, and the show and hide calls
	/// check both.
	/// </summary>
	public Transform[] tipsOnHead;

	public enum TipsOnHead {
		Passive,
		Sleep,
		Notice,
		Alarm,
		HasDialogueOrQuest,
		QuestAccepted,
		QuestCompleted,
		NoDialogue,
		/// <summary>
		/// Last value: changeTipOnHead uses it to clear every tip with an animation, and it shows
		/// nothing unless tipsOnHead has an element at its index.
		/// </summary>
		None
	}
		
	// hide hp text by default
	private bool showHpText = false;
	/// <summary>
	/// Set in Awake from a child named NamePanel; showNamePanel and updateNamePanel dereference it,
	/// so they need that child.
	/// </summary>
	protected Text namePanelText;

	public Image StateIconHpUp;
	public Image StateIconHpDown;
	public Image StateIconAcUp;
	public Image StateIconAcDown;
	public Image StateIconAttackUp;
	public Image StateIconAttackDown;
	public Image StateIconSpeedUp;
	public Image StateIconSpeedDown;
	public Image StateIconCanInfect;
	public Image StateIconInfected;
	public Image StateIconFreeze;
	public Image StateIconStun;

	protected virtual void Awake() {
		// hpText is optional and is hidden only when assigned; energySlot and energyBar must be
		// assigned because hideEnergyBar dereferences them.
		if (hpText) {
			hpText.gameObject.SetActive(false);
		}
		Transform panelTransform = this.transform.Find("NamePanel");
		if (panelTransform) {
			namePanelText = panelTransform.GetComponent<Text>();
			namePanelText.gameObject.SetActive(false);
		}
		hideEnergyBar();
	}

	void Start () {
	}

	void Update () {
	}

	public virtual void showEnergyBar() {
		if (!energySlot.gameObject.activeInHierarchy) {
			energySlot.gameObject.SetActive(true);
		}
		if (!energyBar.gameObject.activeInHierarchy) {
			energyBar.gameObject.SetActive(true);
		}
	}

	public virtual void hideEnergyBar() {
		if (energySlot.gameObject.activeInHierarchy) {
			energySlot.gameObject.SetActive(false);
		}
		if (energyBar.gameObject.activeInHierarchy) {
			energyBar.gameObject.SetActive(false);
		}

	}

	public virtual void updateEnergyBar(float energy, float maxEnergy, Color c) {
		// Unlike the show and hide pair, this call checks energyBar before use; the trailing false
		// is passed straight to ValueBar.updateBar.
		if (energyBar) {
            energyBar.updateBar(energy, maxEnergy, c, false);
		}
	}


    public virtual void showHPBar() {
        if (!hpSlot.gameObject.activeInHierarchy) {
            hpSlot.gameObject.SetActive(true);
        }
        if (!hpBar.gameObject.activeInHierarchy){
            hpBar.gameObject.SetActive(true);
        }
    }

    public virtual void hideHPBar() {
        if (hpSlot.gameObject.activeInHierarchy) {
            hpSlot.gameObject.SetActive(false);
        }
        if (hpBar.gameObject.activeInHierarchy) {
            hpBar.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Different camps give friendlyYellow when this character is NeutralFriendly and hpRed
	/// otherwise; the same camp gives allyBlue for an ally of the hero and hpGreen otherwise. For
	/// example, a NeutralFriendly mob seen by a hero of another camp is yellow whatever
	/// isAllyOfHero says.
	/// </summary>
	public static Color chooseHPBarColor(Camp heroCamp, Camp myCamp, bool isAllyOfHero) {
		Color color = GameColors.hpGreen;
		if (heroCamp != myCamp) {
			if (myCamp == Camp.NeutralFriendly) {
				color = GameColors.friendlyYellow;
			}
			else {
				color = GameColors.hpRed;
			}
		}
		else {
			if (isAllyOfHero) {
				color = GameColors.allyBlue;
			}
		}
		return color;
	}

    public virtual void updateHPBar(int hp, int maxHP, Camp heroCamp, Camp myCamp, bool isAlly) {
        if (hpBar) {
            hpBar.updateBar(hp, maxHP, chooseHPBarColor(heroCamp, myCamp, isAlly), false);
		}

		// The text updates only when showHpText is true, and it starts false.
		if(hpText && showHpText) {
			hpText.updateText(hp);
		}
    }

	private void hideAllTips(bool playAnim) {
		for(int i = 0; i < tipsOnHead.Length; i++) {
			hideTip(tipsOnHead[i], playAnim);
		}
	}

	private void hideTip(Transform obj, bool playAnim) {
        // Inactive tips are skipped.
        if (!obj.gameObject.activeInHierarchy) {
            return;
        }

        if (playAnim) {
            // DOComplete first finishes any running tween on the transform. The tip then shrinks
            // to 0 over 0.2 s and is deactivated, with its scale reset to one so it is ready for
            // the next show.
            obj.DOComplete(true);
            obj.DOScale(0, 0.2f).OnComplete(delegate() {
                obj.gameObject.SetActive(false);
                obj.localScale = Vector3.one;
            });
        }
        else {
            obj.gameObject.SetActive(false);
        }
    }

	public void hideTipOnHead(TipsOnHead tip, bool playAnim) {
        // Guards against a tip value beyond the array and against unassigned entries.
        if ((int)tip < tipsOnHead.Length && tipsOnHead[(int)tip] != null) {
			this.hideTip(tipsOnHead[(int) tip], playAnim);
		}
    }

	public void showBuffIcon(Buff.BuffType buffType, bool isUp)
	{
		// HP and the three damage-over-time debuff types share the HP arrows, and up and down are
		// exclusive for each stat. The four state types ignore isUp and only switch their single
		// icon on; any other buff type changes nothing.
		switch (buffType) {
            case Buff.BuffType.HP:
            case Buff.BuffType.FireDebuff:
	        case Buff.BuffType.PoisonDebuff:
	        case Buff.BuffType.CorrosionDebuff:
	            if (isUp) {
				    this.StateIconHpUp.gameObject.SetActive(true);
				    this.StateIconHpDown.gameObject.SetActive(false);
				}
				else {
					this.StateIconHpUp.gameObject.SetActive(false);
					this.StateIconHpDown.gameObject.SetActive(true);
				}
				break;
            case Buff.BuffType.AC:
	            if (isUp) {
				    this.StateIconAcUp.gameObject.SetActive(true);
				    this.StateIconAcDown.gameObject.SetActive(false);
	            }
				else {
				    this.StateIconAcUp.gameObject.SetActive(false);
				    this.StateIconAcDown.gameObject.SetActive(true);
				}
	            break;
            case Buff.BuffType.Attack:
                if (isUp) {
                    this.StateIconAttackUp.gameObject.SetActive(true);
                    this.StateIconAttackDown.gameObject.SetActive(false);
                }
                else {
                    this.StateIconAttackUp.gameObject.SetActive(false);
                    this.StateIconAttackDown.gameObject.SetActive(true);
                }
                break;
            case Buff.BuffType.Speed:
                if (isUp) {
                    this.StateIconSpeedUp.gameObject.SetActive(true);
                    this.StateIconSpeedDown.gameObject.SetActive(false);
                }
                else {
                    this.StateIconSpeedUp.gameObject.SetActive(false);
                    this.StateIconSpeedDown.gameObject.SetActive(true);
                }
                break;
            case Buff.BuffType.CanInfect:
                this.StateIconCanInfect.gameObject.SetActive(true);
                break;
            case Buff.BuffType.Infect:
                this.StateIconInfected.gameObject.SetActive(true);
                break;
            case Buff.BuffType.Freeze:
                this.StateIconFreeze.gameObject.SetActive(true);
                break;
            case Buff.BuffType.Stun:
                this.StateIconStun.gameObject.SetActive(true);
                break;
		}
	}

    public void hideBuffIcon(Buff.BuffType buffType)
    {
        // Turns off both arrows of the stat, whichever one was showing.
        switch (buffType) {
            case Buff.BuffType.HP:
            case Buff.BuffType.FireDebuff:
            case Buff.BuffType.PoisonDebuff:
            case Buff.BuffType.CorrosionDebuff:
                this.StateIconHpUp.gameObject.SetActive(false);
                this.StateIconHpDown.gameObject.SetActive(false);
                break;
            case Buff.BuffType.AC:
                this.StateIconAcUp.gameObject.SetActive(false);
                this.StateIconAcDown.gameObject.SetActive(false);
                break;
            case Buff.BuffType.Attack:
                this.StateIconAttackUp.gameObject.SetActive(false);
                this.StateIconAttackDown.gameObject.SetActive(false);
                break;
            case Buff.BuffType.Speed:
                this.StateIconSpeedUp.gameObject.SetActive(false);
                this.StateIconSpeedDown.gameObject.SetActive(false);
                break;
            case Buff.BuffType.CanInfect:
                this.StateIconCanInfect.gameObject.SetActive(false);
                break;
            case Buff.BuffType.Infect:
                this.StateIconInfected.gameObject.SetActive(false);
                break;
            case Buff.BuffType.Freeze:
                this.StateIconFreeze.gameObject.SetActive(false);
                break;
            case Buff.BuffType.Stun:
                this.StateIconStun.gameObject.SetActive(false);
                break;
        }
    }

    public void showNamePanel() {
        namePanelText.gameObject.SetActive(true);
    }

	public void updateNamePanel(string n, Camp heroCamp, Camp myCamp, bool isAllyOfHero, bool isPassiveAI) {
		namePanelText.text = n;
		// The text colour follows the same camp rule as the HP bar.
		namePanelText.color = chooseHPBarColor(heroCamp, myCamp, isAllyOfHero);
	}

	public void changeTipOnHead(TipsOnHead tip) {
		// The hide is animated only when clearing to None. If tips were shrunk while a new one was
		// shown, re-showing the same tip would be deactivated by its OnComplete 0.2 s later, so
		// other changes hide instantly. All tips are hidden before the chosen one is activated,
		// leaving at most one visible.
		bool playAnim = tip == TipsOnHead.None;
		hideAllTips(playAnim);
        if ((int)tip < tipsOnHead.Length && tipsOnHead[(int)tip] != null) {
			tipsOnHead[(int)tip].gameObject.SetActive(true);
		}
	}

	public void updateTip(Hero hero, Mob mob){
		// A mob in the hero's camp that can interact and is not the hero's follower shows
		// QuestCompleted, QuestAccepted or HasDialogueOrQuest; a follower or non-interactive ally
		// shows NoDialogue. Mobs in other camps show Sleep while Sleeping and Alarm otherwise.
		bool isAlly = hero.Camp == mob.Camp;
		bool canInteractive = mob.canInteract();
		bool questCompleted = mob.questCompleted();
		bool questAccepted = mob.questAccepted();
        Character persuader = mob.Master.Ref();
        // A null Master means the mob is not a follower.
        bool isHerosFollower = persuader != null && persuader == hero;

		if (isAlly) {
			if (canInteractive && !isHerosFollower) {
				if (questAccepted) {
					if (questCompleted) {
						this.changeTipOnHead(TipsOnHead.QuestCompleted);
					}
					else {
						this.changeTipOnHead(TipsOnHead.QuestAccepted);
					}
				}
				else {
					this.changeTipOnHead(TipsOnHead.HasDialogueOrQuest);
				}

			}
			else {
				this.changeTipOnHead(TipsOnHead.NoDialogue);
			}
		}
		else {
			if (mob.state == MobAiState.Sleeping) {
				this.changeTipOnHead(TipsOnHead.Sleep);
			}
			else {
				this.changeTipOnHead(TipsOnHead.Alarm);
			}
		}
	}
}
