/*
 * Edit-profile form: it fills four input fields from the cached user and checks them on each edit
 * to enable Save. It sends the values, with the player id, through AuthService.UpdateAccount. On a
 * successful reply the cached user and the profile view are updated. In either case an alert popup
 * opens, and closing it hides the form.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class EditAccountController : MonoBehaviour
{

    [SerializeField] private Sprite error, ok;
    
    [SerializeField] private InputField nickname;
    [SerializeField] private InputField password;
    [SerializeField] private InputField firstname;
    [SerializeField] private InputField lastname;
    [SerializeField] private Button btnSave;

    [SerializeField] private GameObject popUpAlert;
    [SerializeField] private Text messageAlert;

    private bool validUser = false;
    private bool validPass = false;
    private bool validFirstName = false;
    private bool validLastName = false;
    
    // SERVICES
    private AuthService _as;
    private ProfileController _profileController;
    
    void Start()
    {
        // SERVICES
        _as = FindObjectOfType<AuthService>();
        // Save starts disabled and stays so until ValidateEditAccount sees all four fields pass.
        if (null != btnSave) btnSave.interactable = false;
    }

    public void SetAccountValues()
    {
        nickname.text = GameManager.Instance.User.nickname;
        password.text = GameManager.Instance.User.password;
        firstname.text = GameManager.Instance.User.firstName;
        lastname.text = GameManager.Instance.User.lastName;
        // Child 0 is the form panel; the save callback hides it again once the alert closes.
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void ValidateEditAccount()
    {
        if (null == btnSave) return;
        
        // Each validator gets the ok and error sprites; the nickname gets 6 and the two names get
        // 3 as the last argument.
        validUser = InputValidator.ValidateEmpty(nickname, ok, error, 6);
        validPass = InputValidator.ValidatePassword(password, ok, error);
        validFirstName = InputValidator.ValidateEmpty(firstname, ok, error, 3);
        validLastName = InputValidator.ValidateEmpty(lastname, ok, error, 3);
            
        if (validUser && validPass && validFirstName && validLastName)
            btnSave.interactable = true;
        else btnSave.interactable = false;
    }

    public void SendEditedAccount()
    {
        JSONObject j = new JSONObject();
        j.AddField("playerId", GameManager.Instance.User.id);
        j.AddField("nickname", nickname.text);
        j.AddField("password", password.text);
        j.AddField("firstName", firstname.text);
        j.AddField("lastName", lastname.text);
        
        _as.UpdateAccount(j, EditAccountCallback);
    }

    private void EditAccountCallback(JSONObject res)
    {
        Debug.Log($"ResponseEditAccount res: {res}");
        // The reply is read as an array whose element 0 holds "success" as text. The cached user
        // takes the field values only when it is "true", and ProfileController is then looked up
        // to redraw the local profile.
        if (bool.Parse(res[0]["success"].ToString()))
        {
            GameManager.Instance.User.nickname = nickname.text;
            GameManager.Instance.User.password = password.text;
            GameManager.Instance.User.firstName = firstname.text;
            GameManager.Instance.User.lastName = lastname.text;

            messageAlert.text = "Cuenta actualizada con exito!";
            _profileController = FindObjectOfType<ProfileController>();
            _profileController.SetLocalPlayerProfile(GameManager.Instance.User);
        }
        else
        {
            Debug.Log("ERROR AL EDITAR PLAYER ACCOUNT: " + res[0]["message"].ToString() );
            messageAlert.text = "Error al actualizar su cuenta :(";
        }

        popUpAlert.SetActive(true);

        // The subscription waits for the popup to be disabled, then one frame later hides the form
        // and disposes itself. Each save therefore adds one single-use subscription, assigned
        // before the popup can close.
        disposable = popUpAlert.OnDisableAsObservable().DelayFrame(1).Subscribe(_ =>
        {
            Debug.Log($"POP UP CLOSED -> ");
            transform.GetChild(0).gameObject.SetActive(false);
            disposable.Dispose();
        });
    }

    IDisposable disposable;
}
