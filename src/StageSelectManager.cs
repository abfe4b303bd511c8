/*
 * Runs the stage select screen and defines a falling stone. Awake finds the UI objects by path and
 * keeps them in static fields, so the button handlers can page the stage panel through static
 * calls. Start opens the page that holds the current stage, marks locked and cleared stages from
 * saved state, and fades the black cover out. The stone crushes or breaks what it hits, but only
 * while it is dropping fast.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class StageSelectManager : MonoBehaviour
{
	/// <summary>
	/// Static, so it survives scene loads: the button handlers set it before leaving, and Start
	/// reads it to pick the opening page.
	/// </summary>
	public static int stageNo = 1;

	public static GameObject stageButtonPanel;
	public static RectTransform rectTransformStageButton;

	private Image btnImage;

	public static GameObject btnStageSelectLeft;
	public static CanvasGroup canvasGroupBtnStageSelectLeft;

	public static GameObject btnStageSelectRight;
	public static CanvasGroup canvasGroupBtnStageSelectRight;

	/// <summary>
	/// Current page, from 1 to 5; each page holds twenty stages.
	/// </summary>
	public static int selectPosition = 1;

	/// <summary>
	/// True while a page tween runs; its OnComplete clears it, and scroll calls are ignored until
	/// then.
	/// </summary>
	public static bool isMove = false;
	public static Vector2 newPosition;

	public static GameObject fadeBlack;
	public static CanvasGroup canvasGroupFadeBlack;

	private void Awake()
	{
		// 解像度固定
		float origin_aspect = 9.0f / 16.0f;
		// Keeps the 9:16 visible width on other screens. For 1080x2160, 0.5/0.5625 gives about
		// 0.889, so the orthographic size grows by 1.125.
		float current_aspect = (float)Screen.width / Screen.height;
		float scaleHeight = current_aspect / origin_aspect;
		Camera camera = Camera.main;
		camera.orthographicSize *= (1.0f / scaleHeight);

		// 必要なオブジェクトを名前で検索し、取得
		stageButtonPanel = GameObject.Find("CanvasStageSelect/StageButtonPanel");
		btnStageSelectLeft = GameObject.Find("CanvasStageSelect/ButtonStageSelectLeft");
		canvasGroupBtnStageSelectLeft = btnStageSelectLeft.GetComponent<CanvasGroup>();
		btnStageSelectRight = GameObject.Find("CanvasStageSelect/ButtonStageSelectRight");
		canvasGroupBtnStageSelectRight = btnStageSelectRight.GetComponent<CanvasGroup>();
		rectTransformStageButton = stageButtonPanel.GetComponent<RectTransform>();

		fadeBlack = GameObject.Find("CanvasUIFront/ImageBlack");
		canvasGroupFadeBlack = fadeBlack.GetComponent<CanvasGroup>();
	}
	
    // Use this for initialization
	private void Start ()
	{
		// Stages 1–20 map to page 1 and 21–40 to page 2, up to page 5 for stage 81 and above. The
		// first page hides the left arrow and the last page hides the right arrow.
		if(stageNo <= 20)
		{
			selectPosition = 1;
			
			btnStageSelectLeft.SetActive(false);
			canvasGroupBtnStageSelectLeft.alpha = 0;
			btnStageSelectRight.SetActive(true);
			canvasGroupBtnStageSelectRight.alpha = 1;
		}
		else if(stageNo >= 21 && stageNo <= 40)
		{
			selectPosition = 2;

			btnStageSelectLeft.SetActive(true);
			canvasGroupBtnStageSelectLeft.alpha = 1;
			btnStageSelectRight.SetActive(true);
			canvasGroupBtnStageSelectRight.alpha = 1;

			// The panel's x falls by 1080 per page: 1080, 0, -1080 and -2160 for pages 2 to 5.
			// Page 1 keeps the scene's own placement.
			rectTransformStageButton.position = new Vector2(1080f, 140f);
		}
		else if(stageNo >= 41 && stageNo <= 60)
		{
			selectPosition = 3;

			btnStageSelectLeft.SetActive(true);
			canvasGroupBtnStageSelectLeft.alpha = 1;
			btnStageSelectRight.SetActive(true);
			canvasGroupBtnStageSelectRight.alpha = 1;

			rectTransformStageButton.position = new Vector2(0f, 140f);
		}
		else if(stageNo >= 61 && stageNo <= 80)
		{
			selectPosition = 4;

			btnStageSelectLeft.SetActive(true);
			canvasGroupBtnStageSelectLeft.alpha = 1;
			btnStageSelectRight.SetActive(true);
			canvasGroupBtnStageSelectRight.alpha = 1;

			rectTransformStageButton.position = new Vector2(-1080f, 140f);
		}
		else
		{
			selectPosition = 5;

			btnStageSelectLeft.SetActive(true);
			canvasGroupBtnStageSelectLeft.alpha = 1;
			btnStageSelectRight.SetActive(false);
			canvasGroupBtnStageSelectRight.alpha = 0;

			rectTransformStageButton.position = new Vector2(-2160f, 140f);
		}

		// Entry i belongs to ButtonStage(i+1), which must exist. A 0 adds a lock mark, a 2 adds a
		// clear mark, and any other value leaves the button bare.
		StageState stage_state = PlayerPrefsUtils.GetObject<StageState>("stage_state");

		for(int i = 0; i < stage_state.StageStateList.Length; i++)
		{
			if(stage_state.StageStateList[i] == 0) // stageLock
			{
				GameObject gameButtonStage = GameObject.Find("CanvasStageSelect/StageButtonPanel/ButtonStage" + (i + 1));

				GameObject stageLock = new GameObject("StageClear");
				// The mark is placed at the button's world position before parenting. SetParent
				// keeps the world position by default, so the mark stays on the button.
				stageLock.transform.position = gameButtonStage.transform.position;
				RectTransform rectTransformStageLock = stageLock.AddComponent<RectTransform>();
				rectTransformStageLock.sizeDelta = new Vector2(150f, 150f);
				Image imageStageLock = stageLock.AddComponent<Image>();
				imageStageLock.sprite = Resources.Load<Sprite>("Sprites/stageLock");
				stageLock.transform.SetParent(gameButtonStage.transform);
			}

			if(stage_state.StageStateList[i] == 2) // stageClear
			{
				GameObject gameButtonStage = GameObject.Find("CanvasStageSelect/StageButtonPanel/ButtonStage" + (i + 1));

				GameObject stageClear = new GameObject("StageClear");
				stageClear.transform.position = gameButtonStage.transform.position;
				RectTransform rectTransformStageClear = stageClear.AddComponent<RectTransform>();
				rectTransformStageClear.sizeDelta = new Vector2(150f, 150f);
				Image imageStageClear = stageClear.AddComponent<Image>();
				imageStageClear.sprite = Resources.Load<Sprite>("Sprites/stageClear");
				stageClear.transform.SetParent(gameButtonStage.transform);
			}
		}

		// Reverses the black cover that the scene-change handlers fade in, and deactivates it once
		// it is transparent.
		canvasGroupFadeBlack.DOFade(0, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
		{
			fadeBlack.SetActive(false);
		});
	}
	
	public static void MoveRightScroll()
	{
		// Ignored while a page tween runs, because the target is computed from the panel's current
		// x and a mid-tween value would land between pages.
		if(isMove)
		{
			return;
		}

		if(selectPosition >= 5)
		{
			return;
		}

		isMove = true;
		selectPosition = selectPosition + 1;

		rectTransformStageButton.DOAnchorPosX(rectTransformStageButton.position.x - 1080f, 1).SetEase(Ease.InOutSine).OnComplete(() =>
		{
			isMove = false;
		});

		// On reaching page 5, the right arrow fades out with a punch and is deactivated when the
		// fade ends. The bound check then rejects further right presses.
		if(selectPosition >= 5)
		{
			Sequence mySequenceRight = DOTween.Sequence();

			mySequenceRight.Append(canvasGroupBtnStageSelectRight.DOFade(0, 0.5f).SetEase(Ease.OutCirc));
			mySequenceRight.Join(btnStageSelectRight.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0f), 0.5f, 1, 0f).SetEase(Ease.InOutSine));

			mySequenceRight.OnComplete(() =>
			{
				btnStageSelectRight.SetActive(false);
			});

			Effect.splashFade(btnStageSelectRight);
		}
		else
		{
			// Leaving page 1 brings back the hidden left arrow, which fades up from the zero alpha
			// set in Start.
			if(btnStageSelectLeft.activeSelf == false)
			{
				btnStageSelectLeft.SetActive(true);
				canvasGroupBtnStageSelectLeft.DOFade(1, 0.5f).SetEase(Ease.OutCirc);
			}

			Effect.splash(btnStageSelectRight);
		}

		btnStageSelectRight.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0f), 0.5f, 1, 0f).SetEase(Ease.InOutSine);
	}

	/// <summary>
	/// Mirrors MoveRightScroll: it stops at page 1 and slides the panel 1080 to the right. It hides
	/// the left arrow on reaching page 1 and restores the right arrow when leaving page 5.
	/// </summary>
	public static void MoveLeftScroll()
	{
		if(isMove)
		{
			return;
		}

		if(selectPosition <= 1)
		{
			return;
		}

		isMove = true;
		selectPosition = selectPosition - 1;

		rectTransformStageButton.DOAnchorPosX(rectTransformStageButton.position.x + 1080f, 1).SetEase(Ease.InOutSine).OnComplete(() =>
		{
			isMove = false;
		});

		if(selectPosition <= 1)
		{
			Sequence mySequenceLeft = DOTween.Sequence();

			mySequenceLeft.Append(canvasGroupBtnStageSelectLeft.DOFade(0, 0.5f).SetEase(Ease.OutCirc));
			mySequenceLeft.Join(btnStageSelectLeft.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0f), 0.5f, 1, 0f).SetEase(Ease.InOutSine));

			mySequenceLeft.OnComplete(() =>
			{
				btnStageSelectLeft.SetActive(false);
			});

			Effect.splashFade(btnStageSelectLeft);
		}
		else
		{
			if(btnStageSelectRight.activeSelf == false)
			{
				btnStageSelectRight.SetActive(true);
				canvasGroupBtnStageSelectRight.DOFade(1, 0.5f).SetEase(Ease.OutCirc);
			}

			Effect.splash(btnStageSelectLeft);
		}

		btnStageSelectLeft.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0f), 0.5f, 1, 0f).SetEase(Ease.InOutSine);
	}
}

[RequireComponent(typeof(Rigidbody2D), typeof(BoxCollider2D))]
public class Stone : MonoBehaviour {

	private Rigidbody2D objectRigidbody;
	private bool isFall;

	private void Start()
	{
		objectRigidbody = GetComponent<Rigidbody2D>();
	}

	private void FixedUpdate()
	{
		if(!isFall)
		{
			// Falling begins once downward speed reaches 150, and the flag holds anywhere between
			// -150 and 0. For example, a velocity of -200 sets it, and landing at 0 clears it.
			if(objectRigidbody.velocity.y <= -150f)
			{
				isFall = true;
			}
		}

		if(isFall)
		{
			if(objectRigidbody.velocity.y >= 0f)
			{
				isFall = false;
			}
		}
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		// Collision callbacks come from the physics step after FixedUpdate, so the flag still
		// reflects the drop speed from before the impact. Slow contacts do nothing.
		if(isFall)
		{
			if(coll.gameObject.tag == "Player")
			{
				coll.gameObject.GetComponent<Character>().PressAction();
			}
			else if(coll.gameObject.tag == "Bottle")
			{
				coll.gameObject.GetComponent<Bottle>().DestroyAction(0f);
			}
			else if(coll.gameObject.tag == "Bomb")
			{
				coll.gameObject.GetComponent<Bomb>().DestroyAction();
			}
			else
			{
				// Any other surface hit while falling only plays sound effect 6.
				SoundManager.Instance.PlaySE(6);
			}
		}
	}
}
