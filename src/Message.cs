/*
 * A simple popup with text, an optional header and an optional button. The most recently shown
 * instance is kept in a static field, so `Hide` can close it from anywhere.
 */
using System;
using UnityEngine;

public class Message : UIMenu
{
    public static Message instance;

    public UILabel labelTitle;
    public UILabel labelText;
    public GameObject button;
    public GameObject header;


    Action onButtonClick;

    /// <summary>
    /// Each call creates a new popup and overwrites `instance`, so `Hide` only closes the latest
    /// one.
    /// </summary>
    public static void Show(string text, string header = null, bool withButton = false, bool withHeader = false, Action onButtonClick = null)
    {
        var ui = Create<UIRoot, Message>("GUI/popups/Message");
        instance = ui.GetComponent<Message>();			
        instance.onButtonClick = onButtonClick;
        instance.labelTitle.text = header;
        instance.labelText.text = text;
        instance.button.SetActive(withButton);
        instance.header.SetActive(withHeader);
        instance.Init(null);
    }

    /// <summary>
    /// The callback runs before the popup closes.
    /// </summary>
    public void OnButtonCLick()
    {
        if (onButtonClick != null)
            onButtonClick();
        Close();
    }
    
    /// <summary>
    /// Clears the reference after closing, so a second call does nothing.
    /// </summary>
    public static void Hide()
    {
        if (instance != null)
        {
            instance.Close();
            instance = null;
        }
        
    }
}
