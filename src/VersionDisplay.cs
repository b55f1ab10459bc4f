using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.Rendering;

public class VersionDisplay : MonoBehaviour {

    // Use this for initialization
    void Start () {
        GetComponent<UnityEngine.UI.Text>().text = "v" + Application.version;
    }

    // Update is called once per frame
    void Update () {

    }
}
