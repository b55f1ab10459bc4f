/*
 * Tracks hit points for its GameObject, starting at the serialized maximum in Awake. Damage
 * subtracts the points, raises OnValueChanged and then OnDamaged, and at zero or below raises
 * WillDie before destroying the object. save writes hp then maxHP, and load must read them back in
 * that same order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Damageable : MonoBehaviour, IComponentSaver {
	public delegate void OnValueChangedDelegate(float _hp, float _maxHP);
	public delegate void OnDamageDelegate(float _hp, float _maxHP);
	public delegate void OnDieDelegate();
	public event OnValueChangedDelegate OnValueChanged;
	public event OnDamageDelegate OnDamaged;
	public event OnDieDelegate WillDie;
	float hp;
	[SerializeField]
	float maxHP;
    void Awake() {
		hp = maxHP;
	}
	public void setMaxHP(int n) {
		maxHP=n;
		// Lowering the maximum pulls current hp down to it, while raising it leaves current hp
		// where it was.
		if (hp>n)
			hp=n;
        if (OnValueChanged!=null)
			OnValueChanged(hp, maxHP);
    }
    public bool Damage(Damage damage) {
		hp -= damage.points;
        if (OnValueChanged != null)
            OnValueChanged(hp, maxHP);
        if (OnDamaged != null)
            OnDamaged(hp, maxHP);
        if (hp<=0) {
            if (WillDie!=null)
				WillDie();
			destroy();
			// True tells the caller that this hit was the killing one.
			return true;
		}
		return false;
    }
	public void destroy() {
        Destroy(gameObject);
    }
	public void load(ES2Reader reader) {
        hp = reader.Read<float>();
        maxHP = reader.Read<float>();
		if (OnValueChanged!=null)
			OnValueChanged(hp, maxHP);
    }
	public void save(ES2Writer writer) {
        writer.Write(hp);
        writer.Write(maxHP);
	}
}
