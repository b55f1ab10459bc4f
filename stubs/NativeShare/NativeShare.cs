// Stand-in for the NativeShare plugin (the component form): there is no system share sheet here, so it logs the request.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
	public void Share()
	{
		Debug.Log("NativeShare: share requested by " + gameObject.name);
	}
}
