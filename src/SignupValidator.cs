/*
 * Enables the sign-up button only when the user, email and password checks all pass and the terms
 * toggle is on. Start disables the button, and each ValidateSignup call reruns every check with
 * the ok and error sprites and sets interactable from the combined result.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignupValidator : MonoBehaviour
{
    [SerializeField]private Sprite error;
    [SerializeField]private Sprite ok;
    [SerializeField]private MenuUI menuUI;

    private bool validUser = false;
    private bool validEmail = false;
    private bool validPass = false;

    void Start()
    {
        menuUI.btnSignUp.interactable = false;
    }

    public void ValidateSignup()
    {
        validUser = InputValidator.ValidateEmpty(menuUI.inputUserSignup, ok, error, 6);
        validEmail = InputValidator.ValidateEmail(menuUI.inputEmailSignup, ok, error);
        validPass = InputValidator.ValidatePassword(menuUI.inputPassSignup, ok, error);

        if (validUser && validEmail && validPass && menuUI.checkTerms.isOn)
        {
            menuUI.btnSignUp.interactable = true;
        }
        else
        {
            menuUI.btnSignUp.interactable = false;
        }
    }
}
