/*
 * On enable, asks UITutorialService to start tutorial id over these step objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITutorialLayer : MonoBehaviour
{
    public string id;
    public List<GameObject> objects;

    void OnEnable()
    {
        UITutorialService.Instance.TryStartTutorial(id, objects);
    }
}
