/*
 * Enables the recover-password button only when the email field passes both InputValidator checks:
 * the emptiness check with argument 6 and the email check. Each check receives the ok and error
 * sprites. The button starts disabled until ValidateInputEmail first runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValidateInput : MonoBehaviour
{
    [SerializeField]
    private Sprite error;
    [SerializeField]
    private Sprite ok;
    [SerializeField]
    private Button _btnRecoverPass;
    [SerializeField]
    private InputField _inputEmal;

    private bool validateEmpty = false;
    private bool validateEmail = false;

    private void Start()
    {
        _btnRecoverPass.interactable = false;
    }
    public void ValidateInputEmail()
    {
        // Both checks run on every call without short-circuiting, and the button needs both to
        // pass.
        validateEmpty = InputValidator.ValidateEmpty(_inputEmal, ok, error, 6);
        validateEmail = InputValidator.ValidateEmail(_inputEmal, ok, error);
        _btnRecoverPass.interactable = validateEmpty && validateEmail;
    }
}
