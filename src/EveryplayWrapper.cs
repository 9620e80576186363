/*
 * Declares a component class with no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;

public class EveryplayWrapper : MonoBehaviour 
{
}
