/*
 * Shows the assigned dialog the first time a Player-tagged collider enters this trigger, and never
 * again.
 */
using UnityEngine;

public class ActivateDialog : MonoBehaviour
{
    public GameObject dialog;
    bool popped;
    private void OnTriggerEnter(Collider other)
    {

        if (!popped && other.gameObject.tag == "Player" && dialog != null)
        {
            dialog.SetActive(true);
            popped = true;
        }

    }
}
