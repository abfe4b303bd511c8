/*
 * Physics crate that can be slid one 120-unit cell left or right by a tween. It tracks in
 * FixedUpdate whether it is falling. A collision during a fall crushes the player, destroys a
 * bottle or bomb, or plays an impact sound. Destroying it hides the crate and throws two halves
 * apart, each fading out and removing itself.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Rigidbody2D), typeof(BoxCollider2D))]
public class Crate : MonoBehaviour
{
    private Rigidbody2D objectRigidbody;

    private bool isFall;

    private Vector2 newPosition;

    // Use this for initialization
    void Start()
    {
        objectRigidbody = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Hysteresis on vertical velocity. The flag turns on once it drops to -150 or below and stays
    /// on until it reaches 0 or above. For example, -200 sets it, -50 keeps it, and 0 on landing
    /// clears it. Slow drift downward never counts as a fall.
    /// </summary>
    void FixedUpdate()
    {
        if (!isFall)
        {
            if (objectRigidbody.velocity.y <= -150)
            {
                isFall = true;
            }
        }

        if (isFall)
        {
            if (objectRigidbody.velocity.y >= 0)
            {
                isFall = false;
            }
        }
    }

    /// <summary>
    /// 左に移動の処理
    /// </summary>
    public void MoveLeftAction()
    {
        SoundManager.Instance.PlaySE(5);

        transform.DOMoveX(transform.position.x - 120, 0.6f).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// 右に移動の処理
    /// </summary>
    public void MoveRightAction()
    {
        SoundManager.Instance.PlaySE(5);

        transform.DOMoveX(transform.position.x + 120, 0.6f).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// Only a falling crate has any effect. GetComponent assumes the tagged object carries the
    /// matching script.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (isFall)
        {
            if (coll.gameObject.tag == "Player")
            {
                coll.gameObject.GetComponent<Character>().PressAction();
            }
            else if (coll.gameObject.tag == "Bottle")
            {
                coll.gameObject.GetComponent<Bottle>().DestroyAction(0);
            }
            else if (coll.gameObject.tag == "Bomb")
            {
                coll.gameObject.GetComponent<Bomb>().DestroyAction();
            }
            else
            {
                SoundManager.Instance.PlaySE(6);
            }
        }
    }

    /// <summary>
    /// 破壊された時の処理
    /// </summary>
    public void DestroyAction()
    {
        // The crate is deactivated, not destroyed, and the two half prefabs start at its position.
        this.gameObject.SetActive(false);

        GameObject crateLeft = Instantiate(Resources.Load("Prefabs/CrateDestroyLeft") as GameObject);
        crateLeft.transform.position = transform.position;
        
        Sequence seqLeft = DOTween.Sequence();
        seqLeft.AppendInterval(0.2f);
        // After 0.2s, the half jumps 120 units left in one 40-unit arc over 0.5s while fading out
        // over 0.45s. It is destroyed when the sequence ends.
        seqLeft.Append(crateLeft.transform.DOJump(new Vector2(crateLeft.transform.position.x - 120, crateLeft.transform.position.y), 40, 1, 0.5f).SetEase(Ease.InOutSine));
        seqLeft.Join(crateLeft.GetComponent<SpriteRenderer>().DOFade(0, 0.45f).SetEase(Ease.InSine));
        seqLeft.OnComplete(() =>
        {
            Destroy(crateLeft);
        });



        GameObject crateRight = Instantiate(Resources.Load("Prefabs/CrateDestroyRight") as GameObject);
        crateRight.transform.position = transform.position;

        Sequence seqRight = DOTween.Sequence();
        seqRight.AppendInterval(0.2f);
        seqRight.Append(crateRight.transform.DOJump(new Vector2(crateRight.transform.position.x + 120, crateRight.transform.position.y), 40, 1, 0.5f).SetEase(Ease.InOutSine));
        seqRight.Join(crateRight.GetComponent<SpriteRenderer>().DOFade(0, 0.45f).SetEase(Ease.InSine));
        seqRight.OnComplete(() =>
        {
            Destroy(crateRight);
        });
    }
}
