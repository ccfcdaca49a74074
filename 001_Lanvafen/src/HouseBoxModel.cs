/*
 * Empty model for the house box; it has no fields or methods.
 */
using UnityEngine;

public class HouseBoxModel 
{
}
