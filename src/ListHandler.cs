/*
 * Lets the player step through a fixed list of numbers shown in a Text. After each change it asks
 * SingleplayerCreateMenu, if one exists, to read the match values again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListHandler : MonoBehaviour
{
    public Text text;

    public int[] numbers;

    /// <summary>
    /// Starts at 0, matching the first number shown by Awake.
    /// </summary>
    private int index;

    void Awake()
    {
        if(numbers.Length != 0)
        {
            text.text = numbers[0].ToString();
        }
        else
        {
            text.text = string.Empty;
        }
        if (SingleplayerCreateMenu.Instance)
        {
            SingleplayerCreateMenu.Instance.SetMatchValues();
        }
    }

    public void Next()
    {
        // Stops at the last entry; pressing Next there changes nothing and sends no update.
        if (index != numbers.Length - 1)
        {
            ++index;
            text.text = numbers[index].ToString();
            if (SingleplayerCreateMenu.Instance)
            {
                SingleplayerCreateMenu.Instance.SetMatchValues();
            }
        }
    }

    public void Previous()
    {
        // Stops at the first entry, so Previous at index 0 does nothing.
        if (index != 0 && index != numbers.Length)
        {
            --index;
            text.text = numbers[index].ToString();
            if (SingleplayerCreateMenu.Instance)
            {
                SingleplayerCreateMenu.Instance.SetMatchValues();
            }
        }
    }

}
