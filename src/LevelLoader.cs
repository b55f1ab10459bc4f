/*
 * Keeps its game object alive across scene loads and does nothing else.
 */
using UnityEngine;

public class LevelLoader : SingletonMonoBehaviour<LevelLoader> {
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	void Start () {

	}
	
	void Update () {
	
	}
}
