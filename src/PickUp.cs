/*
 * Drops random pickups when its object is destroyed. Start lists the eight pickup prefabs.
 * OnDestroy runs only when no scene change is in progress and an object tagged PickUps exists. It
 * rolls each prefab's chance separately and instantiates each winner under the PickUps object, up
 * to 2 units from this position. One destruction can therefore drop none, several or all eight.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickUp : MonoBehaviour
{
    public GameObject SceneManagerr;
    public GameObject healthPack;
    public GameObject bullet1;
    public GameObject hammerMissile;
    public GameObject fuelPack;
    public GameObject shieldPack;
    public GameObject viperMissile;
    public GameObject plasmaCannon;
    public GameObject lazerCannon;

    List<GameObject> pickUps;

    //these will be chance to spawn
    public int healthChance = 50;
    public int bulletChance = 50;
    public int hammerChance = 50;
    public int fuelChance = 50;
    public int shieldChance = 50;
    public int viperChance = 50;
    public int plasmaChance = 50;
    public int lazerChance = 50;

    // Start is called before the first frame update
    void Start()
    {
        pickUps = new List<GameObject>();
        pickUps.Add(healthPack);
        pickUps.Add(bullet1);
        pickUps.Add(hammerMissile);
        pickUps.Add(fuelPack);
        pickUps.Add(shieldPack);
        pickUps.Add(viperMissile);
        pickUps.Add(plasmaCannon);
        pickUps.Add(lazerCannon);
    }

    bool RandomPickUp(GameObject o)
    {
        // The integer Random.Range excludes its upper bound, so randChance is 1–99. A chance of 50
        // drops on 50 of the 99 rolls, 0 never drops, and 99 or more always drops.
        int randChance = Random.Range(1, 100);
        int t_chance = 0;

        // Prefabs are matched by reference in field order. An unmatched object keeps a chance of 0
        // and never drops. If two fields hold the same prefab, the first field's chance is used.
        if (healthPack == o)
        {
            t_chance = healthChance;
        }
        else if (bullet1 == o)
        {
            t_chance = bulletChance;
        }
        else if (hammerMissile == o)
        {
            t_chance = hammerChance;
        }
        else if (fuelPack == o)
        {
            t_chance = fuelChance;
        }
        else if (shieldPack == o)
        {
            t_chance = shieldChance;
        }
        else if (viperMissile == o)
        {
            t_chance = viperChance;
        }
        else if (plasmaCannon == o)
        {
            t_chance = plasmaChance;
        }
        else if (lazerCannon == o)
        {
            t_chance = lazerChance;
        }
        return randChance <= t_chance;
    }

    private void OnDestroy()
    {
        // pickUps is null when Start has not run, so an object destroyed before its first frame
        // drops nothing.
        if (!SceneManagement.sceneChange && GameObject.FindWithTag("PickUps") != null && pickUps != null)
        {
            foreach (GameObject item in pickUps)
            {
                if (RandomPickUp(item))
                {
                    Vector3 pos = new Vector3(Random.Range(-2f, 2f), 0, Random.Range(-2f, 2f));
                    GameObject item_returned = GameObject.Instantiate(item, GameObject.FindWithTag("PickUps").transform);
                    // Setting the world position after parenting places the drop at this object's
                    // position plus the offset, whatever the PickUps object's transform is.
                    item_returned.transform.position = transform.position + pos;
                }
            }
        }
    }
}
