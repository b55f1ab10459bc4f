// Stand-in for the UniRate rate-this-app plugin: there is no store or network here, so it logs the request.
using UnityEngine;

public class UniRate : MonoBehaviour
{
	public void PromptIfNetworkAvailable()
	{
		Debug.Log("UniRate: rate prompt requested");
	}
}
