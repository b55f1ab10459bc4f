using UnityEngine;

//remembers the original anchored position of a RectTransform, to tween it back there
public class MyOriginal : MonoBehaviour
{
    Vector2 originalAnchoredPos;

    void Awake()
    {
        originalAnchoredPos = GetComponent<RectTransform>().anchoredPosition;
    }

    public Vector2 anchoredPos()
    {
        return originalAnchoredPos;
    }
}
