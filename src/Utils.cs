/*
 * Stateless static helpers: renderer sorting and visibility switches, an elementwise OR of bool
 * arrays, uniform enum picks, weighted random index picks and sprite alpha changes.
 */
using UnityEngine;
using System;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Utils : MonoBehaviour {

	public static void setSortingLayerFor3DObject(GameObject obj, string sortingLayerName) {
		Renderer rend = obj.GetComponent<Renderer>();
		rend.sortingLayerName = sortingLayerName;
    }

    /// <summary>
    /// Length comes from a, so b and a passed result must be at least as long; a non-null result is
    /// filled and returned, reusing the buffer.
    /// </summary>
    public static bool[] ArrayOr(bool[] a, bool[] b, bool[] result) {
        var l = a.Length;
        if (result == null) {
            result = new bool[l];
        }
        for (var j = 0; j < l; j++) {
            result[j] = a[j] || b[j];
        }
        return result;
    }

    public static void setVisibility(GameObject obj, bool isEnabled) {
        // True includes inactive children.
        Renderer[] rends = obj.GetComponentsInChildren<Renderer>(true);
        if (rends == null) {
            return;
        }
        foreach (var rend in rends) {
            rend.enabled = isEnabled;
        }
        Canvas[] cvs = obj.GetComponentsInChildren<Canvas>(true);
        if (cvs == null) {
            return;
        }
        foreach (var cv in cvs) {
            cv.enabled = isEnabled;
        }
    }

    public static T randomEnum<T>() {
        Array values = Enum.GetValues(typeof(T));
        return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
    }

    public static int randomChoose(params float[] possibilities) {
        if (possibilities == null || possibilities.Length == 0) {
            return -1;
        }
        var sum = 0f;
        foreach (var possibility in possibilities) {
            sum += possibility;
        }
        var r = UnityEngine.Random.Range(0, sum);
        var result = 0;
        var reached = 0f;
        // Returns the first index whose running total exceeds r: weights (1, 3) give sum 4, so r =
        // 2.5 skips index 0 (total 1) and picks index 1 (total 4).
        for (var i = 0; i < possibilities.Length; ++i) {
            reached += possibilities[i];
            if (reached > r) {
                result = i;
                break;
            }
        }
        return result;
    }

    public static int randomChoose(params int[] possibilities) {
        int sum = 0;
        foreach (var possibility in possibilities) {
            sum += possibility;
        }
        // Integer Range excludes sum, so r runs 0..sum-1; weights (2, 1) give index 0 for r of 0
        // or 1 and index 1 for r = 2.
        var r = UnityEngine.Random.Range(0, sum);
        var result = 0;
        var reached = 0;
        for (var i = 0; i < possibilities.Length; ++i) {
            reached += possibilities[i];
            if (reached > r) {
                result = i;
                break;
            }
        }
        return result;
    }

    public static void setAlpha(SpriteRenderer sr, float alpha) {
        // Color is a struct, so it is copied, changed and assigned back.
        var color = sr.color;
        color.a = alpha;
        sr.color = color;
    }

}
