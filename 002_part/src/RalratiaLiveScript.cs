using UnityEngine;

/// <summary>
/// Has no behaviour: both Start and OnGUI are empty.
/// </summary>
public class RalratiaLiveScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnGUI()
	{
	}
}
