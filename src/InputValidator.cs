using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Form checks. Each field check also shows the ok or error sprite on the field's indicator, the
/// first Image among the field's children.
/// </summary>
public static class InputValidator
{
    private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    private const int MinPasswordLength = 6;

    public static bool ValidateEmailRegex(string email)
    {
        return email != null && EmailRegex.IsMatch(email);
    }

    public static bool ValidateEmpty(InputField field, Sprite ok, Sprite error, int minLength)
    {
        return ShowResult(field, field.text.Length >= minLength, ok, error);
    }

    /// <summary>
    /// At least 6 characters and no spaces.
    /// </summary>
    public static bool ValidatePassword(InputField field, Sprite ok, Sprite error)
    {
        return ShowResult(field, field.text.Length >= MinPasswordLength && !field.text.Any(char.IsWhiteSpace), ok, error);
    }

    public static bool ValidateEmail(InputField field, Sprite ok, Sprite error)
    {
        return ShowResult(field, ValidateEmailRegex(field.text), ok, error);
    }

    private static bool ShowResult(InputField field, bool valid, Sprite ok, Sprite error)
    {
        Image indicator = field.GetComponentsInChildren<Image>(true).FirstOrDefault(i => i.gameObject != field.gameObject);
        if (indicator != null)
        {
            indicator.sprite = valid ? ok : error;
            indicator.gameObject.SetActive(true);
        }
        return valid;
    }
}
