/*
 * Writes the given hit-point number into this object's UI Text component.
 */
using UnityEngine;

public class HPText : MonoBehaviour
{
    public HPText()
    {

    }
    void Start()
    {

    }

    void Update()
    {

    }

    public void updateText(int hp)
    {
        transform.GetComponent<UnityEngine.UI.Text>().text = "" + hp;
    }
}
