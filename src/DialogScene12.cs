/*
 * Dialog that pauses time and shows text1 when its object is enabled, shows text2 on the first
 * ChangeText call, then unpauses and destroys the box on the second.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogScene12 : MonoBehaviour
{
    public Button next;
    public Text text;

    public GameObject dialogBox;

    int textIndex;

    private string text1 = "Whoah! These suckers are not so very friendly huh!";

    private string text2 = "I guess it's time to bring the fire! Let's shoot em all up!";

    List<string> texts = new List<string>();

    /// <summary>
    /// Uses OnEnable rather than Start, so setup runs whenever the object is activated, for example
    /// through SetActive(true).
    /// </summary>
    void OnEnable()
    {
        Time.timeScale = 0f;

        texts.Add(text2);

        text.text = text1;
    }

    public void ChangeText()
    {
        if (textIndex >= texts.Count)
        {
            Time.timeScale = 1f;
            Destroy(dialogBox);
        }
        else
        {
            text.text = texts[textIndex];
            textIndex++;
        }
    }
}
