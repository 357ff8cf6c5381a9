/*
 * Steps an integer InputField up or down by one from button signals, keeping the result within
 * minValue and maxValue.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class NumberInputFieldButtonModifier : MonoBehaviour
{
    public InputField refInputField;
    public int maxValue;
    public int minValue;

    public void Signal_OnIncrementNumber() 
    {
        int number = 0;
        // Text that doesn't parse, or a step past the limit, leaves the field unchanged.
        if (refInputField != null && int.TryParse(refInputField.text, out number) && (number + 1 <= maxValue))
        {
            refInputField.text = (number + 1).ToString();
        }
    }
    
    public void Signal_OnDecrementNumber() 
    {
        int number = 0;
        if (refInputField != null && int.TryParse(refInputField.text, out number) && (number - 1 >= minValue))
        {
            refInputField.text = (number - 1).ToString();
        }
    }

}
