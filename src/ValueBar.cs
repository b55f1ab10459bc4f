using UnityEngine;
using UnityEngine.UI;

//fill bar: the Image on this object is filled by value / max
public class ValueBar : MonoBehaviour
{
    protected Image bar;
    protected bool hasValue = false;
    protected float lastValue;

    protected virtual void Awake()
    {
        bar = GetComponent<Image>();
    }

    //silent: change the bar without OnDamage, even when the value drops
    public void updateBar(float val, float max, Color c, bool silent = false)
    {
        bar.fillAmount = Mathf.Clamp01(val / max);
        bar.color = c;

        bool dropped = hasValue && val < lastValue;
        hasValue = true;
        lastValue = val;
        if (dropped && !silent)
        {
            OnDamage(val, max);
        }
    }

    //called when the value drops
    protected virtual void OnDamage(float val, float max)
    {
    }
}
