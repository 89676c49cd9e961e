using UnityEngine;
using UnityEngine.SceneManagement;


public class LoadScene : MonoBehaviour {
   

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Loads a scene by build index, replacing the current scene.
    /// </summary>
    public void Load(int index)
    {
        SceneManager.LoadScene(index);
    }
}
