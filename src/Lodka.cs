/*
 * Empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class Lodka : MonoBehaviour {
	void Start() { }

	void Update() { }
}
