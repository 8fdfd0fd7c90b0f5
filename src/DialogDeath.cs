/*
 * Death dialog that freezes the game with timeScale 0, shows text1, and shows one more line per
 * ChangeText call. The call after the last line unfreezes time, resets the stage progress and
 * chosen weapon in SceneManagement, reloads Stage1 and destroys the dialog box.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogDeath : MonoBehaviour
{
    public Button next;
    public Text text;

    public GameObject dialogBox;

    int textIndex;

    private string text1 = "Awwww... this was not so very good!";
    private string text2 = "I guess this is it for me.. I'll see you in nirvana!";

    List<string> texts = new List<string>();

    // Start is called before the first frame update
    void Start()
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
            SceneManagement.Restart();
            SceneManager.LoadScene("Stage1");
            Destroy(dialogBox);
        }
        else
        {
            text.text = texts[textIndex];
            textIndex++;
        }
    }
}
