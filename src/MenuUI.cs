/*
 * Drives the main menu. It fills the country dropdown from GameManager's country list in the
 * device language, shows the session buttons according to a flag stored in PlayerPrefs, checks
 * promotion codes as they are typed and cycles character skins. Country choices pass through
 * GameManager.CountriesDatabase: SetListaDePaises rebuilds it and DropdownValueChanged reads it by
 * position, so the dictionary and the dropdown options must be filled in the same order. LogOut
 * clears the stored session and settings, then redraws the buttons.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MenuUI : MonoBehaviour
{

    [Header("Screens")]
    public GameObject principalScreen;
    public GameObject logInScreen;
    public GameObject signUpScreen;
    public GameObject profileScreen;
    public GameObject characterScreen;

    #region FIELDS
    [Header("Login GO")]
    [Space(15)]
    public InputField inputUserLogin;
    public InputField inputPassLogin;
    public Button btnLogin;
    public GameObject popUpLogin;

    [Header("Signup GO")]
    [Space(15)]
    public Text selectedLanguage;

    public InputField inputUserSignup;
    public InputField inputFirstName;
    public InputField inputLastName;
    public InputField inputEmailSignup;
    public InputField inputPassSignup;
    public Button btnSignUp;
    public Toggle checkTerms;
    public GameObject popUpSignup;
    [HideInInspector]
    public string selectedCountry;


    [Header("Profile GO")]
    [Space(15)]
    public Image profileImg;
    public Image genericImg;
    public Dropdown countryList;
    public InputField region;
    public InputField city;
    // eclesiastical fields
    public InputField diocese;
    public InputField parish;

    // extra data
    public InputField phoneNumber;
    public InputField aboutMe;

    public Button btnProfile;
    public Button btnConfirmCharacter;
    public GameObject popUpProfile;

    [Header("Character Selection GO")]
    [Space(15)]
    public GameObject male;
    public GameObject female;

    public Texture2D[] textureMale;
    public Texture2D[] textureFemale;
    public InputField _inputPromotionCode;
    public Image _inputBackGround;
    public Text _inputResultText;

    [Header("Session Buttons")]
    [Space(15)]
    [SerializeField]
    private GameObject btnLoginSession;
    [SerializeField]
    private GameObject btnPlay;
    [SerializeField]
    private GameObject BtnCreateAccount;
    [SerializeField]
    private GameObject btnLogOut;
    [SerializeField]
    private GameObject btnUnregistededPlayer;
    [SerializeField]
    private GameObject btnFacebook;

    /// <summary>
    /// Each body keeps its own skin position, so switching between the male and female model keeps
    /// each choice.
    /// </summary>
    private int indexMaleTextureArray;
    private int indexFemaleTextureArray;

    [Header("Restart Password")]
    [Space(15)]
    public GameObject popUpRecoverPassword;


    [HideInInspector]
    public PickerControllerV2 picker;

    [Header("Unregistered Player")]
    [Space(10)]
    [SerializeField]
    private Button _playsAsUnregistered;
    #endregion FIELDS
    private void Start()
    {
        // Builds the options and CountriesDatabase before the listener that reads them is
        // attached.
        SetListaDePaises();
        countryList.onValueChanged.AddListener(DropdownValueChanged);
        CheckSessionActive();
        picker = GetComponent<PickerControllerV2>();

        // Playing without an account marks the user as a guest in GameManager and opens the
        // profile screen directly.
        _playsAsUnregistered.onClick.AddListener(() =>
        {
            GameManager.Instance.guessPlayer = true;
            profileScreen.SetActive(true);
        });

        // Every edit re-checks the code, so GameManager.correctPromotionCode follows the current
        // text.
        _inputPromotionCode.onValueChanged.AddListener(PromotionCodeChange);
        
    }

    void PromotionCodeChange(string value)
    {
        // An empty field hides the result label, but the flag below is still set to false.
        _inputResultText.gameObject.SetActive(!string.IsNullOrEmpty(value));
        if (VerifyCode(value))
        {
            _inputResultText.text = LanguageController.GetTranslatedLabel("lblValidCode");
            _inputResultText.color = Color.green;
            GameManager.Instance.correctPromotionCode = true;
        }
        else
        {
            _inputResultText.text = LanguageController.GetTranslatedLabel("lblInvalidCode");
            _inputResultText.color = Color.red;
            GameManager.Instance.correctPromotionCode = false;
        }
    }


    /// <summary>
    /// Upper-cases the input before comparing it with four fixed codes, so any letter case is
    /// accepted.
    /// </summary>
    bool VerifyCode(string code)
    {
        code = code.ToUpper();
        return (code == "CIEC01" || code == "TAKEME" || code == "PROMO3" || code == "LARED1");
    }

    /// <summary>
    /// Steps the visible model's skin by i and wraps at the ends. With three textures, index 0
    /// stepped by -1 becomes 2 and index 2 stepped by +1 becomes 0. Larger steps snap to the
    /// opposite end instead of wrapping by remainder, e.g. index 1 stepped by +5 becomes 0.
    /// </summary>
    public void ChangeCharacterTexture(int i)
    {
        int _maxTextureMaleSize = textureMale.Length -1;
        int _maxTextureFemaleSize = textureFemale.Length - 1;
        int _minTextureSize = 0;

        
        // If the male model is active in the hierarchy, its index changes; otherwise the female
        // one does.
        if (male.activeInHierarchy)
        {
            indexMaleTextureArray += i;
            //validates if index is negative then sets it to the max length
            if (indexMaleTextureArray < _minTextureSize)
                indexMaleTextureArray = _maxTextureMaleSize;

            //validates if index is greater than the textures length then sets it to Zero
            if (indexMaleTextureArray > _maxTextureMaleSize)
                indexMaleTextureArray = _minTextureSize;

            SkinnedMeshRenderer _renderer = male.GetComponent<SkinnedMeshRenderer>();
            _renderer.material.mainTexture = textureMale[indexMaleTextureArray];
        }
        else
        {
            indexFemaleTextureArray += i;
            if (indexFemaleTextureArray < _minTextureSize)
                indexFemaleTextureArray = _maxTextureFemaleSize;

            if (indexFemaleTextureArray > _maxTextureFemaleSize)
                indexFemaleTextureArray = _minTextureSize;

            SkinnedMeshRenderer _renderer = female.GetComponent<SkinnedMeshRenderer>();
            _renderer.material.mainTexture = textureFemale[indexFemaleTextureArray];
        }

    }

    /// <summary>
    /// Recreates CountriesDatabase on each call, while AddOptions appends to the options the
    /// dropdown already holds. DropdownValueChanged assumes exactly one option sits ahead of the
    /// countries.
    /// </summary>
    public void SetListaDePaises()
    {

        List<Dropdown.OptionData> optionData = new List<Dropdown.OptionData>();

        GameManager.CountriesDatabase = new Dictionary<string, string>();

        foreach (CountriesData _countriesInfo in GameManager.countries)
        {
            SetListaPorIdioma(_countriesInfo, optionData);
        }

        countryList.AddOptions(optionData);
    }

    /// <summary>
    /// Adds one country to both CountriesDatabase, keyed by alpha2Code, and the option list, with
    /// the same label and flag. Dictionary.Add throws if two countries share an alpha2Code.
    /// </summary>
    private void SetListaPorIdioma(CountriesData countriesData, List<Dropdown.OptionData> optionData)
    {
        Translations translation = countriesData.translations;

        Dropdown.OptionData data = new Dropdown.OptionData();

        // Spanish, Portuguese, Italian and French use the matching translation when it is present
        // and the base name otherwise, while English uses the base name.
        switch (Application.systemLanguage)
        {

            case SystemLanguage.Spanish:
                GameManager.CountriesDatabase.Add(countriesData.alpha2Code, translation.es != null ? translation.es : countriesData.name);
                data.text = translation.es != null ? translation.es : countriesData.name;
                data.image = countriesData.flagSprite;
                optionData.Add(data);
                break;
            case SystemLanguage.Portuguese:
                GameManager.CountriesDatabase.Add(countriesData.alpha2Code, translation.pt != null ? translation.pt : countriesData.name);
                data.text = translation.pt != null ? translation.pt : countriesData.name;
                data.image = countriesData.flagSprite;
                optionData.Add(data);
                break;
            case SystemLanguage.English:
                GameManager.CountriesDatabase.Add(countriesData.alpha2Code, countriesData.name);
                data.text = countriesData.name;
                data.image = countriesData.flagSprite;
                optionData.Add(data);
                break;
            case SystemLanguage.Italian:
                GameManager.CountriesDatabase.Add(countriesData.alpha2Code, translation.it != null ? translation.it : countriesData.name);
                data.text = translation.it != null ? translation.it : countriesData.name;
                data.image = countriesData.flagSprite;
                optionData.Add(data);
                break;
            case SystemLanguage.French:
                GameManager.CountriesDatabase.Add(countriesData.alpha2Code, translation.fr != null ? translation.fr : countriesData.name);
                data.text = translation.fr != null ? translation.fr : countriesData.name;
                data.image = countriesData.flagSprite;
                optionData.Add(data);
                break;
            // Any other system language falls back to the Spanish label.
            default:
                GameManager.CountriesDatabase.Add(countriesData.alpha2Code, translation.es != null ? translation.es : countriesData.name);
                data.text = translation.es != null ? translation.es : countriesData.name;
                data.image = countriesData.flagSprite;
                optionData.Add(data);
                break;
        }
    }
    private void DropdownValueChanged(int newPosition)
    {
        // Position 0 means no country, and position n maps to the (n-1)-th key, e.g. position 3
        // gives the third country added. This relies on the dictionary listing its keys in
        // insertion order.
        selectedCountry = newPosition > 0 ? GameManager.CountriesDatabase.Keys.ElementAt(newPosition - 1) : null;
    }

    /// <summary>
    /// Flips the field between plain and masked text; a null field is ignored.
    /// </summary>
    public void ToggleInputType(InputField passwordInput)
    {
        if (passwordInput != null)
        {
            if (passwordInput.inputType == InputField.InputType.Standard)
            {
                passwordInput.inputType = InputField.InputType.Password;
            }
            else
            {
                passwordInput.inputType = InputField.InputType.Standard;
            }

            // Redraws the shown text so the new masking appears without further typing.
            passwordInput.ForceLabelUpdate();
        }
    }

    /// <summary>
    /// A missing key counts as no session, and so does any stored value other than 1.
    /// </summary>
    private void CheckSessionActive()
    {
        if (PlayerPrefs.HasKey("SessionActive") && PlayerPrefs.GetInt("SessionActive").Equals(1))
        {
            // When logged in, shows Play and Log Out and hides every sign-in option.
            btnLoginSession.SetActive(false);
            btnPlay.SetActive(true);
            BtnCreateAccount.SetActive(false);
            btnLogOut.SetActive(true);
            btnUnregistededPlayer.SetActive(false);
            btnFacebook.SetActive(false);
        }
        else
        {
            btnLoginSession.SetActive(true);
            btnPlay.SetActive(false);
            BtnCreateAccount.SetActive(true);
            btnLogOut.SetActive(false);
            btnUnregistededPlayer.SetActive(true);
            btnFacebook.SetActive(true);


        }
    }

    /// <summary>
    /// Marks the session inactive and removes the stored credentials and audio settings, so the
    /// next start also shows the signed-out menu.
    /// </summary>
    public void LogOut()
    {
        PlayerPrefs.SetInt("SessionActive", 0);
        PlayerPrefs.DeleteKey("email");
        PlayerPrefs.DeleteKey("password");
        PlayerPrefs.DeleteKey("masterVolumeKey");
        PlayerPrefs.DeleteKey("SFXVolumeKey");
        PlayerPrefs.DeleteKey("musicVolumeKey");
        PlayerPrefs.DeleteKey("MusicTurnOffOn");
        CheckSessionActive();
    }
}
