/*
 * Empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class RoomsModel : MonoBehaviour {

    void Start() {

    }

    void Update() {

    }
}
