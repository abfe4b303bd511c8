/*
 * Handles the title screen's button clicks: opening an external page, and opening, changing and
 * closing the sound settings panel. Each handler plays the same SE, runs a DOTween punch-scale on
 * the pressed button and calls Effect.splash on it. Panel state lives in static members of
 * TitleSceneManager: the panel object, its CanvasGroup used for fading, and the isSettingDisplay
 * flag. A volume level maps to one of five buttons, Vol5 for 1.0 down to Vol1 for anything
 * unmatched. The chosen level goes to SoundManager.volume and is saved in a GameSetting under the
 * game_setting key, which OnClickSoundSetting reads back to highlight the current buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Keeps no state of its own: every call finds buttons by scene path with GameObject.Find or reads
/// static TitleSceneManager fields. GameObject.Find only returns active objects, so the volume
/// handlers work only while OnClickSoundSetting has left the panel active.
/// </summary>
public class TitleSceneButtonManager : MonoBehaviour {

	/// <summary>
	/// 「おすすめ」ボタンが押されたら呼ばれる関数
	/// </summary>
	public void OnClickRecommend() {
		SoundManager.Instance.PlaySE(1);
		// The punch is 0.3 in x and y over 0.5 s, with vibrato 1 and elasticity 0. The URL is
		// opened only in OnComplete, so the animation plays out before the external page opens.
		TitleSceneManager.btnRecommend.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0), 0.5f, 1, 0).SetEase(Ease.InOutSine).OnComplete(() => 
		{
			Application.OpenURL(@"itms-apps://itunes.apple.com/developer/sample-developer/id000000000");
		});
		// Runs as soon as the tween starts, not when it ends, so the splash and the punch play
		// together.
		Effect.splash(TitleSceneManager.btnRecommend);
	}

	/// <summary>
	/// 「サウンド設定」ボタンが押されたら呼ばれる関数
	/// </summary>
	public void OnClickSoundSetting() {
		// Shows the panel, restores the highlighted SE and BGM buttons from the saved setting,
		// then fades the panel's CanvasGroup to alpha 1 over 0.5 s with a linear ease.
		SoundManager.Instance.PlaySE(1);

		// Found by scene path on each click. If the path does not match an active object, Find
		// returns null and the next line throws.
		GameObject objBtnSoundSetting = GameObject.Find ("CanvasTitle/BtnSound");
		objBtnSoundSetting.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0), 0.5f, 1, 0).SetEase(Ease.InOutSine);
		Effect.splash(objBtnSoundSetting);

		// 設定パネルを表示
		TitleSceneManager.isSettingDisplay = true;
		// The panel must be active before the Find calls below, because GameObject.Find skips
		// inactive objects. Moving this line after them would leave objVolBtn null.
		TitleSceneManager.soundSettingPanel.SetActive (true);

		// 設定情報をファイルから取得
		GameSetting gameSetting = PlayerPrefsUtils.GetObject<GameSetting>("game_setting");

		// 音量ボタン SE
		GameObject objVolBtn = null;
		// The stored SE level picks a button. A value of 1.0 or more gives Vol5. Exactly 0.75
		// gives Vol4, exactly 0.5 gives Vol3 and exactly 0.25 gives Vol2. Any other value, such as
		// 0, a negative or 0.6, falls to Vol1. The middle buttons match only on exact float
		// equality, so stored values must be the same floats the buttons pass in.
		if (gameSetting.SE >= 1.0f) {
			objVolBtn = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnSeVol5");
		} else if (gameSetting.SE == 0.75f) {
			objVolBtn = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnSeVol4");
		} else if (gameSetting.SE == 0.5f) {
			objVolBtn = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnSeVol3");
		} else if (gameSetting.SE == 0.25f) {
			objVolBtn = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnSeVol2");
		} else {
			objVolBtn = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnSeVol1");
		} 
		Image songSettingBtnSE = objVolBtn.GetComponent<Image> ();
		// Only the matched button gets the On sprite here; the other four keep whatever sprite
		// they already show. The sprite loaded from Resources is instantiated as a new copy each
		// time.
		songSettingBtnSE.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOn"));

		// 音量ボタン BGM
		objVolBtn = null;
		// The same five-way mapping as for SE, applied to the stored BGM level.
		if (gameSetting.BGM >= 1.0f) {
			objVolBtn = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnBgmVol5");
		} else if (gameSetting.BGM == 0.75f) {
			objVolBtn = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnBgmVol4");
		} else if (gameSetting.BGM == 0.5f) {
			objVolBtn = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnBgmVol3");
		} else if (gameSetting.BGM == 0.25f) {
			objVolBtn = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnBgmVol2");
		} else {
			objVolBtn = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnBgmVol1");
		} 
		Image songSettingBtnBGM = objVolBtn.GetComponent<Image> ();
		songSettingBtnBGM.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOn"));

		// フェードイン
		TitleSceneManager.canvasGroupSoundSetting.DOFade (1.0f, 0.5f).SetEase (Ease.Linear);
	}

	/// <summary>
	/// サウンド設定 BGMボタンが押されたら呼ばれる関数
	/// </summary>
	public void OnClickChangeBgmVol(float vol) {
		// vol is the argument bound to the pressed button. The chain below sets one button's
		// sprite to On and the other four to Off, so exactly one of the five shows as selected.
		SoundManager.Instance.PlaySE(1);

		// ボタンの表現を変更
		GameObject objBGMVol1 = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnBgmVol1");
		GameObject objBGMVol2 = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnBgmVol2");
		GameObject objBGMVol3 = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnBgmVol3");
		GameObject objBGMVol4 = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnBgmVol4");
		GameObject objBGMVol5 = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnBgmVol5");
		// Branch order matters: the >= test catches 1.0 and anything above it first, and 0.75, 0.5
		// and 0.25 need exact equality. Everything else, including 0, lands in the last branch.
		// For example, vol 0.5 gives Vol3 the On sprite, sets Vol1, Vol2, Vol4 and Vol5 to Off,
		// and punches and splashes Vol3.
		if (vol >= 1.0f) {
			Image imgBtn = objBGMVol1.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol2.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol3.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol4.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol5.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOn"));
			// Only the newly selected button is punched and splashed.
			objBGMVol5.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0), 0.5f, 1, 0).SetEase(Ease.InOutSine);
			Effect.splash(objBGMVol5);
		} else if(vol == 0.75f) {
			Image imgBtn = objBGMVol1.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol2.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol3.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol4.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOn"));
			imgBtn = objBGMVol5.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			objBGMVol4.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0), 0.5f, 1, 0).SetEase(Ease.InOutSine);
			Effect.splash(objBGMVol4);
		} else if(vol == 0.5f) {
			Image imgBtn = objBGMVol1.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol2.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol3.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOn"));
			imgBtn = objBGMVol4.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol5.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			objBGMVol3.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0), 0.5f, 1, 0).SetEase(Ease.InOutSine);
			Effect.splash(objBGMVol3);
		} else if(vol == 0.25f) {
			Image imgBtn = objBGMVol1.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol2.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOn"));
			imgBtn = objBGMVol3.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol4.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol5.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			objBGMVol2.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0), 0.5f, 1, 0).SetEase(Ease.InOutSine);
			Effect.splash(objBGMVol2);
		} else {
			Image imgBtn = objBGMVol1.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOn"));
			imgBtn = objBGMVol2.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol3.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol4.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objBGMVol5.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			objBGMVol1.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0), 0.5f, 1, 0).SetEase(Ease.InOutSine);
			Effect.splash(objBGMVol1);
		}

		// サウンド音量をセット
		SoundManager.volume.BGM = vol;

		// 音量設定をファイルにセーブ
		GameSetting gameSetting = PlayerPrefsUtils.GetObject<GameSetting>("game_setting");
		// The setting is read again from storage and only BGM is changed, so the SE value read
		// with it is written back as it was.
		gameSetting.BGM = vol;
		// SoundManager.volume.BGM was already set above, so the new level is in effect apart from
		// this save. The saved copy is what OnClickSoundSetting reads the next time the panel
		// opens.
		PlayerPrefsUtils.SetObject<GameSetting>("game_setting", gameSetting);
	}

	/// <summary>
	/// サウンド設定 SEボタンが押されたら呼ばれる関数
	/// </summary>
	public void OnClickChangeSeVol(float vol) {
		// Mirrors OnClickChangeBgmVol for the BtnSeVol buttons and SoundManager.volume.SE, with
		// the same mapping from level to button.
		SoundManager.Instance.PlaySE(1);

		// ボタンの表現を変更
		GameObject objSeVol1 = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnSeVol1");
		GameObject objSeVol2 = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnSeVol2");
		GameObject objSeVol3 = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnSeVol3");
		GameObject objSeVol4 = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnSeVol4");
		GameObject objSeVol5 = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnSeVol5");
		// For example, vol 0.25 reaches the fourth branch: Vol2 gets the On sprite, the rest Off,
		// and Vol2 is punched. A vol of 0.3 would reach the last branch and select Vol1.
		if (vol >= 1.0f) {
			Image imgBtn = objSeVol1.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol2.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol3.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol4.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol5.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOn"));
			objSeVol5.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0), 0.5f, 1, 0).SetEase(Ease.InOutSine);
			// The punch and splash go only to the button matching the new level.
			Effect.splash(objSeVol5);
		} else if(vol == 0.75f) {
			Image imgBtn = objSeVol1.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol2.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol3.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol4.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOn"));
			imgBtn = objSeVol5.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			objSeVol4.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0), 0.5f, 1, 0).SetEase(Ease.InOutSine);
			Effect.splash(objSeVol4);
		} else if(vol == 0.5f) {
			Image imgBtn = objSeVol1.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol2.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol3.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOn"));
			imgBtn = objSeVol4.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol5.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			objSeVol3.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0), 0.5f, 1, 0).SetEase(Ease.InOutSine);
			Effect.splash(objSeVol3);
		} else if(vol == 0.25f) {
			Image imgBtn = objSeVol1.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol2.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOn"));
			imgBtn = objSeVol3.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol4.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol5.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			objSeVol2.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0), 0.5f, 1, 0).SetEase(Ease.InOutSine);
			Effect.splash(objSeVol2);
		} else {
			Image imgBtn = objSeVol1.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOn"));
			imgBtn = objSeVol2.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol3.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol4.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			imgBtn = objSeVol5.GetComponent<Image> ();
			imgBtn.sprite = GameObject.Instantiate<Sprite> (Resources.Load<Sprite>("Sprites/btnSoundVolOff"));
			objSeVol1.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0), 0.5f, 1, 0).SetEase(Ease.InOutSine);
			Effect.splash(objSeVol1);
		}

		// サウンド音量をセット
		SoundManager.volume.SE = vol;

		// 音量設定をファイルにセーブ
		GameSetting gameSetting = PlayerPrefsUtils.GetObject<GameSetting>("game_setting");
		// Only SE changes on the freshly read setting, so its BGM value is saved back unchanged.
		gameSetting.SE = vol;
		PlayerPrefsUtils.SetObject<GameSetting>("game_setting", gameSetting);
	}

	/// <summary>
	/// サウンド設定 戻るボタンが押されたら呼ばれる関数
	/// </summary>
	public void OnClickSoundSettingResume() {
		// Closes the panel. The fade runs first and the panel is hidden only when the fade ends.
		SoundManager.Instance.PlaySE(1);

		// ボタンが押された演出
		GameObject objSoundSetting = GameObject.Find ("CanvasUIFront/PanelSoundSetting/BtnResume");
		// The punch and splash start together with the fade below, not before it.
		objSoundSetting.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0), 0.5f, 1, 0).SetEase(Ease.InOutSine);
		Effect.splash(objSoundSetting);

		// フェードアウト
		TitleSceneManager.canvasGroupSoundSetting.DOFade (0.0f, 0.5f).SetEase (Ease.Linear).OnComplete(() => {
			// 設定パネルを非表示
			TitleSceneManager.isSettingDisplay = false;
			// Clearing isSettingDisplay and deactivating the panel wait until the 0.5 s fade
			// reaches alpha 0. The panel stays visible and the flag stays true while it fades;
			// deactivating earlier would cut the fade off.
			TitleSceneManager.soundSettingPanel.SetActive (false);

		});
	}
}
