/*
 * A value bar that, by default, hides itself and its slot object on Awake and becomes visible
 * again whenever damage is reported.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPValueBar : ValueBar
{
    public GameObject slotGO;
    public bool hideWhenAwake = true;
    protected override void Awake()
    {
        base.Awake();
        if(hideWhenAwake)
            Hide();
    }

    protected override void OnDamage(float val, float maxVal)
    {
        base.OnDamage(val, maxVal);
        Show();
    }

    private void Hide()
    {
        // slotGO is switched before this object, and both must be assigned, or Hide and Show
        // throw.
        if (slotGO.activeInHierarchy == true) slotGO.SetActive(false);
        if (gameObject.activeInHierarchy == true) gameObject.SetActive(false);
    }
    private void Show()
    {
        if (slotGO.activeInHierarchy == false) slotGO.SetActive(true);
        if (gameObject.activeInHierarchy == false) gameObject.SetActive(true);
    }
}
