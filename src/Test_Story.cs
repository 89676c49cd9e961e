/*
 * Debug hotkeys: while Backspace is held, pressing S opens Story_UI and pressing N opens
 * ChangeName_UI with argument 1, both through UIManager from Prefabs/UI/.
 */
using UnityEngine;
using UnityEngine.UI;

public class Test_Story : MonoBehaviour {

    void Start () {
		
	}

    void Update()
    {
        if(Input.GetKey(KeyCode.Backspace) && Input.GetKeyDown(KeyCode.S))
        {
            Singleton<UIManager>.Instance.OpenUI("Story_UI", "Prefabs/UI/", null, null);
        }

        if (Input.GetKey(KeyCode.Backspace) && Input.GetKeyDown(KeyCode.N))
        {
            Singleton<UIManager>.Instance.OpenUI("ChangeName_UI", "Prefabs/UI/", new object[] { 1 }, null);
        }
    }
}
