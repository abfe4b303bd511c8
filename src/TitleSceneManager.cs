/*
 * Runs the title screen. Awake finds the UI objects by path and keeps them in static fields for
 * TitleSceneButtonManager. On the first launch Start saves the stage states (stage 1 open, the rest
 * locked) and the sound settings (both full); it then sets the saved volumes, plays BGM 0, hides the
 * sound settings panel and fades the black cover out. A tap while the panel is hidden fades the
 * cover in and loads the stage select screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class TitleSceneManager : MonoBehaviour
{
	public static GameObject btnRecommend;

	public static bool isSettingDisplay = false;
	public static GameObject soundSettingPanel;
	public static CanvasGroup canvasGroupSoundSetting;

	public static GameObject fadeBlack;
	public static CanvasGroup canvasGroupFadeBlack;

	private void Awake()
	{
		// 解像度固定
		float origin_aspect = 9.0f / 16.0f;
		float current_aspect = (float)Screen.width / Screen.height;
		float scaleHeight = current_aspect / origin_aspect;
		Camera camera = Camera.main;
		camera.orthographicSize *= (1.0f / scaleHeight);

		// 必要なオブジェクトを名前で検索し、取得
		btnRecommend = GameObject.Find("CanvasTitle/BtnRecommend");
		soundSettingPanel = GameObject.Find("CanvasUIFront/PanelSoundSetting");
		canvasGroupSoundSetting = soundSettingPanel.GetComponent<CanvasGroup>();
		isSettingDisplay = false;

		fadeBlack = GameObject.Find("CanvasUIFront/ImageBlack");
		canvasGroupFadeBlack = fadeBlack.GetComponent<CanvasGroup>();
	}

	private void Start()
	{
		// 初回起動時はステージ状態と音量設定を作成
		if(!PlayerPrefs.HasKey("stage_state"))
		{
			StageState stageState = new StageState();
			stageState.StageStateList = new int[100];
			stageState.StageStateList[0] = 1;
			PlayerPrefsUtils.SetObject<StageState>("stage_state", stageState);
		}

		if(!PlayerPrefs.HasKey("game_setting"))
		{
			GameSetting newSetting = new GameSetting();
			newSetting.SE = 1.0f;
			newSetting.BGM = 1.0f;
			PlayerPrefsUtils.SetObject<GameSetting>("game_setting", newSetting);
		}

		GameSetting gameSetting = PlayerPrefsUtils.GetObject<GameSetting>("game_setting");
		SoundManager.volume.BGM = gameSetting.BGM;
		SoundManager.volume.SE = gameSetting.SE;
		SoundManager.Instance.PlayBGM(0);//BGMを再生

		// 設定パネルを非表示
		canvasGroupSoundSetting.alpha = 0;
		soundSettingPanel.SetActive(false);

		//暗転をフェードアウト
		canvasGroupFadeBlack.DOFade(0, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
		{
			fadeBlack.SetActive(false);
		});
	}

	private void Update()
	{
		// 暗転中と設定パネル表示中はタップを受け付けない
		if(Input.GetMouseButtonDown(0) && !isSettingDisplay && !fadeBlack.activeSelf)
		{
			fadeBlack.SetActive(true);
			canvasGroupFadeBlack.DOFade(1, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
			{
				SceneManager.LoadScene("StageSelectScene");
			});
		}
	}
}
