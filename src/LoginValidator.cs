/*
 * Keeps the login button disabled until both inputs pass their checks. Start disables the button,
 * and each ValidateLogin call reruns the user and password checks with the ok and error sprites
 * and sets interactable from both results.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginValidator : MonoBehaviour
{
    [SerializeField]private Sprite error;
    [SerializeField]private Sprite ok;
    [SerializeField]private MenuUI menuUI;

    private bool validUser = false;
    private bool validPass = false;

    void Start()
    {
        if (null != menuUI.btnLogin) menuUI.btnLogin.interactable = false;
    }

    public void ValidateLogin()
    {
        // Without a login button there is nothing to toggle, so validation is skipped.
        if (null == menuUI.btnLogin) return;
        
        validUser = InputValidator.ValidateEmpty(menuUI.inputUserLogin, ok, error, 6);
        validPass = InputValidator.ValidatePassword(menuUI.inputPassLogin, ok, error);
        
        if(validUser && validPass)
        {
            menuUI.btnLogin.interactable = true;
        }
        else
        {
            menuUI.btnLogin.interactable = false;
        }
    }
}
