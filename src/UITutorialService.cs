/*
 * Runs the short UI tutorials that UITutorialLayer triggers. An id starts only when it has an
 * entry in conditions whose check passes. The service then keeps the id, the current step index
 * and the layer's object list in static fields, and shows one UITutorialMenu for step 0. It
 * advances or ends the tutorial in response to the popup's buttons, and finishing saves the id as
 * DONE through TutorialManager, which the start checks read back.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

public class UITutorialService
{
    private static string currentTutorialId;
    private static int currentTutorialStep;
    private static List<GameObject> objectsToPush;

    /// <summary>
    /// An id without an entry here never starts.
    /// </summary>
    private static Dictionary<string, Func<bool>> conditions = new Dictionary<string, Func<bool>>()
    {
        {"tutorial_global_map_ui", CanStartGlobalMapUITutorial},
        {"tutorial_base_ui", CanStartBaseUITutorial},
    };

    private static UITutorialService instance;
    public static UITutorialService Instance
    {
        get
        {
            return instance ?? (instance = new UITutorialService());
        }
    }

    private static UITutorialMenu tutorialPopup;

    private static bool isRunning;

    public void TryStartTutorial(string id, List<GameObject> objects)
    {
        if (CanStartTutorial(id))
        {
            currentTutorialId = id;
            currentTutorialStep = 0;
            objectsToPush = objects;
            StartTutorial();
        }
    }

    private static void StartTutorial()
    {
        if (tutorialPopup != null)
        {
            // A popup left from an earlier run gives back its object before closing, so that
            // object is not left lifted.
            tutorialPopup.ReturnTarget();
            tutorialPopup.Close();
        }
        tutorialPopup = UITutorialMenu.Show(GetCurrentStepLocalization(), objectsToPush[currentTutorialStep], currentTutorialStep + 1, objectsToPush.Count);
        isRunning = true;
    }

    public static void EndTutorial()
    {
        TutorialManager.SaveTutorialStatus(currentTutorialId, TutorialManager.TutorialStatus.DONE);
        isRunning = false;
        if (tutorialPopup != null)
        {
            tutorialPopup.Close();
        }
    }

    public static void ShowNextStep()
    {
        // The last step has been reached, for example index 2 of 3 objects, so Next ends the
        // tutorial instead of advancing.
        if(currentTutorialStep == objectsToPush.Count - 1)
        {
            EndTutorial();
            return;
        }

        currentTutorialStep += 1;
        tutorialPopup.SetData(GetCurrentStepLocalization(), objectsToPush[currentTutorialStep], currentTutorialStep + 1, objectsToPush.Count);

    }

    private static bool CanStartTutorial(string id)
    {
        return conditions.ContainsKey(id) && conditions[id]();
    }

    private static string GetCurrentStepLocalization()
    {
        // For example, the first step of tutorial_base_ui uses the key
        // "tutorial.tutorial_base_ui.step0".
        return "tutorial." + currentTutorialId + ".step" + currentTutorialStep;
    }

    private static bool CanStartGlobalMapUITutorial()
    {
        // CanStartBaseUITutorial uses the same campaign checks: campaign 1 finished and
        // CampaignUtils reporting (2, 1) unfinished.
        return !TutorialManager.IsTutorialFinished("tutorial_global_map_ui") && CampaignUtils.IsZoneCampaignFinished(1) && !CampaignUtils.IsZoneCampaignMissionFinished(2, 1);
    }

    private static bool CanStartBaseUITutorial()
    {
        return !TutorialManager.IsTutorialFinished("tutorial_base_ui") && CampaignUtils.IsZoneCampaignFinished(1) && !CampaignUtils.IsZoneCampaignMissionFinished(2, 1);
    }
}
