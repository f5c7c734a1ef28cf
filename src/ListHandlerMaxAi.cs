/*
 * Lets the player step through a list of numbers that limit how many AI may be present. Every
 * selection is written straight into ConnectMenu.instance.maxAi.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListHandlerMaxAi : MonoBehaviour
{
    public Text text;

    public int[] numbers;

    private int index;

    /// <summary>
    /// -1 means start on the first number; any other value is used as the starting index and must
    /// be inside numbers.
    /// </summary>
    public int startIndex = -1;

    void Awake()
    {
        if(startIndex == -1)
        {
            if (numbers.Length != 0)
            {
                text.text = numbers[0].ToString();
            }
            else
            {
                text.text = string.Empty;
            }
        }
        else
        {
            index = startIndex;
            text.text = numbers[index].ToString();
        }
        // Applied in Awake so that ConnectMenu holds a value before the player touches the
        // selector.
        ConnectMenu.instance.maxAi = numbers[index];
    }

    void OnEnable()
    {
        // Writes the value again each time the object is enabled, so reopening the menu restores
        // this selector's choice.
        ConnectMenu.instance.maxAi = numbers[index];
    }

    public void Next()
    {
        if (index != numbers.Length - 1)
        {
            ++index;
            text.text = numbers[index].ToString();
            ConnectMenu.instance.maxAi = numbers[index];
        }
    }

    public void Previous()
    {
        if (index != 0 && index != numbers.Length)
        {
            --index;
            text.text = numbers[index].ToString();
            ConnectMenu.instance.maxAi = numbers[index];
        }
    }

}
