/*
 * Each time it is enabled, sets the sprite to a random name from variants, excluding the one
 * picked last time.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadScreenRandomImage : MonoBehaviour
{
    [SerializeField]
    private tk2dSprite sprite;

    [SerializeField]
    private List<string> variants;

    private string previousVariant = string.Empty;

    private void OnEnable()
    {
        // Filtering out previousVariant means a list of two names alternates between them.
        previousVariant = variants.FindAll(obj => obj != previousVariant).GetRandomItem();
        sprite.SetSprite(previousVariant);
    }
}
