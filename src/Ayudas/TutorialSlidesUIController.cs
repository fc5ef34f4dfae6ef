/*
 * Runs a horizontally sliding tutorial carousel. Start wires the three buttons, records the
 * container's starting x and shows the panel unless PlayerPrefs says otherwise. Next and Back
 * start a coroutine that moves the container by one slide width along an animation curve, then
 * updates indexSlide. Skipping, or pressing Next on the last slide, stores tutorialDone = 1 and
 * hides the first child. OpenTutorial rewinds to the first slide using the stored start x.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ayudas {
	public class TutorialSlidesUIController : MonoBehaviour {
		[Header("Panel Ayudas")]
		[SerializeField]
		GameObject tutorialPanel;

		[Space(5)]
		[SerializeField]
		Button _nextButton;

		[SerializeField]
		Button _backButton;

		[SerializeField]
		Button _skipButton;

		[SerializeField]
		List <RectTransform> slides;

		[SerializeField]
		RectTransform _container;

		[Space(10)]
		[SerializeField]
		AnimationCurve _slideCurve = AnimationCurve.Constant(0f, 1f, 1f);

		[Range(0.01f, 1f)]
		[SerializeField]
		float curveRatio;

		int indexSlide = 0;
		float _startPosition = 0;

		Coroutine slideCoroutine = null;

		void Start() {
			_nextButton.onClick.AddListener(OnNextSlide);
			_backButton.onClick.AddListener(OnPreviousSlide);
			_skipButton.onClick.AddListener(OnSkipTutorial);

			// Kept so OpenTutorial can snap the carousel back to slide 0.
			_startPosition = _container.anchoredPosition.x;

			if(PlayerPrefs.HasKey("tutorialDone")) {
				int alreadyDoneTutorial = PlayerPrefs.GetInt("tutorialDone");

				Debug.Log("TUTORIAL DONE -> " + alreadyDoneTutorial);  //0 NO DONE // 1 DONE

				// The panel shows only for a stored value below 0, so with 0 or 1 saved it stays
				// hidden and appears only while the key is absent.
				tutorialPanel.SetActive(alreadyDoneTutorial < 0);
			} else {
				tutorialPanel.SetActive(true);
			}
		}

		void OnNextSlide() {

			// On the last slide Next behaves like Skip.
			if(indexSlide + 1 < slides.Count) {
				StartCoroutine(ChangeSlide(true));
			} else {
				OnSkipTutorial();
			}
		}

		IEnumerator ChangeSlide(bool directionRight) {

			// Next and Back are disabled for the whole slide, so a second click can't start an
			// overlapping ChangeSlide; Skip stays usable.
			_nextButton.interactable = false;
			_backButton.interactable = false;

			float ratio      = .01f;
			float curvePos   = _slideCurve.Evaluate(0f);
			float xPosition  = 0;
			// The target is offset by the width of the slide currently shown: left of it when
			// moving right, right of it when moving back.
			if(directionRight)
				xPosition = _container.anchoredPosition.x - slides[indexSlide].sizeDelta.x;
			else
				xPosition = _container.anchoredPosition.x + slides[indexSlide].sizeDelta.x;
			float yPosition = _container.anchoredPosition.y;

			Vector2 startPosition = _container.anchoredPosition;
			Vector2 finalPosition = new Vector2(xPosition, yPosition);

			// The loop ends once the container is within 0.1 units of the target. Each step adds
			// curveRatio to ratio; with curveRatio 0.1, ratio goes 0.11, 0.21, … and passes 1
			// after about ten steps.
			while(Mathf.Abs(_container.anchoredPosition.x - xPosition) > 0.1f) {
				ratio += curveRatio;
				curvePos = _slideCurve.Evaluate(ratio);

				Vector2 positionCurve = Vector2.Lerp(startPosition, finalPosition, curvePos);
				_container.anchoredPosition = positionCurve;

				yield return new WaitForSeconds(.00001f);
			}

			// The index moves only after the animation ends, so the bounds checks in OnNextSlide
			// and OnPreviousSlide use the settled slide.
			indexSlide = (directionRight) ? ++indexSlide : --indexSlide;

			_nextButton.interactable = true;
			_backButton.interactable = true;

			yield return null;
		}

		void OnPreviousSlide() {
			if(indexSlide - 1 > -1) {
				StartCoroutine(ChangeSlide(false));
			}

		}

		void OnSkipTutorial() {
			PlayerPrefs.SetInt("tutorialDone", 1); // 0 NO DONE // 1 DONE
			transform.GetChild(0).gameObject.SetActive(false);
		}

		public void OpenTutorial() {
			indexSlide = 0;
			_container.anchoredPosition = new Vector2(_startPosition, _container.anchoredPosition.y);

			tutorialPanel.SetActive(true);
		}
	}
}
