/*
 * Makes a physics-driven cage that can be pushed sideways, traps the player on overlap, presses
 * the player when it lands on them, and breaks apart when a blast reaches it. FixedUpdate tracks a
 * hard fall through isFall and swaps the sprite's sorting layer; unlike the bottle and bomb, the
 * cage is never destroyed by its own fall. isMove, true for the span of a push tween, keeps the
 * trigger from catching the player while the cage slides.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(BoxCollider2D))]
public class Cage : MonoBehaviour
{
    private Rigidbody2D objectRigidbody;
    private SpriteRenderer MainSpriteRenderer;
    /// <summary>
    /// isMove is true only during a push tween; isFall while dropping at 150 or more downward.
    /// </summary>
    private bool isMove, isFall;

    // Use this for initialization
    void Start()
    {
        this.objectRigidbody = this.GetComponent<Rigidbody2D>();
        this.MainSpriteRenderer = this.GetComponent<SpriteRenderer>();
    }

    void FixedUpdate()
    {
        if (!this.isFall)
        {
            if (this.objectRigidbody.velocity.y <= -150)
            {
                this.isFall = true;
                // While falling the sprite draws on the Object layer; landing on anything but the
                // player switches it to ObjectFront.
                this.MainSpriteRenderer.sortingLayerName = "Object";
            }
        }
        if (isFall)
        {
            if (this.objectRigidbody.velocity.y >= 0)
            {
                // Landing only disarms the cage; nothing is destroyed here.
                this.isFall = false;
            }
        }
    }

    public void MoveLeftAction()
    {
        this.isMove = true;
        SoundManager.Instance.PlaySE(5);
        // OnComplete clears isMove when the 0.6 s tween ends; the target is taken from the
        // position at call time.
        this.transform.DOMoveX(this.transform.position.x - 120.0f, 0.6f).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            this.isMove = false;
        });
    }

    public void MoveRightAction()
    {
        this.isMove = true;
        SoundManager.Instance.PlaySE(5);
        this.transform.DOMoveX(this.transform.position.x + 120.0f, 0.6f).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            this.isMove = false;
        });
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // Overlaps during a push are ignored, so sliding the cage past the player does not call
        // CageAction.
        if (!isMove)
        {
            if (coll.gameObject.CompareTag("Player"))
            {
                coll.gameObject.GetComponent<Character>().CageAction();
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (this.isFall)
        {

            // Landing on the player calls PressAction but leaves isFall set; FixedUpdate clears it
            // once vertical velocity is no longer downward.
            if (coll.gameObject.tag == "Player")
            {
                coll.gameObject.GetComponent<Character>().PressAction();
            }
            else
            {
                this.MainSpriteRenderer.sortingLayerName = "ObjectFront";
                if (coll.gameObject.tag == "Bottle")
                {
                    coll.gameObject.GetComponent<Bottle>().DestroyAction(0);
                }
                else if (coll.gameObject.tag == "Bomb")
                {
                    coll.gameObject.GetComponent<Bomb>().DestroyAction();
                }
                else
                {
                    // The landing sound plays only when the cage hits something that is neither
                    // player, bottle nor bomb.
                    SoundManager.Instance.PlaySE(6);
                }
            }
        }
    }

    public void DestroyAction()
    {

        // Deactivating first hides the cage and removes it from later tag searches; there is no
        // other repeat guard.
        gameObject.SetActive(false);

        GameObject jumpLeft = Instantiate(Resources.Load("Prefabs/CageDestroyLeft") as GameObject);
        jumpLeft.transform.position = this.transform.position;

        Sequence sLeft = DOTween.Sequence();
        // Halves wait a fixed 0.2 s, then each jumps 120 units to its side in a 40-unit arc over
        // 0.5 s while fading for 0.45 s, and is destroyed about 0.7 s after the call.
        sLeft.AppendInterval(0.2f);
        sLeft.Append(jumpLeft.transform.DOJump(new Vector2(jumpLeft.transform.position.x - 120.0f, jumpLeft.transform.position.y), 40.0f, 1, 0.5f).SetEase(Ease.InOutSine));
        sLeft.Join(jumpLeft.GetComponent<SpriteRenderer>().DOFade(0, 0.45f).SetEase(Ease.InSine));
        sLeft.OnComplete(() =>
        {
            Destroy(jumpLeft);
        });

        GameObject jumpRight = Instantiate(Resources.Load("Prefabs/CageDestroyRight") as GameObject);
        jumpRight.transform.position = this.transform.position;

        Sequence sRight = DOTween.Sequence();
        sRight.AppendInterval(0.2f);
        sRight.Append(jumpRight.transform.DOJump(new Vector2(jumpRight.transform.position.x + 120.0f, jumpRight.transform.position.y), 40.0f, 1, 0.5f).SetEase(Ease.InOutSine));
        sRight.Join(jumpRight.GetComponent<SpriteRenderer>().DOFade(0, 0.45f).SetEase(Ease.InSine));
        sRight.OnComplete(() =>
        {
            Destroy(jumpRight);
        });
    }
}
