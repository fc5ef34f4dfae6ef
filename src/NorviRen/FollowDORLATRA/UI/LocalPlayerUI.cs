/*
 * Drives the local player's HUD. A coroutine polls hunger, thirst and spirituality every
 * updateEvery seconds. It mirrors each value into a fill image, a slider and a 0–100 text, flags
 * low values on the parent Animator, and tells the network items manager to hide or restore
 * matching item types. Score and coin texts are set once in Start and then kept current through
 * the player data's update events. The component also pulses a resource clock on demand, builds
 * profile photos from a stored string, and plays a random video that grants coins and score when
 * it ends. It also keeps an unread-message counter badge.
 */
namespace NorviRen.FollowDORLATRA.UI
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Video;
    using NorviRen.FollowDORLATRA.GameComponents;

    public class LocalPlayerUI : MonoBehaviour
    {
        [SerializeField]
        private LocalPlayer thePlayer = null;

        [SerializeField]
        private Image hungerFillImage = null;
        [SerializeField]
        private Slider hungerSlider = null;
        [SerializeField]
        private Text hungerText = null;
        [SerializeField]
        private Image thirstFillImage = null;
        [SerializeField]
        private Slider thirstSlider = null;
        [SerializeField]
        private Text thirstText = null;
        [SerializeField]
        private Image spiritualityFillImage = null;
        [SerializeField]
        private Slider spiritualitySlider = null;
        [SerializeField]
        private Text spiritualityText = null;

        /// <summary>
        /// Seconds between refreshes of the resource bars in UpdateResources.
        /// </summary>
        [SerializeField]
        [Range(0.001f, 1f)]
        private float updateEvery = 0.1f;
        [SerializeField]
        private float clockScaleDuration = 1f;
        /// <summary>
        /// Maps normalized pulse time to the blend between normal and enlarged scale. The default
        /// keys go from 0 at time 0 to 1 at time 1, easing in and out.
        /// </summary>
        [SerializeField]
        private AnimationCurve clockScaleMotion = AnimationCurve.EaseInOut(1f, 1f, 0f, 0f);
        /// <summary>
        /// Peak scale multiplier for the pulse: 1 gives no visible change and 2 doubles the clock's
        /// size.
        /// </summary>
        [SerializeField]
        [Range(1f, 2f)]
        private float clockScaleAmmount = 1f;
        [SerializeField] private Text monedas = null;
        [SerializeField] private Text monedasPerfil = null;


        [SerializeField] private Text puntaje = null;


        [SerializeField] private Image[] _profilePhotos = null;

        [SerializeField] public GameObject cantMessages;

        [Space(20)]
        [Header("POPUP Y VIDEOS")]
        [SerializeField] GameObject popUpVideo;
        [SerializeField] VideoClip[] _videos;

        /// <summary>
        /// These Animators come from the parent of each fill image, the same transform the clock
        /// pulse scales.
        /// </summary>
        private Animator _hungerAnim;
        private Animator _thirstAnim;
        private Animator _spiritualityAnim;
        private bool isHideHunger = false;
        private bool isHideWater = false;
        private bool isHideSpirituality = false;

        /// <summary>
        /// Each fill image's parent must carry an Animator, because UpdateResources calls SetBool
        /// on these every tick.
        /// </summary>
        private void Awake()
        {
            _hungerAnim = hungerFillImage.transform.parent.GetComponent<Animator>();
            _thirstAnim = thirstFillImage.transform.parent.GetComponent<Animator>();
            _spiritualityAnim = spiritualityFillImage.transform.parent.GetComponent<Animator>();
        }

        private void Start()
        {
            StartCoroutine(UpdateResources());
            // These handlers keep the texts current after the one-time initial values set below.
            thePlayer.humanPlayerData.OnScoreUpdate += (score) => { puntaje.text = score.ToString(); };
            thePlayer.localPlayerData.OnCoinsUpdate += (coins) =>
            {
                monedas.text = coins.ToString();
                monedasPerfil.text = coins.ToString();

            };

            // When User is null, ?. yields null, and the score text is set to null instead of
            // throwing.
            puntaje.text = GameManager.Instance.User?.score.ToString();
            monedas.text = monedasPerfil.text = thePlayer.localPlayerData.Coins.ToString();

            SetProfilePhoto();
        }

        private void SetProfilePhoto()
        {
            var user = GameManager.Instance.User;
            // Existing sprites are left untouched unless the user, extraData1 and the stored image
            // string are all present.
            if (user != null && user.extraData1 != null && user.extraData1.imagenPerfil != null)
            {
                var texture = StringTransformer.StringToTexture(user.extraData1.imagenPerfil);

                foreach (Image img in _profilePhotos)
                {
                    // All profile images share one texture, and each gets its own sprite covering
                    // the whole texture. The Vector2 zero puts the sprite's pivot at the
                    // bottom-left corner.
                    img.sprite = Sprite.Create(texture, 
                        new Rect(0.0f, 0.0f, texture.width, texture.height),
                        new Vector2());
                }
            }
        }

        public void OnFillHunger()
        {
            StartCoroutine(ScaleResourceClock(hungerFillImage.transform.parent));
        }

        public void OnFillThirst()
        {
            StartCoroutine(ScaleResourceClock(thirstFillImage.transform.parent));
        }

        public void OnFillSpirituality()
        {
            StartCoroutine(ScaleResourceClock(spiritualityFillImage.transform.parent));
        }

        /// <summary>
        /// Pulses a transform up and back over clockScaleDuration seconds. t climbs to half the
        /// duration and then counts back to zero, so the curve plays forward and then in reverse.
        /// With a duration of 1 and an amount of 1.5, the clock grows toward 1.5 over about 0.5 s
        /// and returns to 1 over the next 0.5 s.
        /// </summary>
        private IEnumerator ScaleResourceClock(Transform clockTransform)
        {
            // The scale is reset first because startScale is read from localScale. An overlapping
            // pulse then starts from one instead of compounding a mid-pulse size.
            clockTransform.localScale = Vector3.one;

            float t = 0f;
            float halfDuration = clockScaleDuration * 0.5f;

            Vector3 startScale = clockTransform.localScale;
            Vector3 endScale = startScale * clockScaleAmmount;

            while (t <= halfDuration)
            {
                t += Time.smoothDeltaTime;

                clockTransform.localScale = Vector3.Lerp(startScale, endScale, clockScaleMotion.Evaluate(t / halfDuration));

                yield return null;
            }

            while (t > 0f)
            {
                t -= Time.smoothDeltaTime;

                clockTransform.localScale = Vector3.Lerp(startScale, endScale, clockScaleMotion.Evaluate(t / halfDuration));

                yield return null;
            }

            // Snaps back exactly, since the last reverse step can leave t slightly below zero.
            clockTransform.localScale = startScale;
        }

        /// <summary>
        /// Runs for the component's lifetime once Start launches it. Resource values are treated as
        /// 0..1 fractions.
        /// </summary>
        private IEnumerator UpdateResources()
        {
            while (true)
            {
                hungerFillImage.fillAmount = hungerSlider.value = thePlayer.localPlayerData.hunger;
                // The format "##0" rounds to a whole number, so a hunger of 0.456 shows "46 /
                // 100".
                hungerText.text = (thePlayer.localPlayerData.hunger * 100f).ToString("##0") + " / 100";
                // A resource counts as low at or below 5 percent of the bar, which is the same
                // threshold HideItems uses.
                _hungerAnim.SetBool("onLowResource", hungerFillImage.fillAmount <= 0.05);

                thirstFillImage.fillAmount = thirstSlider.value = thePlayer.localPlayerData.thirst;
                thirstText.text = (thePlayer.localPlayerData.thirst * 100f).ToString("##0") + " / 100";
                _thirstAnim.SetBool("onLowResource", thirstFillImage.fillAmount <= 0.05);

                spiritualityFillImage.fillAmount = spiritualitySlider.value = thePlayer.localPlayerData.spirituality;
                spiritualityText.text = (thePlayer.localPlayerData.spirituality * 100f).ToString("##0") + " / 100";
                _spiritualityAnim.SetBool("onLowResource", spiritualityFillImage.fillAmount <= 0.05);

                //Check if item should be hidden or not
                HideItems(hungerFillImage.fillAmount, Item.ItemType.Comida);
                HideItems(thirstFillImage.fillAmount, Item.ItemType.Agua);
                HideItems(spiritualityFillImage.fillAmount, Item.ItemType.Espiritualidad);

                yield return new WaitForSeconds(updateEvery);
            }
        }

        /// <summary>
        /// Called on every tick for each resource, so the manager gets a call each time and not
        /// only when the threshold is crossed. At or below 0.05, items of that enum value are
        /// hidden. Above it, the id is passed to ExtractFromIdToFilter.
        /// </summary>
        private void HideItems(float resourceAmount, Item.ItemType itemId)
        {
            if (resourceAmount <= 0.05)
            {
                NorviRen.FollowDORLATRA.Networking.NetworkItemsManager.HideItemsByItemId((int)itemId);
            }

            else
            {
                NorviRen.FollowDORLATRA.Networking.NetworkItemsManager.ExtractFromIdToFilter((int)itemId);
            }
        }
        /// <summary>
        /// Does nothing when popUpVideo has no PopVideoUI component.
        /// </summary>
        public void OpenPopUpVideo(Sprite image)
        {
            popUpVideo.GetComponent<PopVideoUI>()?.SetPopUp(image);
        }

        /// <summary>
        /// Picks a random clip and routes its first audio track through the AudioSource on
        /// popUpVideo's second child, then prepares it. Playback starts in Prepared. Any exception,
        /// such as an empty _videos array or a missing child, is logged and swallowed.
        /// </summary>
        public void PlayVideo()
        {
            try
            {
                VideoPlayer vPlayerController = popUpVideo.transform.GetChild(1).GetComponent<VideoPlayer>();
                int value = UnityEngine.Random.Range(0, _videos.Length);
                vPlayerController.clip = _videos[value];
                vPlayerController.audioOutputMode = VideoAudioOutputMode.AudioSource;
                AudioSource aSource = popUpVideo.transform.GetChild(1).GetComponent<AudioSource>();
                vPlayerController.EnableAudioTrack(0, true);
                vPlayerController.SetTargetAudioSource(0, aSource);
                // Removing the handler before adding it stops repeated calls from stacking it.
                // Stacked handlers would start playback and the reward coroutine more than once.
                vPlayerController.prepareCompleted -= Prepared;
                vPlayerController.prepareCompleted += Prepared;
                vPlayerController.Prepare();
            }
            catch (System.Exception e)
            {
                Debug.Log("Error al mostrar video: " + e.Message.ToString());
            }
        }

        void Prepared(VideoPlayer vPlayerController)
        {
            Debug.Log("Prepared!");
            AudioSource aSource = popUpVideo.transform.GetChild(1).GetComponent<AudioSource>();
            aSource.Play();
            vPlayerController.Play();
            StartCoroutine(CerrarVideo(vPlayerController));
        }

        /// <summary>
        /// Polls once per second until the player stops playing. It then grants 10 coins and 250
        /// score, re-enables the popup's first child and hides the popup. Any stop ends the wait,
        /// not only reaching the end of the clip.
        /// </summary>
        IEnumerator CerrarVideo(VideoPlayer vPlayerController)
        {
            while (vPlayerController.isPlaying)
            {
                Debug.Log("Waiting seconds");
                yield return new WaitForSeconds(1);
            }

            thePlayer.AddCoins(10);
            thePlayer.AddScore(250);
            popUpVideo.transform.GetChild(0).gameObject.SetActive(true);
            popUpVideo.SetActive(false);
        }

        /// <summary>
        /// Adds newCant to the number shown in the badge's second child, clamps the result at zero,
        /// and shows the badge only while the count is positive. newCant defaults to 1 and may be
        /// negative. For example, text "2" with newCant -3 gives 0 and hides the badge. The text
        /// must hold an integer, or int.Parse throws.
        /// </summary>
        public void SetCantMessages(int newCant = 1)
        {
            Text t = cantMessages.transform.GetChild(1).GetComponent<Text>();
            int value = int.Parse(t.text) + newCant;
            value = value < 0 ? 0 : value;
            t.text = value.ToString();
            cantMessages.SetActive(value > 0);
        }

        /// <summary>
        /// Sets the counter text to 0 but, unlike SetCantMessages, leaves the badge's active state
        /// unchanged.
        /// </summary>
        public void ResetCantMessages()
        {
            var textReset = cantMessages?.transform.GetChild(1).GetComponent<Text>();

            if (textReset != null) textReset.text = "0";
        }
    }
}
