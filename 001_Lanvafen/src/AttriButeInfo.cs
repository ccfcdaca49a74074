/*
 * Holds an attribute's id and name plus its parent's id and name.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttriButeInfo : MonoBehaviour {
	public int Id;
	public string Name;
	public int ParentId;
	public string ParentName;
}
