/*
 * Empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class Functions : MonoBehaviour {
	void Start() { }

	void Update() { }
}
