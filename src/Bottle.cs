/*
 * Makes a physics-driven bottle that can be pushed sideways and shatters after a hard fall or when
 * something destroys it. FixedUpdate arms isFall once the downward speed reaches 150 and shatters
 * the bottle when that fall ends, while OnCollisionEnter2D handles contacts made while armed.
 * DestroyAction hides the bottle, spawns a light effect and sends two halves flying apart with
 * DOTween sequences that destroy them when done.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(BoxCollider2D))]
public class Bottle : MonoBehaviour
{
    private Rigidbody2D objectRigidbody;
    private bool isFall;
    private Vector2 newPosition;

    // Use this for initialization
    void Start()
    {
        // コンポーネスを取得
        this.objectRigidbody = gameObject.GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        if (!isFall)
        {
            if (this.objectRigidbody.velocity.y <= -150)
            {
                this.isFall = true;
            }
        }
        if (isFall)
        {
            // Zero or upward vertical velocity after an armed fall means it landed, so it shatters
            // with no delay.
            if (this.objectRigidbody.velocity.y >= 0)
            {
                this.isFall = false;
                this.DestroyAction(0);
            }
        }
    }

    public void MoveLeftAction()
    {
        SoundManager.Instance.PlaySE(5);
        this.transform.DOMoveX(this.transform.position.x - 120.0f, 0.6f).SetEase(Ease.InOutSine);
    }

    public void MoveRightAction()
    {
        SoundManager.Instance.PlaySE(5);
        this.transform.DOMoveX(this.transform.position.x + 120.0f, 0.6f).SetEase(Ease.InOutSine);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (this.isFall)
        {
            if (coll.gameObject.tag == "Player")
            {
                // Landing on the player disarms the bottle before PressAction, so this hit does
                // not shatter it and later contacts are ignored until it falls fast again.
                this.isFall = false;
                coll.gameObject.GetComponent<Character>().PressAction();
            }
            else
            {
                if (coll.gameObject.tag == "Bottle")
                {
                    coll.gameObject.GetComponent<Bottle>().DestroyAction(0);
                }
                if (coll.gameObject.tag == "Bomb")
                {
                    coll.gameObject.GetComponent<Bomb>().DestroyAction();
                }
                // Any other contact while armed shatters it, after destroying a bottle or bomb it
                // struck.
                this.DestroyAction(0);
            }
        }
    }

    /// <summary>
    /// interval delays only the flying halves; the effect and sound start at once. The bomb passes
    /// 0.2, falls and collisions pass 0.
    /// </summary>
    public void DestroyAction(float interval = 0)
    {
        // Deactivating first stops further physics callbacks and drops the bottle from
        // FindGameObjectsWithTag results, so a later blast scan skips it; there is no other guard
        // against repeated calls.
        gameObject.SetActive(false);

        GameObject bottleExplosion = Instantiate(Resources.Load("Prefabs/Explosion01-light-nofire") as GameObject);
        bottleExplosion.transform.position = new Vector2(this.transform.position.x, this.transform.position.y + 90.0f);
        SoundManager.Instance.PlaySE(7);


        GameObject bottleLeft = Instantiate(Resources.Load("Prefabs/BottleDestroyLeft") as GameObject);
        bottleLeft.transform.position = this.transform.position;
        Sequence bottleLeftSequence = DOTween.Sequence();
        bottleLeftSequence.AppendInterval(interval);
        // The half jumps 120 units sideways in one 40-unit arc over 0.5 s; Join runs the 0.45 s
        // fade alongside it, so with interval 0.2 the half is destroyed 0.7 s after the call.
        bottleLeftSequence.Append(bottleLeft.transform.DOJump(new Vector2(bottleLeft.transform.position.x - 120.0f, bottleLeft.transform.position.y), 40.0f, 1, 0.5f).SetEase(Ease.InOutSine));
        bottleLeftSequence.Join(bottleLeft.GetComponent<SpriteRenderer>().DOFade(0, 0.45f).SetEase(Ease.InSine));
        // Destroying in OnComplete removes the half only once both jump and fade are over.
        bottleLeftSequence.OnComplete(() =>
        {
            Destroy(bottleLeft);
        });

        GameObject bottleRight = Instantiate(Resources.Load("Prefabs/BottleDestroyRight") as GameObject);
        bottleRight.transform.position = this.transform.position;

        Sequence bottleRightSequence = DOTween.Sequence();
        bottleRightSequence.AppendInterval(interval);
        bottleRightSequence.Append(bottleRight.transform.DOJump(new Vector2(bottleRight.transform.position.x + 120.0f, bottleRight.transform.position.y), 40.0f, 1, 0.5f).SetEase(Ease.InOutSine));
        bottleRightSequence.Join(bottleRight.GetComponent<SpriteRenderer>().DOFade(0, 0.45f).SetEase(Ease.InSine));
        bottleRightSequence.OnComplete(() =>
        {
            Destroy(bottleRight);
        });
    }
}
