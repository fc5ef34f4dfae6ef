/*
 * SetPopUp takes the video type and prompt from the sprite's name and shows the popup. Accepting
 * plays that type through the scene's VideoPlayerController and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopVideoUI : MonoBehaviour
{
    public Image image;
    public Text name;
    public Button acceptButon;

    private VideoPlayerController _videoPlayerController;
    public VideoPlayerController.VideoType VideoType;

    private void Awake()
    {
        _videoPlayerController = FindObjectOfType<VideoPlayerController>();
    }

    private void Start()
    {
        acceptButon.onClick.AddListener(() => {
            // Looks the controller up again if none was found at Awake.
            if (_videoPlayerController == null)
            {
                _videoPlayerController = FindObjectOfType<VideoPlayerController>();
            }
            _videoPlayerController.OnPlayVideo(VideoType);
            gameObject.SetActive(false);
        });
    }

    public void SetPopUp(Sprite _image)
    {
        image.sprite = _image;
        // Sprite names need at least three characters, and those characters must name a VideoType
        // in any letter case; otherwise Substring or Enum.Parse throws.
        string nameFirstThreeLetter = _image.name.Substring(0, 3).ToUpper();
        VideoType = (VideoPlayerController.VideoType)System.Enum.Parse(typeof(VideoPlayerController.VideoType), nameFirstThreeLetter,true);
        name.text = LanguageController.GetTranslatedLabel(nameFirstThreeLetter) + "?";
        gameObject.SetActive(true);
    }
}
