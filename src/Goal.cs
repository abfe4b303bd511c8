/*
 * Ends a stage when a Player-tagged object collides with the goal. It sets
 * GameSceneManager.isClear to stop input, updates and saves the stage_state entries for this stage
 * and the next, plays a jump-and-spin animation before destroying itself, and calls
 * Character.GoalAction. Delayed DOTween sequences then show the clear text, play a sound and open
 * the result panel through GameSceneManager's static fields. DestroyAction is a separate fade-out
 * removal.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider2D))]
public class Goal : MonoBehaviour
{
	void OnCollisionEnter2D(Collision2D coll) {
		// 当たった相手にPlayerタグが付いているなら
		if (coll.gameObject.CompareTag("Player"))
		{
			GameSceneManager.isClear = true;

			// StageSelectManager用変数のセット
			StageState stageState = PlayerPrefsUtils.GetObject<StageState>("stage_state");

			// Sets this stage's entry to 2 and raises the next stage's entry from 0 to 1; for
			// stage 5 these are index 4 and index 5. On the last stage the length check skips the
			// second step.
			stageState.StageStateList[StageSelectManager.stageNo - 1] = 2;
			if(StageSelectManager.stageNo < stageState.StageStateList.Length){
				if(stageState.StageStateList[StageSelectManager.stageNo] == 0){
					stageState.StageStateList[StageSelectManager.stageNo] = 1;
				}
			}

			// データセーブ
			PlayerPrefsUtils.SetObject<StageState>("stage_state", stageState);

			// 当たり判定非表示
			gameObject.GetComponent<BoxCollider2D>().enabled = false;
			gameObject.GetComponent<Rigidbody2D>().gravityScale = 0f;
			
			//ゴール演出
			Sequence sequence = DOTween.Sequence();
			sequence.Append(gameObject.transform.DOJump(
					new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + 20)
					, 300, 1, 2f).SetEase(Ease.InOutSine));
			
			sequence.Join(gameObject.transform.DORotate(
					new Vector3(0, 0, 360), 2f, RotateMode.FastBeyond360));
			
			sequence.Join(gameObject.transform.DOScale(0.8f, 2f).SetEase(Ease.Linear));

			sequence.OnComplete(() => {

				Destroy(gameObject);
			});
			// 当たった相手からプレイヤーのスクリプトを取ってくる
			// そして、プレイヤーのスクリプトの関数を呼び出す
			coll.gameObject.GetComponent<Character>().GoalAction();


			GameSceneManager.resultImage.sprite = Resources.Load<Sprite>("Sprites/textStageClear");

			// Empty sequences with a delay act as timers. The text appears at 2.5 s and the sound
			// plays at 2.5 s, after the 2 s goal animation, and the panel opens at 3.5 s.
			Sequence sequenceResultStageClear = DOTween.Sequence();
			sequenceResultStageClear.SetDelay(2.5f);
			sequenceResultStageClear.Append(GameSceneManager.resultImage.DOFade(1f, 1f).SetEase(Ease.OutCirc));
			sequenceResultStageClear.Join(GameSceneManager.resultImage.transform.DOScale(1, 1f).SetEase(Ease.OutCirc));

			Sequence sequenceSound = DOTween.Sequence();
			sequenceSound.SetDelay(2.5f);
			sequenceSound.OnComplete(() => {
				SoundManager.Instance.PlaySE(2);
			});

			Sequence sequenceResultMenu = DOTween.Sequence();
			sequenceResultMenu.SetDelay(3.5f);
			sequenceResultMenu.OnComplete(() => {
				GameSceneManager.resultPanel.SetActive(true);
				GameObject btnResult = GameObject.Find("CanvasGame/PanelResult/ButtonResult");
				btnResult.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/btnNextStage");
				GameSceneManager.canvasGroupResult.DOFade(1f, 0.5f).SetEase(Ease.Linear);
			});
		}
	}

	/// <summary>
	/// Waits 0.2 s, fades the sprite out over 0.45 s, and then destroys the object, about 0.65 s in
	/// total.
	/// </summary>
	public void DestroyAction(){
	    Sequence sequence = DOTween.Sequence();
	    sequence.AppendInterval(0.2f);
	    sequence.Append(gameObject.GetComponent<SpriteRenderer>().DOFade(0, 0.45f).SetEase(Ease.InSine));
	    sequence.OnComplete(() => {
			Destroy(gameObject);
		});
	}

}
