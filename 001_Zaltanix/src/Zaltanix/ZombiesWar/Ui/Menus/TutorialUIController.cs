/*
 * Runs a single tutorial overlay that shows dialog text next to a large, small or circular mini
 * character portrait. It can add a dark background and a sprite mask that spotlights a target
 * object, with a bouncing pointer arrow. Each public Show method turns the object on, stores a
 * click callback, cross-fades the text and records a SCREEN_STATE. That state carries between
 * calls: the first show after HIDE slides the portrait and text panel in, while later shows only
 * swap content or move the mask. Hide fades and slides everything out, and OnClick runs the stored
 * callback once.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
	public class TutorialUIController : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Awake, so it holds whichever instance woke last, and it stays null until
		/// this object has been active once.
		/// </summary>
		public static TutorialUIController _instance;

		/// <summary>
		/// HIDE means nothing is on screen; Show methods and Hide compare against it to choose
		/// between slide-in animations and in-place transitions.
		/// </summary>
		private enum SCREEN_STATE
		{
			GIRL_BIG,
			GIRL_SMALL,
			MASK,
			GIRL_MINI,
			GIRL_MINI_MASK,
			HIDE
		}
		/// <summary>
		/// Starts as HIDE, so the first Show slides the portrait and text panel in and sets the
		/// text without a cross-fade.
		/// </summary>
		private SCREEN_STATE state = SCREEN_STATE.HIDE;
		/// <summary>
		/// SetCallback overwrites it only with a non-null action, and OnClick clears it before
		/// invoking.
		/// </summary>
		private System.Action onclickCallback;
		[SerializeField] private CanvasGroup canvasGroup;

		[SerializeField] private GameObject girlBig, girlSmall;
		[SerializeField] private Image girlCircle;
		[SerializeField] private TextMeshProUGUI dialogText;

		[SerializeField] private SpriteRenderer background;
		[SerializeField] private SpriteMask spriteMask;

		[SerializeField] private Canvas canvas;
		[SerializeField] private GameObject backgroundButton;
		[SerializeField] private RectTransform continueArrow;
		/// <summary>
		/// Captured in Awake so AnimateArrow can reset the bounce to this spot each time it
		/// restarts.
		/// </summary>
		private Vector2 continueArrowStartPosition;
		[SerializeField] private RectTransform pointArrow;
		[SerializeField] private RectTransform textBackground;

		/// <summary>
		/// Offset added to the pointer arrow's position and its screen-side test; set by the mask
		/// Show methods and reset by Hide.
		/// </summary>
		Vector2 extraPaddingArrow = Vector2.zero;

		/// <summary>
		/// The "In" positions come from the layout in Awake. The "Out" positions are 300 units left
		/// for the portraits and 180 units down for the text panel; for example, an in position of
		/// (50, -20) gives an out position of (-250, -20).
		/// </summary>
		Vector2 girlSmallInAnchoredPosition;
		Vector2 girlSmallOutAnchoredPosition;
		Vector2 girlBigInAnchoredPosition;
		Vector2 girlBigOutAnchoredPosition;
		Vector2 textBackgroundInAnchoredPosition;
		Vector2 textBackgroundOutAnchoredPosition;

		/// <summary>
		/// Real time of the last ShowTween, read by OnClick to ignore clicks that come too soon.
		/// </summary>
		private float showTime;

		/// <summary>
		/// One-shot upward offset for the text panel, used and reset to zero by MoveTextIn, and
		/// also cleared by Hide.
		/// </summary>
		private float miniGirlExtraPadding = 0f;

		private void Awake()
		{
			_instance = this;

			// All rest positions are read here before any tween moves them, so Awake must run
			// before the first Show or Hide.
			continueArrowStartPosition = continueArrow.anchoredPosition;
			// A zero-duration fade makes the pointer arrow transparent at once; each Show repeats
			// this so only mask flows reveal it.
			pointArrow.GetComponent<Image>().DOFade(0f, 0f);
			girlSmallInAnchoredPosition = girlSmall.GetComponent<RectTransform>().anchoredPosition;
			girlSmallOutAnchoredPosition = new Vector2(girlSmallInAnchoredPosition.x - 300f, girlSmallInAnchoredPosition.y);
			girlBigInAnchoredPosition = girlBig.GetComponent<RectTransform>().anchoredPosition;
			girlBigOutAnchoredPosition = new Vector2(girlBigInAnchoredPosition.x - 300f, girlBigInAnchoredPosition.y);
			textBackgroundInAnchoredPosition = textBackground.GetComponent<RectTransform>().anchoredPosition;
			textBackgroundOutAnchoredPosition = new Vector2(textBackgroundInAnchoredPosition.x, textBackgroundInAnchoredPosition.y - 180f);

			// Turns itself off after capturing positions, so the overlay starts hidden until a
			// Show call activates it.
			gameObject.SetActive(false);
		}

		/// <summary>
		/// A non-null callback is stored and the full-screen background button is enabled; null
		/// only disables the button.
		/// </summary>
		private void SetCallback(System.Action callback)
		{
			if (callback != null)
			{
				onclickCallback = callback;
				backgroundButton.SetActive(true);
			}
			else
			{
				backgroundButton.SetActive(false);
			}
		}

		/// <summary>
		/// A dark background fades the text backing image out over 0.3 s; otherwise the backing
		/// image is made opaque instantly.
		/// </summary>
		private void ShowHideGradient(bool darkBackground)
		{
			if (darkBackground)
			{
				textBackground.GetComponent<Image>().DOFade(0f, 0.3f);
			}
			else
			{
				textBackground.GetComponent<Image>().DOFade(1f, 0f);
			}
		}

		public void ShowGirlBig(string text, System.Action callback, bool darkBackground = false)
		{
			gameObject.SetActive(true);
			pointArrow.GetComponent<Image>().DOFade(0f, 0f);

			SetCallback(callback);
			// Cross-fades the text only when something is already on screen; coming from HIDE, the
			// text is set directly.
			StartCoroutine(ShowTextAnimation(text, state != SCREEN_STATE.HIDE));

			ShowGirl(true);

			ShowHideGradient(darkBackground);
			background.gameObject.SetActive(darkBackground);
			spriteMask.gameObject.SetActive(false);

			ShowTween();
			// The state is written last because ShowGirl and ShowTween read the previous state to
			// decide whether to slide in.
			state = SCREEN_STATE.GIRL_BIG;
		}

		public void ShowGirlSmall(string text, System.Action callback, bool darkBackground = false)
		{
			gameObject.SetActive(true);
			pointArrow.GetComponent<Image>().DOFade(0f, 0f);

			SetCallback(callback);
			StartCoroutine(ShowTextAnimation(text, state != SCREEN_STATE.HIDE));

			ShowGirl(false);
			ShowHideGradient(darkBackground);
			background.gameObject.SetActive(darkBackground);
			spriteMask.gameObject.SetActive(false);

			ShowTween();

			state = SCREEN_STATE.GIRL_SMALL;
		}

		/// <summary>
		/// The extraPadding value raises the text panel only when it slides in from HIDE, because
		/// MoveTextIn is the only reader.
		/// </summary>
		public void ShowGirlMini(string text, System.Action callback, float extraPadding, bool darkBackground = false)
		{
			gameObject.SetActive(true);
			miniGirlExtraPadding = extraPadding;
			pointArrow.GetComponent<Image>().DOFade(0f, 0f);

			girlBig.SetActive(false);
			girlSmall.SetActive(false);
			girlCircle.gameObject.SetActive(true);

			SetCallback(callback);
			StartCoroutine(ShowTextAnimation(text, state != SCREEN_STATE.HIDE));

			ShowHideGradient(darkBackground);
			background.gameObject.SetActive(darkBackground);
			spriteMask.gameObject.SetActive(false);

			ShowTween();
			state = SCREEN_STATE.GIRL_MINI;
		}

		/// <summary>
		/// Swaps portraits instantly when already visible and plays the slide-in only from HIDE.
		/// </summary>
		private void ShowGirl(bool big)
		{
			girlCircle.gameObject.SetActive(false);
			girlBig.SetActive(big);
			girlSmall.SetActive(!big);

			if (state == SCREEN_STATE.HIDE)
			{
				if (big)
				{
					StartCoroutine(MoveInGirl(girlBig.GetComponent<RectTransform>(), big));
				}
				else
				{
					StartCoroutine(MoveInGirl(girlSmall.GetComponent<RectTransform>(), big));
				}
			}
		}

		/// <summary>
		/// Snaps the portrait to its off-screen position, waits until the end of the frame, then
		/// tweens it back to its rest position over 0.4 s.
		/// </summary>
		private System.Collections.IEnumerator MoveInGirl(RectTransform girl, bool big)
		{
			if (big)
			{
				girl.anchoredPosition = girlBigOutAnchoredPosition;
				yield return new WaitForEndOfFrame();
				girl.DOAnchorPos(girlBigInAnchoredPosition, 0.4f);
			}
			else
			{
				girl.anchoredPosition = girlSmallOutAnchoredPosition;
				yield return new WaitForEndOfFrame();
				girl.DOAnchorPos(girlSmallInAnchoredPosition, 0.4f);
			}
		}

		/// <summary>
		/// For example, with a padding of 40 the panel tweens to its rest position plus (0, 40),
		/// and the padding returns to 0 so it applies once.
		/// </summary>
		private System.Collections.IEnumerator MoveTextIn()
		{
			Vector2 extraUpPosition = Vector2.zero;

			if (miniGirlExtraPadding != 0f)
			{
				extraUpPosition.y = miniGirlExtraPadding;
				miniGirlExtraPadding = 0f;
			}

			textBackground.anchoredPosition = textBackgroundOutAnchoredPosition;
			yield return new WaitForEndOfFrame();
			textBackground.DOAnchorPos(textBackgroundInAnchoredPosition + extraUpPosition, 0.4f);
		}

		public void ShowGirlSmallMask(string text, System.Action callback, Sprite mask, Vector2 maskSize, GameObject target, Camera camera, Vector2 extraPaddingArrow)
		{
			gameObject.SetActive(true);

			this.extraPaddingArrow = extraPaddingArrow;

			// ShowGirl runs first because it checks for HIDE, and ShowGirlMask sets the state to
			// MASK when it finishes.
			ShowGirl(false);
			ShowGirlMask(text, callback, mask, maskSize, target, camera);
		}
		
		public void ShowGirlMiniMask(string text, System.Action callback, Sprite mask, Vector2 maskSize, GameObject target, Camera camera, float extraPadding, Vector2 extraPaddingArrow)
		{
			gameObject.SetActive(true);

			this.extraPaddingArrow = extraPaddingArrow;
			miniGirlExtraPadding = extraPadding;
			girlBig.SetActive(false);
			girlSmall.SetActive(false);
			girlCircle.gameObject.SetActive(true);

			ShowGirlMask(text, callback, mask, maskSize, target, camera, true);
		}

		/// <summary>
		/// Places the mask at the target's projected position on the canvas and always uses the
		/// dark gradient; a null mask sprite keeps the previous sprite.
		/// </summary>
		private void ShowGirlMask(string text, System.Action callback, Sprite mask, Vector2 maskSize, GameObject target, Camera camera, bool mini = false)
		{
			pointArrow.GetComponent<Image>().DOFade(0f, 0f);
			
			SetCallback(callback);
			StartCoroutine(ShowTextAnimation(text, state != SCREEN_STATE.HIDE));

			ShowHideGradient(true);
			if (mask != null)
			{
				spriteMask.sprite = mask;
			}

			Vector2 anchorMin = Vector2.zero;
			Vector2 anchorMax = Vector2.zero;
			Vector2 anchorPos = Vector2.zero;

			Camera c = camera;

			// Targets on the "UI" layer are projected through the object named "UI Camera" instead
			// of the passed camera.
			if (target.layer == LayerMask.NameToLayer("UI"))
			{
				c = GameObject.Find("UI Camera").GetComponent<Camera>();
			}

			// If no camera is available, the anchors and position stay at zero, so the mask sits
			// at the canvas's bottom-left corner.
			if (c != null)
			{
				RectTransform r = canvas.GetComponent<RectTransform>();

				anchorMin = new Vector2(0.5f, 0.5f);
				anchorMax = new Vector2(0.5f, 0.5f);
				Vector2 viewportPoint = c.WorldToViewportPoint(target.transform.position);
				// Converts the viewport point to an offset from the canvas centre. For a 1080×1920
				// canvas and a viewport point of (0.75, 0.5): x = 810 − 540 = 270 and y = 960 −
				// 960 = 0, so the offset is (270, 0).
				Vector2 elementOffsetPoint = new Vector2(viewportPoint.x * r.sizeDelta.x - r.sizeDelta.x * 0.5f,
					viewportPoint.y * r.sizeDelta.y - r.sizeDelta.y * 0.5f);

				anchorPos = elementOffsetPoint;
			}

			// A mask is grown in fresh unless one is already shown, in which case it slides to the
			// new target.
			if (state != SCREEN_STATE.MASK && state != SCREEN_STATE.GIRL_MINI_MASK)
			{
				StartCoroutine(ShowMaskAnimation(anchorMin, anchorMax, anchorPos, maskSize));
			}
			else if (state == SCREEN_STATE.MASK || state == SCREEN_STATE.GIRL_MINI_MASK)
			{
				StartCoroutine(MoveMaskAnimation(anchorMin, anchorMax, anchorPos, maskSize));
			}

			// The mask flows pass true, which hides the continue arrow.
			ShowTween(true);

			if (mini)
			{
				state = SCREEN_STATE.GIRL_MINI_MASK;
			}
			else
			{
				state = SCREEN_STATE.MASK;
			}
		}

		private System.Collections.IEnumerator ShowMaskAnimation(Vector2 anchorMin, Vector2 anchorMax, Vector2 anchorPos, Vector2 maskSize)
		{
			RectTransform spriteMaskRect = spriteMask.GetComponent<RectTransform>();
			// If the dark background is already on, the mask grows from zero scale. Otherwise it
			// starts at scale 8000, turns the background on and shrinks down to maskSize.
			if (background.gameObject.activeInHierarchy)
			{
				spriteMaskRect.localScale = new Vector3(0f, 0f, 1f);
			}
			else
			{
				spriteMaskRect.localScale = new Vector3(8000f, 8000f, 1f);
				background.gameObject.SetActive(true);
			}

			spriteMaskRect.anchorMin = anchorMin;
			spriteMaskRect.anchorMax = anchorMax;
			spriteMaskRect.anchoredPosition = anchorPos;
			spriteMask.gameObject.SetActive(true);

			// After a 0.15 s pause, the mask scales to maskSize over 0.25 s with an ease-out.
			yield return new WaitForSeconds(0.15f);

			spriteMaskRect.DOScale(new Vector3(maskSize.x, maskSize.y, 1), 0.25f).SetEase(Ease.OutCubic);

			StartCoroutine(ShowPointArrow());
		}

		/// <summary>
		/// Fades the pointer out over 0.2 s, waits 0.15 s, then slides the anchors and position
		/// over 0.5 s while rescaling over 0.25 s.
		/// </summary>
		private System.Collections.IEnumerator MoveMaskAnimation(Vector2 anchorMin, Vector2 anchorMax, Vector2 anchorPos, Vector2 maskSize)
		{
			pointArrow.GetComponent<Image>().DOFade(0f, 0.2f);
			RectTransform spriteMaskRect = spriteMask.GetComponent<RectTransform>();
			background.gameObject.SetActive(true);
			spriteMask.gameObject.SetActive(true);

			yield return new WaitForSeconds(0.15f);

			spriteMaskRect.DOAnchorMin(anchorMin, 0.5f).SetEase(Ease.OutCubic);
			spriteMaskRect.DOAnchorMax(anchorMax, 0.5f).SetEase(Ease.OutCubic);
			spriteMaskRect.DOAnchorPos(anchorPos, 0.5f).SetEase(Ease.OutCubic);
			spriteMaskRect.DOScale(new Vector3(maskSize.x, maskSize.y, 1), 0.25f).SetEase(Ease.OutCubic);

			StartCoroutine(ShowPointArrow());
		}

		/// <summary>
		/// The 0.35 s wait plus the caller's 0.15 s delay adds up to 0.5 s, matching the slide
		/// duration, so the arrow reads the mask's settled anchors and position.
		/// </summary>
		private System.Collections.IEnumerator ShowPointArrow()
		{
			pointArrow.DOKill(false);

			yield return new WaitForSeconds(0.35f);

			RectTransform spriteMaskRect = spriteMask.GetComponent<RectTransform>();

			pointArrow.anchorMin = spriteMaskRect.anchorMin;
			pointArrow.anchorMax = spriteMaskRect.anchorMax;

			// If the mask plus padding lies right of the screen centre, the arrow sits 0.7 of its
			// own width to the mask's left, otherwise to its right. For a 100-unit-wide arrow,
			// that is an offset of −70 or +70.
			if (canvas.worldCamera.WorldToScreenPoint(spriteMaskRect.transform.position + (Vector3)extraPaddingArrow).x > (canvas.pixelRect.width / 2))
			{
				pointArrow.anchoredPosition = spriteMaskRect.anchoredPosition + new Vector2(-pointArrow.rect.width * 0.7f, 0) + extraPaddingArrow;
			}
			else
			{
				pointArrow.anchoredPosition = spriteMaskRect.anchoredPosition + new Vector2(pointArrow.rect.width * 0.7f, 0) + extraPaddingArrow;
			}

			// The arrow is mirrored on x when it sits right of the mask and unmirrored when it
			// sits left.
			if (pointArrow.anchoredPosition.x > spriteMaskRect.anchoredPosition.x)
			{
				pointArrow.localScale = new Vector3(-1f, 1f, 1f);
			}
			else
			{
				pointArrow.localScale = Vector3.one;
			}

			pointArrow.DOKill(false);

			yield return new WaitForEndOfFrame();

			// Kills tweens on the arrow's transform again after the frame wait, including a bounce
			// started by an overlapping run of this coroutine, so only one loop remains.
			pointArrow.DOKill(false);

			pointArrow.GetComponent<Image>().DOFade(1f, 0.2f);

			// An endless yoyo moves the arrow 8 units right and back, taking 0.3 s each way.
			pointArrow.DOAnchorPosX(pointArrow.anchoredPosition.x + 8f, 0.3f)
				.SetEase(Ease.InOutSine)
				.SetLoops(-1, DG.Tweening.LoopType.Yoyo);
		}

		/// <summary>
		/// With a transition, identical text is left alone. Different text fades out over 0.15 s,
		/// is swapped after 0.2 s, then fades back in.
		/// </summary>
		private System.Collections.IEnumerator ShowTextAnimation(string text, bool transition)
		{
			if (transition)
			{
				if (text != dialogText.text)
				{
					dialogText.DOFade(0f, 0.15f);
					yield return new WaitForSeconds(0.2f);
					dialogText.text = text;
					dialogText.DOFade(1f, 0.15f);
				}
			}
			else
			{
				dialogText.text = text;
				dialogText.DOFade(1f, 0f);
			}
		}

		/// <summary>
		/// The position is reset before the loop restarts so repeated calls don't drift; the bounce
		/// moves 6.5 units down and back, 0.3 s each way.
		/// </summary>
		private void AnimateArrow(bool show = true)
		{
			if (show)
			{
				continueArrow.GetComponent<Image>().DOFade(1f, 0.2f);
				continueArrow.anchoredPosition = continueArrowStartPosition;

				continueArrow.DOKill(false);
				continueArrow.DOAnchorPosY(continueArrowStartPosition.y - 6.5f, 0.3f)
				.SetEase(Ease.InOutSine)
				.SetLoops(-1, DG.Tweening.LoopType.Yoyo);
			}
			else
			{
				continueArrow.GetComponent<Image>().DOFade(0f, 0.1f);
			}
		}

		/// <summary>
		/// Killing canvas tweens first stops a pending Hide fade, so its completion never runs. The
		/// text panel slides in only from HIDE.
		/// </summary>
		private void ShowTween(bool mask = false)
		{
			canvasGroup.DOKill();
			canvasGroup.DOFade(1f, 0.15f);
			AnimateArrow(!mask);

			if (state == SCREEN_STATE.HIDE)
			{
				StartCoroutine(MoveTextIn());
			}

			showTime = Time.realtimeSinceStartup;
		}

		public void Hide()
		{
			// Hiding twice is a no-op; the pointer arrow is faded explicitly only in MASK state.
			if (state == SCREEN_STATE.HIDE)
			{
				return;
			}
			else if (state == SCREEN_STATE.MASK)
			{
				pointArrow.DOKill(false);
				pointArrow.GetComponent<Image>().DOFade(0f, 0.15f);
			}

			state = SCREEN_STATE.HIDE;

			// The object turns inactive only after the fade; a Show call during the fade kills it
			// first, so the overlay stays.
			canvasGroup.DOFade(0f, 0.35f).OnComplete(OnHideComplete);
			girlBig.GetComponent<RectTransform>().DOAnchorPos(girlBigOutAnchoredPosition, 0.35f);
			girlSmall.GetComponent<RectTransform>().DOAnchorPos(girlSmallOutAnchoredPosition, 0.35f);

			textBackground.DOAnchorPos(textBackgroundOutAnchoredPosition, 0.35f);

			miniGirlExtraPadding = 0f;
			extraPaddingArrow = Vector2.zero;
		}

		private void OnHideComplete()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Clicks within 0.2 s of a show are ignored; for example, after a show at t = 10.0, a
		/// click at 10.1 does nothing and a click at 10.25 runs.
		/// </summary>
		public void OnClick()
		{
			if (showTime + 0.2f > Time.realtimeSinceStartup)
			{
				return;
			}

			if (onclickCallback != null)
			{
				System.Action callback = onclickCallback;
				// Cleared before running so each callback fires at most once per Show.
				onclickCallback = null;
				callback();
			}
		}
	}
}
