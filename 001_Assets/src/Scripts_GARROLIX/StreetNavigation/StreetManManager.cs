/*
 * Keeps a fixed pool of walker clones and sends idle ones along the sprite's dummy ways. Start
 * makes Count inactive copies of naviMan and starts LoopNaviman. That loop visits each way in turn
 * and gives the first walker whose IsMoving is false that way's index list, at most once per
 * second per way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class StreetManManager : MonoBehaviour
{
    public ExternalSprite targetSprite;
    public StreetNavigation naviMan;
    public int Count = 0;

    List<StreetNavigation> lists = new List<StreetNavigation>();
    // Use this for initialization
    void Start () 
	{
        for (int i = 0; i < Count; i++)
        {
            GameObject guy = GameObject.Instantiate(naviMan.gameObject) as GameObject;
            StreetNavigation man = guy.GetComponent<StreetNavigation>();
            lists.Add(man);
            man.gameObject.SetActive(false);
        }
        StartCoroutine(LoopNaviman());
	}

    public StreetNavigation GetEmpty()
    {
        // Returns null when every walker is busy; a walker becomes free again once its Move
        // finishes.
        return lists.Find(data => data.IsMoving == false);
    }
    IEnumerator LoopNaviman()
    {
        // Holds the last launch time of each way, starting at 0, so no way launches until the game
        // has run for more than 1 second.
        List<float> seqTime = new List<float>();
        foreach (var data in targetSprite.dummyWays)
        {
            seqTime.Add(0);
        }

        while (true)
        {
            for (int i = 0; i < targetSprite.dummyWays.Count; i++)
            {
                StreetNavigation man = GetEmpty();
                if (Time.time - seqTime[i] > 1.0f && man != null)
                {
                    man.moveIndexList = new List<int>(targetSprite.dummyWays[i].Lists);
                    man.StartMove();
                    seqTime[i] = Time.time;
                }
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
