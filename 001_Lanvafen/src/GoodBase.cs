/*
 * Component that gives a GameObject a public integer id.
 */
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.UI;

public class GoodBase : MonoBehaviour
{
    public int id;
}
