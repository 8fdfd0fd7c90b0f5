/*
 * Dialog started by OnEnable: each activation pauses time and shows text1. ChangeText then shows
 * the three queued lines in order, and the fourth call unpauses and destroys the box.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogScene22 : MonoBehaviour
{
    public Button next;
    public Text text;

    public GameObject dialogBox;

    int textIndex;

    // suprise dialog
    private string text1 = "Holy...";
    private string text2 = "What in your mothers name is that?!";
    private string text3 = "That thing is friggin HUGE!";
    private string text4 = "Well, let's buckle up boys! It's time for the MOTHERLOADMASSACRE!";


    List<string> texts = new List<string>();

    void OnEnable()
    {

        // Pausing in OnEnable means the freeze happens at the moment the object is switched on
        // mid-game.
        Time.timeScale = 0f;
        texts.Add(text2);
        texts.Add(text3);
        texts.Add(text4);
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
