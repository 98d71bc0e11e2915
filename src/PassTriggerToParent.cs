/*
 * Holds an empty 2D trigger-enter handler on its GameObject.
 */
using UnityEngine;

public class PassTriggerToParent : MonoBehaviour {


	void OnTriggerEnter2D(Collider2D collision){
	}

}
