using UnityEngine;

public class BuffEffectValue : MonoBehaviour 
{
	protected	float Value;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
