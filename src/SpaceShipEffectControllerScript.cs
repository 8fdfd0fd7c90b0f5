/*
 * Makes a set of flare objects flicker at random. Start gives each flare renderer the material m
 * with a fully transparent _Color. Once a second, checkIfIgniteEffect rolls a chance for every
 * flare that is not already flaring and starts a coroutine for each winner. The coroutine raises
 * that flare's alpha to about 1 and lowers it back to 0. The isFlaring array is indexed like
 * flareEffectsGO and keeps a flare from being started twice at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpaceShipEffectControllerScript : MonoBehaviour
{
    int randomNr;
    public GameObject[] flareEffectsGO;
    Renderer[] flareEffectRenderers;
    bool[] isFlaring;
    Color c;
    public Material m;
    // Start is called before the first frame update
    void Start()
    {
        flareEffectRenderers = new Renderer[flareEffectsGO.Length];
        isFlaring = new bool[flareEffectsGO.Length];
        c = new Color(1, 1, 1, 0);
        for (int i = 0; i < flareEffectsGO.Length; i++)
        {
            flareEffectRenderers[i] = flareEffectsGO[i].GetComponent<Renderer>();
            flareEffectRenderers[i].material = m;
            // Reading .material after the assignment yields a per-renderer instance, so the alpha
            // set on one flare leaves the others and m unchanged.
            flareEffectRenderers[i].material.SetColor("_Color", new Color(1, 1, 1, 0));
        }
        InvokeRepeating("checkIfIgniteEffect", 0f, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //check a random number and whether the effect is already flaring, then flare
    public void checkIfIgniteEffect()
    {
        //loop this for every flare effect(in an array)
        for (float i = 0; i < flareEffectsGO.Length; i++)
        {
            randomNr = Random.Range(0, 100);
            if (isFlaring[(int)i] == true)
            {
                continue;
            }
            // The integer Random.Range(0, 100) returns 0–99, so values below 40 give each idle
            // flare a 40% chance to ignite every second.
            if (randomNr < 40)
            {
                // Starting the coroutine by name passes the float index as its single argument.
                StartCoroutine("flareTheLight", i);
                

            }
        }
    }

    IEnumerator flareTheLight(float lightFlareNumber)
    {
        isFlaring[(int)lightFlareNumber] = true;
        float flareIntensity = 0.01f;
        bool countingUp = true;

        // Starting at 0.01 makes the loop condition true on entry. Alpha rises by 1 per second
        // until it passes 0.95, then falls by 1 per second. One flare therefore lasts roughly two
        // seconds before the loop exits and the flag clears.
        while(flareIntensity > 0)
        {
            if (flareIntensity > 0.95 && countingUp == true)
            {
                countingUp = false;
            }
            //count up for a bit to make a flare effect, and then back down, however long it is
            if (countingUp == true)
            {
                flareIntensity = flareIntensity + 1 * Time.deltaTime;
            } 
            else
            {
                flareIntensity = flareIntensity - 1 * Time.deltaTime;
            }

            c.a = flareIntensity;
            flareEffectRenderers[(int)lightFlareNumber].material.SetColor("_Color", c);
            // Yielding null spreads the fade over frames, and Time.deltaTime keeps the rate per
            // second rather than per frame.
            yield return null;
        }

        isFlaring[(int)lightFlareNumber] = false;
    }
}
