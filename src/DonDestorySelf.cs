/*
 * Keeps its own GameObject alive across scene loads, starting in Awake.
 */
using UnityEngine;

public class DonDestorySelf : MonoBehaviour {

	void Awake () {
        DontDestroyOnLoad(gameObject);
	}
}
