/*
 * Opening dialog that pauses the game on Start, shows text1, and steps through the other seven
 * lines one per ChangeText call. textIndex points at the next line in texts. Once it reaches the
 * count, the following call restores timeScale to 1 and destroys the dialog box.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogScene1 : MonoBehaviour
{
    public Button next;
    public Text text;

    public GameObject dialogBox;

    int textIndex;

    private string text1 = "Eyryrhrayrrhggaaaaahhhh, the headace is killing me!!";
    private string text2 = "Huh..! Where in the hell am I? And what in gods name happend last night?!";
    private string text3 = "Well this is quite troublesome.. ";
    private string text4 = "...";
    private string text5 = "Oh.. over to the NORTH EAST! I can spot some ships in a far distance, i should probably check that out and seek for directions. Maybe there is a portal home to my galaxy around here.";
    private string text6 = "It could be quite the journey though, I have no resemblance of this place. I should probably gear up and find some spare fuel for the trip..";
    private string text7 = "Commonly asteroids are loaded with old stuff from the ancient space battles, i should destroy some and see if i can find something useful.";
    private string text8 = "Let's begin exploring NORTH EAST!";


    List<string> texts = new List<string>();

    // Start is called before the first frame update

    void Start()
    {
        // Freezing time stops physics and deltaTime-driven updates while the player reads;
        // ChangeText restores it at the end.
        Time.timeScale = 0f;
        
        texts.Add(text2);
        texts.Add(text3);
        texts.Add(text4);
        texts.Add(text5);
        texts.Add(text6);
        texts.Add(text7);
        texts.Add(text8);

        text.text = text1;
    }

    public void ChangeText()
    {
        // Call one shows text2 and call seven shows text8, so the eighth call ends the dialog.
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
