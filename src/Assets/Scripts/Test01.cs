/*
 * Plays the object's default animation once, 2.5 seconds after Start.
 */
using UnityEngine;
using System.Collections;

public class Test01 : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine(PlayAnim());
	}
	
	IEnumerator PlayAnim()
	{
		
		
		yield return new WaitForSeconds(2.50f);
		this.animation.Play();
		
		
	}
}
