/*
 * Attaches a text note with a severity type to a GameObject.
 */
using UnityEngine;

public class IDT_Note : MonoBehaviour {

	public string _Text;
	public IDT_Enums.ENoteType _Type;
}
