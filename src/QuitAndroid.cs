/*
 * Exposes Application.Quit as a public method so another component can call it.
 */
using UnityEngine;

public class QuitAndroid : MonoBehaviour {
    public void Quit() {
        Application.Quit();
    }
}
