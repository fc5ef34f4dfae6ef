/*
 * Lets the user pick and crop an image through the picker plugin's events, then shows it.
 * OnImageSelect loads the file at the picked path into texture; OnImageLoad marks a pick and calls
 * PutImage, which uses that texture rather than the one it receives. In the InGame scene the
 * texture is uploaded through AuthService and the images change only on a successful reply; in any
 * other scene every image is updated at once.
 */
using System.IO;
using ImageAndVideoPicker;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PickerControllerV2 : MonoBehaviour
{
    [HideInInspector]
    public Texture2D texture = null;
    [HideInInspector]
    public bool isImagePick = false;

    private AuthService authService;

    [SerializeField]
    private Button btnPickImage;
    [SerializeField]
    private Image[] imagesRenderer;

    string log;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the static picker events from calling
    /// this component while it is disabled or after it is destroyed.
    /// </summary>
    void OnEnable()
    {
        PickerEventListener.onImageLoad += OnImageLoad;
        PickerEventListener.onImageSelect += OnImageSelect;
        PickerEventListener.onError += OnError;
        PickerEventListener.onCancel += OnCancel;
    }

    void OnDisable()
    {
        PickerEventListener.onImageLoad -= OnImageLoad;
        PickerEventListener.onImageSelect -= OnImageSelect;
        PickerEventListener.onError -= OnError;
        PickerEventListener.onCancel -= OnCancel;
    }

    void Awake()
    {
        authService = FindObjectOfType<AuthService>();
    }

    // Use this for initialization
    void Start()
    {
        btnPickImage.onClick.AddListener(BrowseAndCropImage);
    }

    void OnError(string errorMsg)
    {
        Debug.Log("Error : " + errorMsg);
        log += "\nError :" + errorMsg;
    }

    void OnCancel()
    {
        Debug.Log("Cancel by user");
        log += "\nCancel by user";
    }

    void BrowseAndCropImage()
    {
        AndroidPicker.BrowseImage(true, 1, 1); // this will perform image selection and optional cropping of the image with specified height and width
    }


    void OnImageSelect(string path, ImageOrientation rotation)
    {
        // The 8×8 size is only a starting point: LoadImage resizes the texture to the decoded
        // file's dimensions.
        texture = new Texture2D(8, 8);
        texture.LoadImage(File.ReadAllBytes(path));
        texture.Apply();

    }

    void OnImageLoad(string imgPath, Texture2D tex, ImageOrientation imgOrientation)
    {

        isImagePick = true;
        PutImage();

    }

    void PutImage()
    {
        if (SceneManager.GetActiveScene().name == "InGame")
        {
            authService.UpdateProfileImg(texture, UpdateImage);
        }
        else
        {
            foreach (var image in imagesRenderer)
            {
                // The sprite covers the whole texture, and the default Vector2 puts its pivot at
                // the bottom-left corner.
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2());
            }
        }

    }

    void UpdateImage(JSONObject res)
    {
        // The success flag is printed to text and parsed, so it must print as true or false or
        // bool.Parse throws.
        if (bool.Parse(res[0]["success"].ToString()))
        {
            foreach (var image in imagesRenderer)
            {
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2());
            }
        }
        else
        {
            Debug.LogError("ERROR EN LA ACTUALIZACION DE LA IMAGEN");
        }
    }

}
