/*
 * Closing dialog that shows text1 on Start and the next queued line on each ChangeText call.
 * Unlike the other dialogs it does not pause time. The call after the last line pushes the
 * assigned player forward with a force of 5000 along its facing and destroys the dialog box.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogFinal : MonoBehaviour
{
    public Button next;
    public Text text;

    public GameObject dialogBox;
    public GameObject player;
    int textIndex;


    private string text1 = "Finnaly! I found the right galaxy! Now it's just the sweet journey through my known space.";
    private string text2 = "Maby I should go for a drink or two when i get home, i cant say it did any harm yesterday!";
    private string text3 = "Well.. that's it for today.. I guess I'll see you again the next time i drink my way to the unknown galaxies of the universe!";
    private string text4 = "Until then!";

    List<string> texts = new List<string>();

    // Start is called before the first frame update

    void Start()
    {

        texts.Add(text2);
        texts.Add(text3);
        texts.Add(text4);
        

        text.text = text1;
    }

    public void ChangeText()
    {
        // With three queued lines, the fourth call takes this branch.
        if (textIndex >= texts.Count)
        {
            if (player != null)
            {
                player.GetComponent<Rigidbody>().AddForce(player.transform.forward * 5000f);
            }
            Destroy(dialogBox);
        }
        else
        {
            text.text = texts[textIndex];
            textIndex++;
        }
    }
}
