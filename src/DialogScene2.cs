/*
 * Pauses time on Start and shows text1, then text2 and text3 on successive ChangeText calls. The
 * third call restores timeScale and destroys the dialog box.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogScene2 : MonoBehaviour
{
    public Button next;
    public Text text;

    public GameObject dialogBox;

    int textIndex;
    // normal dialog
    private string text1 = "Well.. I can atleast say I'm still not home...";
    private string text2 = "It seems to be some kind of base.. it's probably where those troublesome spacedroids came from.";
    private string text3 = "With some luck it might have an intergalaxian portal. Lets just hope there's not more of those droids around!";


    List<string> texts = new List<string>();

    // Start is called before the first frame update

    void Start()
    {

        Time.timeScale = 0f;
        texts.Add(text2);
        texts.Add(text3);
        text.text = text1;
    }

    public void ChangeText()
    {
        // The end check comes before indexing, so texts[textIndex] never reads past the list.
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
