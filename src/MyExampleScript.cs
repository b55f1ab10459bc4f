/*
 * Component that shows an int array and a string, both with default values, in the Inspector.
 */
using UnityEngine;

public class MyExampleScript : MonoBehaviour {

	public int[] intArray = new int[]{1,2,3,4,5};
	public string myString = "myString";

}
