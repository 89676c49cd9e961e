using UnityEngine;

/// <summary>
/// Start and OnClickStart do nothing.
/// </summary>
public class Test : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnClickStart()
    {
    }
}
