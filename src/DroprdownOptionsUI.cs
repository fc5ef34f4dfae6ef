/*
 * Fills a Dropdown with translated labels: each entry of lblTags goes through
 * LanguageController.GetTranslatedLabel in order, and the results replace the dropdown's options.
 * It runs on Start and on every enable, so the labels refresh whenever the object reappears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DroprdownOptionsUI : MonoBehaviour
{
    [SerializeField]
    private Dropdown dropdown;
    [SerializeField]
    private string[] lblTags;
    private List<string> options;

    private void Start()
    {
        SetOptions();
    }

    private void OnEnable()
    {
        SetOptions();
    }

    void SetOptions()
    {
        // With no tags or no dropdown assigned, the existing options are left untouched.
        if (lblTags.Length == 0 || dropdown == null)
            return;

        options = new List<string>();

        for (int i = 0; i < lblTags.Length; i++)
        {
            options.Add(LanguageController.GetTranslatedLabel(lblTags[i]));
        }
        dropdown.ClearOptions();
        dropdown.AddOptions(options);
    }
}
