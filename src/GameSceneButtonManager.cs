/*
 * Handles the buttons on the game screen's pause panel, result panel and reward ad. Most handlers
 * play sound effect 1, update the static pause flag on GameSceneManager, and punch-scale and
 * splash the pressed button. They then either fade the pause panel in or out, or fade the screen
 * to black and load a scene once that fade completes. Stage progress is the "stage_state" object
 * kept in PlayerPrefs and indexed by StageSelectManager.stageNo. The pause panel offers the reward
 * ad only while the current stage's entry is 0, and finishing the ad sets that entry to 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameSceneButtonManager : MonoBehaviour {
	public void OnClickGamePause()
	{
		SoundManager.Instance.PlaySE (1);

		GameSceneManager.isPause = true;

		GameObject go = GameObject.Find ("CanvasGame/ButtonGamePause");
		go.transform.DOPunchScale( new Vector3( 0.3f, 0.3f, 0f ), 0.5f, 1, 0 ).SetEase(Ease.InOutSine);
		Effect.splash (go);

		// The panel is activated before its canvas group fades to alpha 1, so the fade-in is
		// visible.
		GameSceneManager.pausePanel.SetActive (true);
		
		GameSceneManager.canvasGroupPause.DOFade( 1, 0.5f ).SetEase(Ease.Linear);

		Sequence seq = DOTween.Sequence();
		seq.Append( GameSceneManager.canvasGroupStageNo.DOFade( 1, 0.5f ).SetEase(Ease.Linear) );

		StageState stageState = PlayerPrefsUtils.GetObject<StageState>("stage_state");
		// The length check comes before indexing, so a stage number past the saved list hides the
		// reward button instead of throwing.
		if (StageSelectManager.stageNo < stageState.StageStateList.Length 
			&& stageState.StageStateList [StageSelectManager.stageNo] == 0) {
			if (CanMovieReward ()) {
				GameSceneManager.btnPauseReward.SetActive(true);
			} else {
				GameSceneManager.btnPauseReward.SetActive(false);
			}
		} else {
			GameSceneManager.btnPauseReward.SetActive (false);
		}
	}

	public void OnClickGameResume()
	{
		SoundManager.Instance.PlaySE (1);

		GameSceneManager.isPause = false;
		
		// The next-stage button is revealed by onFinishPlaying, and resuming hides it again.
		GameSceneManager.btnNextStage.SetActive(false);

		GameObject go = GameObject.Find ("CanvasGame/PanelPause/ButtonPauseResume");
		go.transform.DOPunchScale( new Vector3( 0.3f, 0.3f, 0f ), 0.5f, 1, 0 ).SetEase(Ease.InOutSine);
		Effect.splash (go);

		// The panel is deactivated only in OnComplete, so it stays visible for the whole fade-out.
		GameSceneManager.canvasGroupPause.DOFade ( 0, 0.5f ).SetEase (Ease.Linear)
		.OnComplete (delegate {
			GameSceneManager.pausePanel.SetActive( false );
		});
		
		Sequence seq = DOTween.Sequence();
		seq.Append( GameSceneManager.canvasGroupStageNo.DOFade( 0, 0.5f ).SetEase(Ease.Linear) );
	}

	public void OnClickGameResult()
	{
		SoundManager.Instance.PlaySE (1);

		GameSceneManager.isPause = false;

		GameObject go = GameObject.Find ("CanvasGame/PanelResult/ButtonResult");
		go.transform.DOPunchScale( new Vector3( 0.3f, 0.3f, 0f ), 0.5f, 1, 0 ).SetEase(Ease.InOutSine);
		Effect.splash (go);

		GameSceneManager.fadeBlack.SetActive (true);

		// The scene loads only after the black fade finishes. On a clear with stageNo 3 and a list
		// length of 10, stageNo becomes 4 and GameScene reloads on that stage. If stageNo is not
		// below the length, the game goes to stage select. Without a clear, the same stage
		// reloads.
		GameSceneManager.canvasGroupFadeBlack.DOFade ( 1, 0.5f ).SetEase (Ease.Linear)
		.OnComplete (delegate {
			if(GameSceneManager.isClear){
				StageState stageState = PlayerPrefsUtils.GetObject<StageState>("stage_state");
				if(StageSelectManager.stageNo < stageState.StageStateList.Length){
					StageSelectManager.stageNo += 1;
					SceneManager.LoadScene("GameScene");
				}else{
					SceneManager.LoadScene("StageSelectScene");
				}
			}else{
				SceneManager.LoadScene("GameScene");
			}
		});
	}

	public void OnClickGameRetry()
	{
		SoundManager.Instance.PlaySE (1);

		GameSceneManager.isPause = false;

		GameObject go = GameObject.Find ("CanvasGame/PanelPause/ButtonPauseRetry");
		go.transform.DOPunchScale( new Vector3( 0.3f, 0.3f, 0f ), 0.5f, 1, 0 ).SetEase(Ease.InOutSine);
		Effect.splash (go);

		GameSceneManager.fadeBlack.SetActive (true);

		GameSceneManager.canvasGroupFadeBlack.DOFade ( 1, 0.5f ).SetEase (Ease.Linear)
		.OnComplete (delegate {
			SceneManager.LoadScene("GameScene");
		});

		// ゲーム中リトライの場合、アドフリくんのインタースティシャルを再生する
		GameObject player = GameObject.Find ("CanvasGame/Player");
		if (player != null) {
			player.GetComponent<Character> ().ShowAdfurikunIntersAd (0, 0.3f);
		}
	}

	public void OnClickGameNextStage()
	{
		SoundManager.Instance.PlaySE (1);

		GameSceneManager.isPause = false;

		GameObject go = GameSceneManager.btnNextStage;
		go.transform.DOPunchScale( new Vector3( 0.3f, 0.3f, 0f ), 0.5f, 1, 0 ).SetEase(Ease.InOutSine);
		Effect.splash (go);

		GameSceneManager.fadeBlack.SetActive (true);

		GameSceneManager.canvasGroupFadeBlack.DOFade ( 1, 0.5f ).SetEase (Ease.Linear)
		.OnComplete (delegate {
			StageState stageState = PlayerPrefsUtils.GetObject<StageState>("stage_state");
			// This follows the same advance-or-return rule as the clear branch of
			// OnClickGameResult.
			if(StageSelectManager.stageNo < stageState.StageStateList.Length){
				StageSelectManager.stageNo += 1;
				SceneManager.LoadScene("GameScene");
			}else{
				SceneManager.LoadScene("StageSelectScene");
			}
		});
	}

	public void OnClickGoStageSelectScene(int uiPanelNo)
	{
		SoundManager.Instance.PlaySE (1);

		GameSceneManager.isPause = false;

		GameObject go = null;

		// A uiPanelNo of 1 selects the pause panel's button, and any other value selects the
		// result panel's button.
		if (uiPanelNo == 1) {
			go = GameObject.Find ("CanvasGame/PanelPause/ButtonPauseStageSelect");
			go.transform.DOPunchScale (new Vector3 (0.3f, 0.3f, 0f), 0.5f, 1, 0).SetEase (Ease.InOutSine);
		} else {
			go = GameObject.Find ("CanvasGame/PanelResult/ButtonResultStageSelect");
			go.transform.DOPunchScale (new Vector3 (0.3f, 0.3f, 0f), 0.5f, 1, 0).SetEase (Ease.InOutSine);
		}

		Effect.splash (go);

		GameSceneManager.fadeBlack.SetActive (true);

		GameSceneManager.canvasGroupFadeBlack.DOFade ( 1, 0.5f ).SetEase (Ease.Linear)
		.OnComplete (delegate {
			SceneManager.LoadScene("StageSelectScene");
		});
	}

	public void OnClickReward()
	{
		GameObject movieRewardUtility = GameObject.Find ("AdfurikunMovieRewardUtility");
		// If the utility object or its component is missing, the method returns before hiding any
		// buttons.
		if(movieRewardUtility == null){
			return;
		}
		
		AdfurikunMovieRewardUtility movieReward = movieRewardUtility.GetComponent<AdfurikunMovieRewardUtility>();
		if(movieReward == null){
			return;
		}
		
		// Both reward buttons are hidden before playback starts, so the ad cannot be requested
		// twice from the same screen.
		GameSceneManager.btnResultReward.SetActive (false);
		GameSceneManager.btnPauseReward.SetActive (false);
		
		// The four callbacks are reassigned on every tap, replacing whatever handlers the
		// component held before.
		movieReward.onStartPlaying = onStartPlaying;
		movieReward.onFinishPlaying = onFinishPlaying;
		movieReward.onFailedPlaying = onFailedPlaying;
		movieReward.onCloseAd = onCloseAd;
		
		movieReward.playMovieReward();
	}
	
	public bool CanMovieReward()
	{
		GameObject movieRewardUtility = GameObject.Find ("AdfurikunMovieRewardUtility");
		if(movieRewardUtility == null){
			return false;
		}
		
		AdfurikunMovieRewardUtility movieReward = movieRewardUtility.GetComponent<AdfurikunMovieRewardUtility>();
		if(movieReward == null){
			return false;
		}
		
		// The method returns true only when the object and the component both exist and the
		// component reports a prepared ad.
		return movieReward.isPreparedMovieReward();
	}
	
	private void onStartPlaying(string appId, string adnetworkKey) {
		// The music stopped here is restarted in onCloseAd.
		SoundManager.Instance.StopBGM ();
	}
	
	private void onFinishPlaying(string appId, string adnetworkKey) {
		StageState stageState = PlayerPrefsUtils.GetObject<StageState>("stage_state");
		
		// The entry is written only if it is in range and still 0. A repeated finish callback
		// therefore saves nothing and changes nothing.
		if (StageSelectManager.stageNo < stageState.StageStateList.Length 
			&& stageState.StageStateList [StageSelectManager.stageNo] == 0) {
			stageState.StageStateList [StageSelectManager.stageNo] = 1;
			
			PlayerPrefsUtils.SetObject<StageState>("stage_state", stageState);
			
			GameSceneManager.btnNextStage.SetActive( true );
		}
	}
	
	private void onFailedPlaying(string appId, string adnetworkKey) {
	}
	
	private void onCloseAd(string appId, string adnetworkKey) {
		SoundManager.Instance.PlayBGM (1);
	}
}
