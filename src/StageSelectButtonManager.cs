/*
 * Handles the stage select buttons, each of which first plays click sound 1. Arrow presses page
 * the stage panel through StageSelectManager's static methods. Scene changes punch and splash the
 * pressed button, fade the shared black cover in, and load the next scene once the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class StageSelectButtonManager : MonoBehaviour
{
	public void OnClickGoTitleScene()
	{
		SoundManager.Instance.PlaySE(1);

		// Resetting the static stage number makes the select screen open on its first page next
		// time.
		StageSelectManager.stageNo = 1;

		GameObject gameButtonStageSelectBack = GameObject.Find("CanvasStageSelect/ButtonStageSelectBack");

		gameButtonStageSelectBack.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0f), 0.5f, 1, 0f).SetEase(Ease.InOutSine);
		Effect.splash(gameButtonStageSelectBack);

		StageSelectManager.fadeBlack.SetActive(true);
		StageSelectManager.canvasGroupFadeBlack.DOFade(1, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
		{
			SceneManager.LoadScene("TitleScene");
		});
	}

	public void OnClickGoGameScene(int selectStageNo)
	{
		SoundManager.Instance.PlaySE(1);

		StageState stage_state = PlayerPrefsUtils.GetObject<StageState>("stage_state");

		// Saved entries start at zero, so stage 5 reads entry 4. A 0 marks the stage locked, and
		// the press does nothing beyond the sound.
		if(stage_state.StageStateList[selectStageNo - 1] == 0)
		{
			return;
		}

		StageSelectManager.stageNo = selectStageNo;

		GameObject gameButtonStage = GameObject.Find("CanvasStageSelect/StageButtonPanel/ButtonStage" + selectStageNo.ToString());

		gameButtonStage.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0f), 0.5f, 1, 0f).SetEase(Ease.InOutSine);
		Effect.splash(gameButtonStage);

		// The cover must be active before its alpha can be seen rising; StageSelectManager.Start
		// later fades it back out.
		StageSelectManager.fadeBlack.SetActive(true);
		StageSelectManager.canvasGroupFadeBlack.DOFade(1, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
		{
			SceneManager.LoadScene("GameScene");
		});
	}

	public void OnClickStageSelectLeft()
	{
		SoundManager.Instance.PlaySE(1);

		StageSelectManager.MoveLeftScroll();
	}
	
	public void OnClickStageSelectRight()
	{
		SoundManager.Instance.PlaySE(1);

		StageSelectManager.MoveRightScroll();
	}
}
