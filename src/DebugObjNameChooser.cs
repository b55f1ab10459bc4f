/*
 * Fills a content area with one button per string, each passing its own string to the given
 * action; closeSelf only deactivates the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugObjNameChooser:MonoBehaviour {
	public Transform contentViewTrans;
	public GameObject itemButtonPrefab;
	void Start() {
	}
	void Update() {
	}
	public void setup(List<string> list, Action<string> buttonAction) {
		foreach (string str in list) {
			GameObject item = Instantiate(itemButtonPrefab);
			// Passing false keeps the prefab's local layout rather than its world position.
			item.transform.SetParent(contentViewTrans.transform, false);
			Button btn = item.GetComponent<Button>();
			btn.GetComponentInChildren<Text>().text = str;
			btn.onClick.AddListener(()=> {
				buttonAction(str);
			});
		}
	}
	public void closeSelf() {
		gameObject.SetActive(false);
	}
}
