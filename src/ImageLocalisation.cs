/*
 * Shows the sprite for the current language, indexed by the Language enum; the inherited Start
 * also calls this override.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageLocalisation : TextLocaliser
{
    public Image TargetImage;
    public List<Sprite> Sprites;

    public override void ReFresh()
    {
        TargetImage.sprite = Sprites[(int)Localisation.language];
    }
    private void OnEnable()
    {
        ReFresh();
    }
}
