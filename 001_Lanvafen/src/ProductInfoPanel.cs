/*
 * Keeps the commission text equal to price times rate percent while the user types into the price
 * and rate fields, which Start finds by child name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新建视频产品信息栏
/// </summary>
public class ProductInfoPanel : MonoBehaviour
{
    private InputField price;
    private InputField rate;
    private Text commission;

    // Start is called before the first frame update
    void Start()
    {
        price = transform.Find("ProductPriceInputField").GetComponent<InputField>();
        rate = transform.Find("CommissionRate").GetComponent<InputField>();
        commission = transform.Find("Commission").GetComponent<Text>();
        price.onValueChanged.AddListener(OnPriceChanged);
        rate.onValueChanged.AddListener(OnRateChanged);
    }
    private void OnPriceChanged(string value)
    {
        if(string.IsNullOrEmpty(value))
        {
            return;
        }
        float val1= 0,val2=0;
        
        // Input that does not parse as a number, or that ends in a space, loses its last character
        // and is not used for the total.
        if(float.TryParse(value,out val1) == false || value[value.Length-1] == ' ')
        {
            price.text = value.Substring(0,value.Length-1);
            return;
        }

        float.TryParse(rate.text, out val2);
        // An empty or unparsable rate leaves val2 at 0; a price of 200 with a rate of 15 gives
        // 30元.
        commission.text = (val1*val2/100.0f).ToString()+"元";
    }

    private void OnRateChanged(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        float val1 = 0, val2 = 0;

        if (float.TryParse(value, out val2) == false || value[value.Length - 1] == ' ')
        {
            rate.text = value.Substring(0, value.Length - 1);
            return;
        }

        // Rates above 100 are cut back by one character, so typing 5 after 100 leaves 100.
        if(val2 > 100)
        {
            rate.text = value.Substring(0, value.Length - 1);
            return;
        }

        float.TryParse(price.text, out val1);
        commission.text = (val1 * val2 / 100.0f).ToString() + "元";
    }

}
