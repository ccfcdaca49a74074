/*
 * Holds references to one decoration detail row's widgets. These are its light and dark
 * backgrounds, input fields for category, name, count, unit, unit price and remark, the eye and
 * delete buttons, a mask object per field and the total price text; it has no behaviour of its
 * own.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class DecoDetailItem : MonoBehaviour {

    //------padding-----
    //正常背景
    public GameObject lightBg;
    //选择背景
    public GameObject darkBg;

    //------padding-----
    public InputField categoryInputField;
    public RawImage thumbnail;
    public InputField nameInputfield;
    public InputField countInputField;    
    public InputField unitInputField;
    public InputField unitPriceInputField;
    public InputField remarkInputField;
    public GameObject btnCloseEye;
    public GameObject btnOpenEye;
    public GameObject btnDelete;

    //------padding-----
    public GameObject btnCategoryMask;
    public GameObject btnNameMask;
    public GameObject btnCountMask;
    public GameObject btnUnitMask;
    public GameObject btnUnitPriceMask;
    public GameObject btnRemarkMask;
    public Text totalPrice;

}
