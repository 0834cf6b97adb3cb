/*
 * Loads the scene named in scene when a left click's ray from the main camera hits this object's
 * own collider first.
 */
using UnityEngine;

public class ExampleChangeScene : MonoBehaviour {
    public string scene;

    void Start() {

    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit)) {
                if (hit.transform == transform) {
                    Application.LoadLevel(scene);
                }
            }
        }
    }
}
