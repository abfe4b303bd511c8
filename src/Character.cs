/*
 * Drives the player character: scripted jumps and the reactions that end a stage. A jump turns off
 * the collider, gravity and animator, moves the transform along a DOTween path, and restores them
 * when the tween completes. While it runs, isMove is true. The crushed, caged, exploded and goal
 * reactions swap the sprite and start delayed DOTween sequences. These fade in the static result
 * image and panel on GameSceneManager, play sounds and show an interstitial ad. The component
 * references are cached in Start, so the action methods must not run before it.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

[RequireComponent(typeof(Rigidbody2D), typeof(BoxCollider2D))]
public class Character : MonoBehaviour
{
    private Rigidbody2D m_rigidbody2D;
    private BoxCollider2D m_boxCollider2D;

    private Animator animator;

    public Sprite playerLeft;
    public Sprite playerRight;
    private SpriteRenderer MainSpriteRenderer;	//キャラクタのスプライトレンダラ

    /// <summary>
    /// True from the start of a jump until its tween completes. It is public so other scripts can
    /// read it.
    /// </summary>
    public bool isMove;

    private Vector2 newPosition;

    /// <summary>
    /// Rigidbody2D and BoxCollider2D are guaranteed by RequireComponent, but SpriteRenderer and
    /// Animator are not. If either is missing, its field stays null and the action methods throw
    /// when they use it.
    /// </summary>
    void Start()
    {
        m_boxCollider2D = GetComponent<BoxCollider2D>();

        m_rigidbody2D = GetComponent<Rigidbody2D>();

        MainSpriteRenderer = GetComponent<SpriteRenderer>();

        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// 右にジャンプ時の移動
    /// </summary>
    public void MoveRightAction(int stepDownCount = 0)
    {
        SoundManager.Instance.PlaySE(4);

        //移動中はコライダー無効
        this.isMove = true;
        // Gravity and the collider are suspended so physics does not pull or push the body while
        // the tween sets its position. The animator is stopped so it cannot overwrite the jump
        // sprite.
        this.m_boxCollider2D.enabled = false;
        this.m_rigidbody2D.gravityScale = 0;
        this.animator.enabled = false;
        this.MainSpriteRenderer.sprite = Instantiate(Resources.Load<Sprite>("Sprites/monsterJump"));

        // Arc of 120 units to the right, dropping 120 units per step down. From (0,0) with
        // stepDownCount 1, the path runs through (60,30) to (120,-120).
        Vector3[] path = new[] {
            new Vector3(transform.position.x + 60, transform.position.y + 30, 0),
            new Vector3(transform.position.x + 120, transform.position.y - stepDownCount * 120f, 0)
            };

        // Each step down adds 0.2s, so stepDownCount 1 takes 0.65s and stepDownCount 0 takes
        // 0.45s. CatmullRom gives a smooth curve through the points, with a path resolution of 10.
        transform.DOPath(path, 0.45f + stepDownCount * 0.2f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InOutSine)
        .OnComplete(() => {
            this.isMove = false;
            this.m_boxCollider2D.enabled = true;
            this.m_rigidbody2D.gravityScale = 100;
            this.MainSpriteRenderer.sprite = Instantiate(Resources.Load<Sprite>("Sprites/monster"));
            this.animator.enabled = true;
        });
    }

    /// <summary>
    /// 右上にジャンプ時の移動
    /// </summary>
    public void MoveRightUpAction()
    {
        SoundManager.Instance.PlaySE(4);

        //移動中はコライダー無効
        this.isMove = true;
        this.m_boxCollider2D.enabled = false;
        this.m_rigidbody2D.gravityScale = 0;
        this.animator.enabled = false;
        this.MainSpriteRenderer.sprite = Instantiate(Resources.Load<Sprite>("Sprites/monsterJump"));

        // Climbs one 120-unit step. From (0,0) the path peaks at (60,150) and lands at (120,120),
        // taking a fixed 0.5s.
        Vector3[] path = new[] {
            new Vector3(transform.position.x + 60, transform.position.y + 120 + 30, 0),
            new Vector3(transform.position.x + 120, transform.position.y + 120, 0)
            };

        transform.DOPath(path, 0.5f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InOutSine).OnComplete(() => {
            this.isMove = false;
            this.m_boxCollider2D.enabled = true;
            this.m_rigidbody2D.gravityScale = 100;
            this.MainSpriteRenderer.sprite = Instantiate(Resources.Load<Sprite>("Sprites/monster"));
            this.animator.enabled = true;
        });
    }

    /// <summary>
    /// 押し潰された時のアクション
    /// </summary>
    public void PressAction()
    {
        // The game-over flag is raised first, before any of the delayed effects below are
        // scheduled.
        GameSceneManager.isGameOver = true;
        SoundManager.Instance.PlaySE(11);
        animator.enabled = false;
        MainSpriteRenderer.sprite = Instantiate(Resources.Load<Sprite>("Sprites/monsterPress"));
        // Squashes the sprite horizontally by 0.2 scale for 0.3s, with one vibration and no
        // elasticity.
        transform.DOPunchScale(new Vector3(0.2F, 0F, 0F), 0.3f, 1, 0).SetEase(Ease.InOutSine);

        // Timeline measured from this call: at 0.7s the result image fades and scales in over 1s
        // and a sound plays. At 1.5s the result panel appears and fades in over 0.5s. At 2.5s the
        // interstitial ad is requested.
        Sequence resultSeq = DOTween.Sequence();
        resultSeq.SetDelay(0.7f);
        resultSeq.Append(GameSceneManager.resultImage.DOFade(1, 1).SetEase(Ease.OutCirc));
        resultSeq.Join(GameSceneManager.resultImage.transform.DOScale(1, 1).SetEase(Ease.OutCirc));
        ShowAdfurikunIntersAd(0, 2.5f);

        // This sequence holds no tweens, only a delay, so its OnComplete acts as a timer for the
        // sound.
        Sequence soundSeq = DOTween.Sequence();
        soundSeq.SetDelay(0.7f);
        soundSeq.OnComplete(() =>
        {
            SoundManager.Instance.PlaySE(3);
        });

        Sequence resultPanelSeq = DOTween.Sequence();
        resultPanelSeq.SetDelay(1.5f);
        resultPanelSeq.OnComplete(() =>
        {
            GameSceneManager.resultPanel.SetActive(true);
            GameSceneManager.canvasGroupResult.DOFade(1, 0.5f).SetEase(Ease.Linear);
        });

        // The stageNo bounds check runs before indexing, so a stage beyond the saved list hides
        // the reward button instead of throwing. The button is shown only when the stage's entry
        // is 0 and a movie reward is ready.
        var stageState = PlayerPrefsUtils.GetObject<StageState>("stage_state");

        if (StageSelectManager.stageNo < stageState.StageStateList.Length &&
            stageState.StageStateList[StageSelectManager.stageNo] == 0)
        {
            if (CanMovieReward())
            { 
                GameSceneManager.btnResultReward.SetActive(true);
            }
            else
            {
                GameSceneManager.btnResultReward.SetActive(false);
            }
        }
        else
        {
            GameSceneManager.btnResultReward.SetActive(false);
        }
    }

    /// <summary>
    /// 檻に当たった時
    /// </summary>
    public void CageAction()
    {
        // Same flow as PressAction, with a different sound and sprite and the same timings.
        GameSceneManager.isGameOver = true;
        SoundManager.Instance.PlaySE(10);
        animator.enabled = false;
        MainSpriteRenderer.sprite = Instantiate(Resources.Load<Sprite>("Sprites/monsterCage"));
        transform.DOPunchScale(new Vector3(0.2F, 0F, 0F), 0.3f, 1, 0).SetEase(Ease.InOutSine);
        
        Sequence resultSeq = DOTween.Sequence();
        resultSeq.SetDelay(0.7f);
        resultSeq.Append(GameSceneManager.resultImage.DOFade(1, 1).SetEase(Ease.OutCirc));
        resultSeq.Join(GameSceneManager.resultImage.transform.DOScale(1, 1).SetEase(Ease.OutCirc));
        ShowAdfurikunIntersAd(0, 2.5f);

        Sequence soundSeq = DOTween.Sequence();
        soundSeq.SetDelay(0.7f);
        soundSeq.OnComplete(() =>
        {
            SoundManager.Instance.PlaySE(3);
        });

        Sequence resultPanelSeq = DOTween.Sequence();
        resultPanelSeq.SetDelay(1.5f);
        resultPanelSeq.OnComplete(() =>
        {
            GameSceneManager.resultPanel.SetActive(true);
            GameSceneManager.canvasGroupResult.DOFade(1, 0.5f).SetEase(Ease.Linear);
        });

        var stageState = PlayerPrefsUtils.GetObject<StageState>("stage_state");

        if (StageSelectManager.stageNo < stageState.StageStateList.Length &&
            stageState.StageStateList[StageSelectManager.stageNo] == 0)
        {
            if (CanMovieReward())
            {
                GameSceneManager.btnResultReward.SetActive(true);
            }
            else
            {
                GameSceneManager.btnResultReward.SetActive(false);
            }
        }
        else
        {
            GameSceneManager.btnResultReward.SetActive(false);
        }
    }

    /// <summary>
    /// 爆弾が当たった時
    /// </summary>
    public void ExplosionAction()
    {
        // Unlike the other failure reactions, no sound plays at once. The explosion sprite appears
        // after a 0.2s interval, and every later step is shifted: result image and sound at 1s,
        // panel at 2s, ad at 3s.
        GameSceneManager.isGameOver = true;
        animator.enabled = false;
        
        Sequence explosionSeq = DOTween.Sequence();
        explosionSeq.AppendInterval(0.2f);
        explosionSeq.OnComplete(() =>
        {
            MainSpriteRenderer.sprite = Instantiate(Resources.Load<Sprite>("Sprites/monsterExplosion"));
        });
        

        Sequence resultSeq = DOTween.Sequence();
        resultSeq.SetDelay(1);
        resultSeq.Append(GameSceneManager.resultImage.DOFade(1, 1).SetEase(Ease.OutCirc));
        resultSeq.Join(GameSceneManager.resultImage.transform.DOScale(1, 1).SetEase(Ease.OutCirc));
        ShowAdfurikunIntersAd(0, 3);

        Sequence soundSeq = DOTween.Sequence();
        soundSeq.SetDelay(1);
        soundSeq.OnComplete(() =>
        {
            SoundManager.Instance.PlaySE(3);
        });

        Sequence resultPanelSeq = DOTween.Sequence();
        resultPanelSeq.SetDelay(2);
        resultPanelSeq.OnComplete(() =>
        {
            GameSceneManager.resultPanel.SetActive(true);
            GameSceneManager.canvasGroupResult.DOFade(1, 0.5f).SetEase(Ease.Linear);
        });

        var stageState = PlayerPrefsUtils.GetObject<StageState>("stage_state");

        if (StageSelectManager.stageNo < stageState.StageStateList.Length &&
            stageState.StageStateList[StageSelectManager.stageNo] == 0)
        {
            if (CanMovieReward())
            {
                GameSceneManager.btnResultReward.SetActive(true);
            }
            else
            {
                GameSceneManager.btnResultReward.SetActive(false);
            }
        }
        else
        {
            GameSceneManager.btnResultReward.SetActive(false);
        }
    }

    /// <summary>
    /// ゴールした時のアクション
    /// </summary>
    public void GoalAction()
    {
        // The game-over flag is not set here. The sprite changes at 1s, the character grows to 1.3
        // scale between 1.7s and 2.0s, then the sound and final sprite follow. The ad waits 4s.
        animator.enabled = false;

        Sequence goalSeq1 = DOTween.Sequence();
        goalSeq1.AppendInterval(1);
        goalSeq1.OnComplete(() =>
        {
            MainSpriteRenderer.sprite = Instantiate(Resources.Load<Sprite>("Sprites/monsterEatBefore"));
        });

        Sequence goalSeq2 = DOTween.Sequence();
        goalSeq2.AppendInterval(1.7f);
        goalSeq2.Append(this.gameObject.transform.DOScale(1.3f, 0.3f).SetEase(Ease.OutCirc));
        // Needs a RectTransform on this object, fetched when the sequence is built. A zero
        // duration snaps the pivot Y to 0.
        goalSeq2.Append(this.gameObject.GetComponent<RectTransform>().DOPivotY(0, 0));
        goalSeq2.OnComplete(() =>
        {
            SoundManager.Instance.PlaySE(12);
            MainSpriteRenderer.sprite = Instantiate(Resources.Load<Sprite>("Sprites/monsterEatAfter"));
        });

        ShowAdfurikunIntersAd(0, 4);
    }

    // 広告をバナー表示
    public void ShowAdfurikunBannerAd(int index, bool show)
    {
        // The utility is looked up by name on every call. If it or its component is absent, the
        // call does nothing.
        GameObject util = GameObject.Find("AdfurikunUtility");
        if (util == null)
        {
            return;
        }
        AdfurikunUtility au = util.GetComponent<AdfurikunUtility>();
        if (au == null)
        {
            return;
        }

        if (show)
        {
            au.showBannerAd(index);
        }
        else
        {
            au.hideBannerAd(index);
        }
    }

    // 広告をインタースティシャル表示
    public void ShowAdfurikunIntersAd(int index, float waitTime = 0)
    {
        GameObject util = GameObject.Find("AdfurikunUtility");
        if (util == null)
        {
            return;
        }
        AdfurikunUtility au = util.GetComponent<AdfurikunUtility>();
        if (au == null)
        {
            return;
        }

        // The ad is delayed by waitTime seconds with an empty interval sequence. The utility found
        // now is captured and used when the interval ends.
        Sequence adSeq = DOTween.Sequence();
        adSeq.AppendInterval(waitTime);
        adSeq.OnComplete(() =>
        {
            // Unity's overloaded null check is false once this component has been destroyed, so
            // the ad is skipped if the character is gone before the delay ends.
            if(this != null)
            {
                au.showIntersAd(this.gameObject, index);
            }
        });
    }

    public void CancelAdfurikunIntersAd()
    {
        GameObject util = GameObject.Find("AdfurikunUtility");
        if (util == null)
        {
            return;
        }
        AdfurikunUtility au = util.GetComponent<AdfurikunUtility>();
        if (au == null)
        {
            return;
        }

        au.cancelIntersAd();
    }

    /// <summary>
    /// Returns false when the reward utility object or its component cannot be found, so the reward
    /// button stays hidden.
    /// </summary>
    public bool CanMovieReward()
    {
        GameObject util = GameObject.Find("AdfurikunMovieRewardUtility");
        if (util == null)
        {
            return false;
        }
        AdfurikunMovieRewardUtility au = util.GetComponent<AdfurikunMovieRewardUtility>();
        if (au == null)
        {
            return false;
        }

        return au.isPreparedMovieReward();
    }
}
