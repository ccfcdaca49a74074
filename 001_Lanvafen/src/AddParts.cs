/*
 * Declares an empty MonoBehaviour with no fields, methods or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddParts : MonoBehaviour {
	
}
