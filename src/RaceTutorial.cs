/*
 * Runs a paged tutorial: HelpOpen shows the intro window, HelpStart opens the help window at page
 * helpid, and NextHelp advances pages until the last.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaceTutorial : MonoBehaviour {

    public List<GameObject> helpList;
    public MessageWindow firstWindow;
    public GameObject helpWindow;
    public int helpid = 0;

    public RaceModeManager raceModeManager;

    public void HelpOpen()
    {
        firstWindow.Open();
        helpWindow.SetActive(false);
    }

    public void HelpStart()
    {
        firstWindow.Close();
        helpWindow.SetActive(true);
        helpList[helpid].SetActive(true);
    }

    public void NextHelp()
    {
        // With three pages, a call made while on page 2 ends the tutorial instead of advancing.
        if (helpid + 1 >= helpList.Count)
        {
            helpWindow.SetActive(false);
            firstWindow.fillter.SetActive(false);
            raceModeManager.TutorialEnd();
        }
        else
        {
            helpList[helpid].SetActive(false);
            helpList[helpid + 1].SetActive(true);
            helpid++;
        }

    }
}
