/*
 * Fills a TextMeshPro dropdown with the screen's supported resolutions and applies one at start.
 * It uses the index saved in PlayerPrefs under "ResolutionIndex" if there is one, otherwise the
 * entry matching the current screen size. SetResolution applies an index in windowed mode and
 * saves it back.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ResolutionSettings : MonoBehaviour
{
    public TMP_Dropdown resolutionDropdown;
    public Resolution[] resolutions;
    public int ResolutionIndex;
    public int defaultResolutionIndex;

    void Start()
    {
        resolutions = Screen.resolutions;
        resolutionDropdown.ClearOptions();
        List<string> options = new List<string>();
        List<Resolution> sizes = new List<Resolution>();

        foreach (Resolution resolution in resolutions)
        {
            string label = resolution.width.ToString() + " x " + resolution.height.ToString();
            // Screen.resolutions can list one size several times at different refresh rates, so a
            // size such as 1920 x 1080 becomes a single option however often it appears, and
            // resolutions keeps its first entry at the option's index.
            if (!options.Contains(label))
            {
                options.Add(label);
                sizes.Add(resolution);
            }
           
        }
        resolutions = sizes.ToArray();

        resolutionDropdown.AddOptions(options);

        Resolution currentResolution = Screen.currentResolution;
        defaultResolutionIndex = 0;
        // The first entry matching the current width and height wins; if none matches, the default
        // stays 0.
        for (int i = 0; i < resolutions.Length; i++)
        {
            if (resolutions[i].width == currentResolution.width && resolutions[i].height == currentResolution.height)
            {
                defaultResolutionIndex = i;
                break;
            }
        }

        if (PlayerPrefs.HasKey("ResolutionIndex"))
        {
            int savedIndex = PlayerPrefs.GetInt("ResolutionIndex");
          
            // The dropdown value is clamped to the option range, so a saved 12 with 8 options
            // shows and applies option 7.
            resolutionDropdown.value = Mathf.Clamp(savedIndex, 0, options.Count - 1);
            SetResolution(resolutionDropdown.value);
        }
        else
        {
            resolutionDropdown.value = defaultResolutionIndex;
            SetResolution(defaultResolutionIndex);
        }
    }

    public void SetResolution(int resolutionIndex)
    {
        Resolution resolution = resolutions[resolutionIndex];
        Debug.Log(resolution.width);
        Screen.SetResolution(resolution.width, resolution.height, false);
        PlayerPrefs.SetInt("ResolutionIndex", resolutionIndex);
    }
}
