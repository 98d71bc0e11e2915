/*
 * Scales this UI rect horizontally by GameController.wAspect at start and resets its size to 720
 * by 1280, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BackgroundStretcher : MonoBehaviour {

	void Start () {
		GetComponent<RectTransform> ().localScale = new Vector3 (GameController.wAspect,1f,1f);
		GetComponent<RectTransform> ().sizeDelta= new Vector2 (720f,1280f);
		Debug.Log ("FixAspect "+Screen.width+" "+Screen.height+ " aspect diff: "+GameController.wAspect);
	}
	
	void Update () {
	
	}
	void OnGUI(){
	}
}
