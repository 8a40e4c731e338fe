/*
 * Header for one offer category, using the text key "evolveMenu.label" plus the enum name, filled
 * in with the next tier symbol.
 */
using UnityEngine;

public class EvolveTankTierRenderer : MonoBehaviour
{
    public UILabel labelTitle;

    public void SetData(EvolveService.Category category, string nextTier)
    {
        labelTitle.text = string.Format(Localization.Get("evolveMenu.label" + category), nextTier);
    }
}
