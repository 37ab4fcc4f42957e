/*
 * Each time the object is enabled, loads the localized phrase for every ID and shows one of them,
 * picked at random, in its Text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using RALBEDOR.Translations;

public class MotivationalTextManager : MonoBehaviour
{
    public int[] phraseIDs;
    private List<string> phrases;

    private void OnEnable()
    {
        phrases = new List<string>();

        for (int i = 0; i < phraseIDs.Length; i++)
        {
            phrases.Add(ResourcesManager.GetString(phraseIDs[i]));
        }

        // With int bounds, Range excludes the maximum, so every listed phrase index can be picked.
        int randomId = UnityEngine.Random.Range(0, phraseIDs.Length);
        GetComponent<Text>().text = phrases[randomId];
    }

    public void DisableMotivationalText()
    {
        gameObject.SetActive(false);
    }
}
