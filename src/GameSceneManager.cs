/*
 * Runs the puzzle stage scene. On Awake it fits the orthographic camera to the screen's aspect,
 * finds the UI objects, hides the panels and reward buttons, and picks a background and
 * stage-number label from StageSelectManager.stageNo. Start resets the shared static flags, reads
 * the stage CSV, puts one prefab on a 120-unit grid for each non-zero cell, and then fades the
 * black cover out. Update turns clicks into selections: tapping a movable block or the player
 * shows arrow buttons in free neighbouring cells, and tapping an arrow calls the selected object's
 * move method. The public static fields let other scripts such as Goal reach the panels and the
 * pause, clear and game-over flags.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Rigidbody2D), typeof(BoxCollider2D))]
public class GameSceneManager : MonoBehaviour
{
	private Vector2 newPosition;
	private GameObject btnLeft;
	private GameObject btnRight;
	/// <summary>
	/// Object whose arrows are currently shown. It is set when a block or the player is tapped and
	/// cleared when empty space is tapped. When an arrow is tapped, its name decides which
	/// component's move method is called.
	/// </summary>
	private GameObject selectedGameObject;
	/// <summary>
	/// These are static so other scripts can reach the scene's UI without a reference; each Awake
	/// reassigns them for the newly loaded scene.
	/// </summary>
	public static GameObject pausePanel;
	public static GameObject resultPanel;
	public static Image resultImage;
	public static Image bgImage;

	public static GameObject fadeBlack;
	public static CanvasGroup canvasGroupFadeBlack;
	public static CanvasGroup canvasGroupPause;
	public static CanvasGroup canvasGroupResult;
	public static CanvasGroup canvasGroupStageNo;

	/// <summary>
	/// Update ignores all input while any of these is true. Because static fields survive scene
	/// reloads, Start has to reset them for every new stage.
	/// </summary>
	public static bool isPause = false;
	public static bool isClear = false;
	public static bool isGameOver = false;

	public static GameObject btnPause = null;
	public static GameObject btnResultReward;
	public static GameObject btnPauseReward;
	public static GameObject btnNextStage;

	private CsvReader csvReader = new CsvReader();
	private List<string[]> stageCsvData = new List<string[]>();
	private NumberImageRenderer numberImageRenderer;
	private int[] stage;

	/// <summary>
	/// Cell values in the stage CSV map to these members by their integer value, so none is 0 and
	/// bomb is 8. Reordering the members changes how every stage file is read.
	/// </summary>
	private enum StageObject{
		none,
		player,
		goal,
		stone,
		crate,
		bottle,
		shelf,
		cage,
		bomb
	}


	/// <summary>
	/// Runs before Start, so the UI references and the fade canvas group found here are ready when
	/// Start builds the stage and starts the fade.
	/// </summary>
	void Awake ()
	{
		//16:9の縦横比からどれだけカメラサイズを変えればいいのかを計算するための係数を作る
		float targetaspect = 9.0f / 16.0f;
		//現状の画面のアスペクト比
		float _windowaspect = (float) Screen.width / Screen.height;
		//現在のアスペクト比を目標のアスペクト比で割り、カメラのサイズを変えるための係数を作る
		float _scaleheight = _windowaspect / targetaspect;
		//Mainカメラを取得し、Orthographic SizeをscaleHeightで割る
		Camera _camera = Camera.main;
		float _camerasize = _camera.orthographicSize;
		// Keeps the visible width at that of a 9:16 view. For a 1080x2340 screen the aspect is
		// about 0.462, and 0.462 / 0.5625 gives about 0.821. An orthographic size of 960 therefore
		// becomes about 1170. Screens narrower than 9:16 get a larger size, and wider screens a
		// smaller one.
		float _inverseScaleHeight = 1.0f / _scaleheight;

		_camera.orthographicSize = _camerasize * _inverseScaleHeight;

		// GameObject.Find only returns active objects, so these buttons and panels must be looked
		// up before they are deactivated below. The paths must match the scene hierarchy exactly.
		btnResultReward = GameObject.Find("CanvasGame/PanelResult/ButtonResultReward");
		btnPauseReward =  GameObject.Find("CanvasGame/PanelPause/ButtonPauseReward");
		btnNextStage = GameObject.Find("CanvasGame/ButtonNextStage");
		if(Application.systemLanguage == SystemLanguage.Japanese){
			// Both reward buttons get a separate sprite only when the system language is Japanese;
			// otherwise the sprite set in the scene stays.
			btnResultReward.GetComponent<Image>().sprite = Instantiate(Resources.Load<Sprite>("Sprites/btnRewardJa"));
			btnPauseReward.GetComponent<Image>().sprite = Instantiate(Resources.Load<Sprite>("Sprites/btnRewardJa"));
		}
		// 初期状態としてオフに設定しています
		btnResultReward.SetActive(false);
		btnPauseReward.SetActive(false);
		btnNextStage.SetActive(false);
		
		// パネルを探してSetActive(false)
		pausePanel =  GameObject.Find("CanvasGame/PanelPause");
		pausePanel.SetActive(false);
		// Goal later fades this group and the result group in after activating their panels.
		canvasGroupPause = pausePanel.GetComponent<CanvasGroup>();

		resultImage = GameObject.Find("CanvasGame/ImageResult").GetComponent<Image>();
		resultPanel =  GameObject.Find("CanvasGame/PanelResult");
		resultPanel.SetActive(false);
		canvasGroupResult = resultPanel.GetComponent<CanvasGroup>();

		// 暗転の取得
		fadeBlack = GameObject.Find("CanvasUIFront/ImageBlack");
		canvasGroupFadeBlack = fadeBlack.GetComponent<CanvasGroup>();
		btnPause = GameObject.Find("CanvasGame/ButtonGamePause");
		btnPause.SetActive(true);

		bgImage =  GameObject.Find("CanvasBackGround/ImageBG").GetComponent<Image>();
		
		canvasGroupStageNo = GameObject.Find("CanvasGame/PanelStageNo").GetComponent<CanvasGroup>();

		// Stages 1 to 20, and any number below 1, keep the background placed in the scene. Each
		// further block of 20 loads the next sprite: stage 35 loads BgGame2, and anything above 80
		// loads BgGame5.
		if(StageSelectManager.stageNo <= 20){
		}else if(StageSelectManager.stageNo >= 21 && StageSelectManager.stageNo <= 40){
			bgImage.sprite = Instantiate(Resources.Load<Sprite>("Sprites/BgGame2"));
		}else if(StageSelectManager.stageNo >= 41 && StageSelectManager.stageNo <= 60){
			bgImage.sprite = Instantiate(Resources.Load<Sprite>("Sprites/BgGame3"));
		}else if(StageSelectManager.stageNo >= 61 && StageSelectManager.stageNo <= 80){
			bgImage.sprite = Instantiate(Resources.Load<Sprite>("Sprites/BgGame4"));
		}else{
			bgImage.sprite = Instantiate(Resources.Load<Sprite>("Sprites/BgGame5"));
		}
	
		// NumberImageRenderer must be on this same object, or the Render call fails.
		numberImageRenderer = GetComponent<NumberImageRenderer>();
		numberImageRenderer.Render(StageSelectManager.stageNo);
		GameObject imageTextStageNo = GameObject.Find("CanvasGame/PanelStageNo/ImageTextStageNo");
		// Moves the label 27 units left for each digit past the first. Stage 7 is not moved, stage
		// 12 moves by -27 and stage 100 moves by -54.
		if(StageSelectManager.stageNo >= 100){
			imageTextStageNo.transform.localPosition += new Vector3(-54f, 0f ,0f);
		}
		else if(StageSelectManager.stageNo >= 10){
			imageTextStageNo.transform.localPosition += new Vector3(-27f, 0f ,0f);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// Resets the flags left over from a previous stage, so Update accepts input again.
		isPause = false;
		isClear = false;
		isGameOver = false;

		// Pads the number to three digits, so stage 7 reads the resource Stage/007.
		string stageNoText = StageSelectManager.stageNo.ToString("000");

		// ステージオブジェクト作成
		GameObject ground = Instantiate(Resources.Load("Prefabs/Ground") as GameObject);
		ground.name = "Ground";
		ground.transform.position = new Vector2(0f, -900f);
		ground.transform.SetParent(GameObject.Find("CanvasGame").transform);

		stageCsvData = csvReader.ReadFile("Stage/" + stageNoText);

		// The CSV lists rows from top to bottom. Reversing the list makes row index i count upward
		// from the bottom, which matches the y formula below.
		stageCsvData.Reverse();
		for (int i = 0 ; i < stageCsvData.Count ; i ++){
			// The last field of each row is never read. Every field that is read must parse as an
			// integer, or int.Parse throws. Zero, negative values and values outside the enum
			// place nothing.
			for (int j = 0 ; j < stageCsvData[i].Length-1 ; j ++) {
				if(int.Parse(stageCsvData[i][j]) > 0){
					int id = int.Parse(stageCsvData[i][j]);
					if(id == (int)StageObject.player){
			      		GameObject player = Instantiate(Resources.Load("Prefabs/Player") as GameObject);
						player.name = "Player";
						// Cell (j, i) maps to x = (j - 4) * 120 and y = (i - 4) * 120, so cell (4,
						// 4) is the origin and cell (0, 0) is (-480, -480). The player sits 60
						// lower than other objects, which is why Update checks the player's
						// neighbours at y + 60.
						player.transform.position = new Vector2((-4 + j) * 120, (-4 + i) * 120 - 60);
						player.transform.SetParent(GameObject.Find("CanvasGame").transform);
					}else if(id == (int)StageObject.goal){
			      		GameObject goal = Instantiate(Resources.Load("Prefabs/Goal") as GameObject);
						goal.name = "Goal";
						goal.transform.position = new Vector2((-4 + j) * 120, (-4 + i) * 120);
						goal.transform.SetParent(GameObject.Find("CanvasGame").transform);
						// With int arguments, Random.Range excludes the upper bound, so the sprite
						// is one of food1 to food3.
						int imageRandomSelect = Random.Range(1, 4);
						goal.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/food" + imageRandomSelect.ToString());
					}else if(id == (int)StageObject.stone){
			      		GameObject stone = Instantiate(Resources.Load("Prefabs/Stone") as GameObject);
						stone.name = "Stone";
						stone.transform.position = new Vector2((-4 + j) * 120, (-4 + i) * 120);
						stone.transform.SetParent(GameObject.Find("CanvasGame").transform);
					}else if(id == (int)StageObject.crate){
			      		GameObject crate = Instantiate(Resources.Load("Prefabs/Crate") as GameObject);
						crate.name = "Crate";
						crate.transform.position = new Vector2((-4 + j) * 120, (-4 + i) * 120);
						crate.transform.SetParent(GameObject.Find("CanvasGame").transform);
					}else if(id == (int)StageObject.bottle){
			      		GameObject bottle = Instantiate(Resources.Load("Prefabs/Bottle") as GameObject);
						bottle.name = "Bottle";
						bottle.transform.position = new Vector2((-4 + j) * 120, (-4 + i) * 120);
						bottle.transform.SetParent(GameObject.Find("CanvasGame").transform);
					}else if(id == (int)StageObject.shelf){
			      		GameObject shelf = Instantiate(Resources.Load("Prefabs/Shelf") as GameObject);
						shelf.name = "Shelf";
						shelf.transform.position = new Vector2((-4 + j) * 120, (-4 + i) * 120);
						shelf.transform.SetParent(GameObject.Find("CanvasGame").transform);
					}else if(id == (int)StageObject.cage){
			      		GameObject cage = Instantiate(Resources.Load("Prefabs/Cage") as GameObject);
						cage.name = "Cage";
						cage.transform.position = new Vector2((-4 + j) * 120, (-4 + i) * 120);
						cage.transform.SetParent(GameObject.Find("CanvasGame").transform);
					}else if(id == (int)StageObject.bomb){
			      		GameObject bomb = Instantiate(Resources.Load("Prefabs/Bomb") as GameObject);
						bomb.name = "Bomb";
						bomb.transform.position = new Vector2((-4 + j) * 120, (-4 + i) * 120);
						bomb.transform.SetParent(GameObject.Find("CanvasGame").transform);
					}
				}
			}
		}


		//暗転をフェードアウト
		canvasGroupFadeBlack.DOFade(0f, 0.5f).SetEase(Ease.Linear).OnComplete( () => {
			fadeBlack.SetActive(false);
			canvasGroupStageNo = GameObject.Find("CanvasGame/PanelStageNo").GetComponent<CanvasGroup>();

			Sequence sequenceIn = DOTween.Sequence();
			sequenceIn.AppendInterval(0.8f);
			sequenceIn.Append(canvasGroupStageNo.DOFade(0f, 1f).SetEase(Ease.InSine));
		});

		// Volumes come from the saved game_setting object and are applied right after the BGM
		// starts.
		GameSetting gameSetting = PlayerPrefsUtils.GetObject<GameSetting>("game_setting");
		SoundManager.Instance.PlayBGM(1);//BGMを再生
		SoundManager.volume.BGM = gameSetting.BGM;
		SoundManager.volume.SE = gameSetting.SE;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Goal sets isClear on contact, so input stops once the stage is cleared.
		if(isPause || isClear || isGameOver){
			return;
		}

		//マウスがクリックされたかどうかを取得 左クリックされたら「 = 0 」 右クリックされたら 「 = 1」
		if(Input.GetMouseButtonDown(0)){
			// カメラが写している位置のUnity内での座標を取得 UITransformの基準点に注意
			Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			//pos位置に物がある場合は取得
			Collider2D coll = Physics2D.OverlapPoint(pos);
			// OverlapPoint returns a single collider at the point, so the tapped object is
			// whichever collider covers the touch.
			if (coll)
			{
				GameObject collObj = coll.gameObject;
				if(collObj != null){
					// Only objects carrying the names given in Start can be selected. The old
					// arrows are destroyed first, so at most one left arrow and one right arrow
					// exist at a time.
					if(collObj.name == "Crate" || collObj.name == "Bottle" || collObj.name == "Cage" || collObj.name == "Bomb"){
						Destroy(btnLeft);
						Destroy(btnRight);

						selectedGameObject = collObj;

						//左のオブジェクトが置かれていない場合は操作ボタンを作る
						if(!Physics2D.OverlapPoint(new Vector2(collObj.transform.position.x - 120, collObj.transform.position.y))){
							btnLeft = Instantiate(Resources.Load("Prefabs/btnLeft") as GameObject);
							btnLeft.transform.position = new Vector2(collObj.transform.position.x - 120 + 5, collObj.transform.position.y);
							btnLeft.name = "btnLeft";
							
							//button
							Sequence sequenceBtn = DOTween.Sequence();
							sequenceBtn.Append(btnLeft.transform.DOLocalMoveX(btnLeft.transform.position.x - 10, 0.4f).SetEase(Ease.InSine));
							sequenceBtn.Append(btnLeft.transform.DOLocalMoveX(btnLeft.transform.position.x, 0.4f).SetEase(Ease.OutSine));
							sequenceBtn.SetLoops(-1);
						}

						//右のオブジェクトが置かれていない場合は操作ボタンを作る
						if(!Physics2D.OverlapPoint(new Vector2(collObj.transform.position.x + 120, collObj.transform.position.y))){
							btnRight = Instantiate(Resources.Load("Prefabs/btnRight") as GameObject);
							btnRight.transform.position = new Vector2(collObj.transform.position.x + 120 - 5, collObj.transform.position.y);
							btnRight.name = "btnRight";
							
							//button
							Sequence sequenceBtn = DOTween.Sequence();
							sequenceBtn.Append(btnRight.transform.DOLocalMoveX(btnRight.transform.position.x + 10, 0.4f).SetEase(Ease.InSine));
							sequenceBtn.Append(btnRight.transform.DOLocalMoveX(btnRight.transform.position.x, 0.4f).SetEase(Ease.OutSine));
							sequenceBtn.SetLoops(-1);
						}
					}else if(collObj.name == "Player" || collObj.name == "PlayerTapErea"){
						Destroy(btnLeft);
						Destroy(btnRight);

						selectedGameObject = GameObject.Find("Player");
						collObj = GameObject.Find("Player");

						//右のオブジェクトが置かれていない場合は操作ボタンを作る
						if(!Physics2D.OverlapPoint(new Vector2(collObj.transform.position.x + 120, collObj.transform.position.y + 60))){
							btnRight = Instantiate(Resources.Load("Prefabs/btnRight") as GameObject);
							btnRight.transform.position = new Vector2(collObj.transform.position.x + 120 - 5, collObj.transform.position.y + 60);
							btnRight.name = "btnRight";
							
							//button
							Sequence sequenceBtn = DOTween.Sequence();
							sequenceBtn.Append(btnRight.transform.DOLocalMoveX(btnRight.transform.position.x + 10, 0.4f).SetEase(Ease.InSine));
							sequenceBtn.Append(btnRight.transform.DOLocalMoveX(btnRight.transform.position.x, 0.4f).SetEase(Ease.OutSine));
							sequenceBtn.SetLoops(-1);

						}else if(!Physics2D.OverlapPoint(new Vector2(collObj.transform.position.x + 120, collObj.transform.position.y + 120 + 60))){
							if(!Physics2D.OverlapPoint(new Vector2(collObj.transform.position.x, collObj.transform.position.y + 120 + 60))){
								btnRight = Instantiate(Resources.Load("Prefabs/btnUp") as GameObject);
								btnRight.transform.position = new Vector2(collObj.transform.position.x + 120, collObj.transform.position.y + 120 + 60+ 5);
								btnRight.name = "btnRightUp";
								
								//button
								Sequence sequenceBtn = DOTween.Sequence();
								sequenceBtn.Append(btnRight.transform.DOLocalMoveY(btnRight.transform.position.y - 10, 0.4f).SetEase(Ease.InSine));
								sequenceBtn.Append(btnRight.transform.DOLocalMoveY(btnRight.transform.position.y, 0.4f).SetEase(Ease.OutSine));
								sequenceBtn.SetLoops(-1);
							}
						}


					}else if(collObj.name == "btnLeft"){
						Destroy(btnLeft);
						Destroy(btnRight);

						if(selectedGameObject.name == "Crate"){
							selectedGameObject.GetComponent<Crate>().MoveLeftAction();
						}else if(selectedGameObject.name == "Bottle"){
							selectedGameObject.GetComponent<Bottle>().MoveLeftAction();
						}else if(selectedGameObject.name == "Cage"){
							selectedGameObject.GetComponent<Cage>().MoveLeftAction();
						}else if(selectedGameObject.name == "Bomb"){
							selectedGameObject.GetComponent<Bomb>().MoveLeftAction();
						}
					}else if(collObj.name == "btnRight"){
						Destroy(btnLeft);
						Destroy(btnRight);
						if(selectedGameObject.name == "Crate"){
							selectedGameObject.GetComponent<Crate>().MoveRightAction();
						}else if(selectedGameObject.name == "Bottle"){
							selectedGameObject.GetComponent<Bottle>().MoveRightAction();
						}else if(selectedGameObject.name == "Cage"){
							selectedGameObject.GetComponent<Cage>().MoveRightAction();
						}else if(selectedGameObject.name == "Bomb"){
							selectedGameObject.GetComponent<Bomb>().MoveRightAction();
						}
						else if(selectedGameObject.name == "Player"){
							// Counts the free cells below the cell to the player's right. If the
							// cell one row down is free and the next one is taken, moveNum is 1;
							// if the first one is taken, it is 0. The loop stops only on a
							// collider, so every such column needs something below it, such as
							// Ground.
							int moveNum = 0;
							while(!Physics2D.OverlapPoint(new Vector2(selectedGameObject.transform.position.x + 120, selectedGameObject.transform.position.y + 60 - (moveNum + 1) * 120))){
								moveNum ++;
							}
							selectedGameObject.GetComponent<Character>().MoveRightAction(moveNum);
						}
					}
					else if(collObj.name == "btnRightUp"){
						Destroy(btnLeft);
						Destroy(btnRight);
						if(selectedGameObject.name == "Player"){
							selectedGameObject.GetComponent<Character>().MoveRightUpAction();
						}
					}
					// Every tapped object except Ground gets a short horizontal punch. This
					// includes arrows, whose Destroy only takes effect at the end of the frame.
					if(collObj.name != "Ground")
						collObj.transform.DOPunchScale(new Vector3(0.2f, 0, 0), 0.3f, 1, 0).SetEase(Ease.InOutSine);

				}
			}else{
				// Tapping empty space removes the arrows and clears the selection.
				Destroy(btnLeft);
				Destroy(btnRight);
				selectedGameObject = null;
			}
		}
	}
}
