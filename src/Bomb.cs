/*
 * Makes a physics-driven bomb that can be pushed sideways and that explodes after a hard fall, on
 * any contact while falling, or when another blast reaches it. FixedUpdate and OnCollisionEnter2D
 * share the isFall flag, and both end in DestroyAction. DestroyAction spawns the effect, plays a
 * sound, then scans each tagged group of scene objects and calls their own destroy or reaction
 * method when they lie within 180 units. Because other bombs are in that scan, one explosion can
 * set off a chain of them.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(BoxCollider2D))]
public class Bomb : MonoBehaviour
{
    /// <summary>
    /// Cached in Start; FixedUpdate reads its vertical velocity every physics step.
    /// </summary>
    private Rigidbody2D objectRigidbody;
    /// <summary>
    /// Set once the bomb falls fast enough, cleared when the fall ends.
    /// </summary>
    private bool isFall;
    /// <summary>
    /// Guards DestroyAction so the bomb explodes once even when the chain reaction calls it again.
    /// </summary>
    private bool isExplosion;
    private Vector2 newPosition;

    // Use this for initialization
    void Start()
    {
        // コンポーネスを取得
        this.objectRigidbody = gameObject.GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        if (!this.isFall)
        {
            // A downward speed of 150 or more arms the bomb; one drifting down more slowly never
            // arms.
            if (this.objectRigidbody.velocity.y <= -150)
            {
                this.isFall = true;
            }
        }
        if (this.isFall)
        {
            // Once armed, any step with zero or upward vertical velocity (landing or bouncing)
            // ends the fall and explodes the bomb.
            if (this.objectRigidbody.velocity.y >= 0)
            {            
                this.isFall = false;
                this.DestroyAction();
            }
        }
    }

    public void MoveLeftAction()
    {
        SoundManager.Instance.PlaySE(5);
        // The target X is taken from the position at call time, so a call made mid-move aims 120
        // units from wherever the bomb is then.
        this.transform.DOMoveX(this.transform.position.x - 120.0f, 0.6f).SetEase(Ease.InOutSine);
    }

    public void MoveRightAction()
    {
        SoundManager.Instance.PlaySE(5);
        this.transform.DOMoveX(this.transform.position.x + 120.0f, 0.6f).SetEase(Ease.InOutSine);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Contacts only matter while armed; a resting or pushed bomb ignores collisions.
        if(this.isFall){

            if (coll.gameObject.tag == "Bottle") {
                coll.gameObject.GetComponent<Bottle>().DestroyAction(0);
            }
            if (coll.gameObject.tag == "Bomb") {
                coll.gameObject.GetComponent<Bomb>().DestroyAction();
            }
            // While armed the bomb explodes on any contact, whatever it hit.
            this.DestroyAction();
        }
    }
    public void DestroyAction()
    {
        if (this.isExplosion) return;
        this.isExplosion = true;

        // The effect is placed 120 units above the bomb.
        GameObject explosion = Instantiate(Resources.Load("Prefabs/Explosion01") as GameObject);
        explosion.name = "Explosion01";
        explosion.transform.position = new Vector2(this.transform.position.x, this.transform.position.y + 120.0f);
        SoundManager.Instance.PlaySE(8);

        //木箱
        GameObject[] crateList = GameObject.FindGameObjectsWithTag("Crate");
        for (int i = 0; i < crateList.Length; i++)
        {
            float dis = Vector3.Distance(crateList[i].transform.position, this.transform.position);
            // The radius is 60 * 3 = 180 units; a crate at (100, 100) from a bomb at (0, 0) is
            // about 141 units away, so it is destroyed.
            if (dis < 60 * 3)
            {
                crateList[i].GetComponent<Crate>().DestroyAction();
            }
        }

        //ボトル
        GameObject[] bottleList = GameObject.FindGameObjectsWithTag("Bottle");
        for (int i = 0; i < bottleList.Length; i++)
        {
            float dis = Vector3.Distance(bottleList[i].transform.position, this.transform.position);
            if (dis < 60 * 3)
            {
                // Bottles get a 0.2 second delay before their halves fly.
                bottleList[i].GetComponent<Bottle>().DestroyAction(0.2f);
            }
        }

        //檻
        GameObject[] cageList = GameObject.FindGameObjectsWithTag("Cage");
        for (int i = 0; i < cageList.Length; i++)
        {
            float dis = Vector3.Distance(cageList[i].transform.position, this.transform.position);
            if (dis < 60 * 3)
            {
                cageList[i].GetComponent<Cage>().DestroyAction();
            }
        }

        //棚
        GameObject[] shelfList = GameObject.FindGameObjectsWithTag("Shelf");
        for (int i = 0; i < shelfList.Length; i++)
        {
            float dis = Vector3.Distance(shelfList[i].transform.position, this.transform.position);
            if (dis < 60 * 3)
            {
                shelfList[i].GetComponent<Shelf>().DestroyAction();
            }
        }

        //爆弾
        GameObject[] bombList = GameObject.FindGameObjectsWithTag("Bomb");
        // This search also finds this bomb itself at distance 0; the isExplosion guard makes that
        // call return at once. Bombs in range explode in turn and run their own scans.
        for (int i = 0; i < bombList.Length; i++)
        {
            float dis = Vector3.Distance(bombList[i].transform.position, this.transform.position);
            if (dis < 60 * 3)
            {
                bombList[i].GetComponent<Bomb>().DestroyAction();
            }
        }

        //ゴール
        GameObject[] goalList = GameObject.FindGameObjectsWithTag("Goal");
        for (int i = 0; i < goalList.Length; i++)
        {
            float dis = Vector3.Distance(goalList[i].transform.position, this.transform.position);
            if (dis < 60 * 3)
            {
                goalList[i].GetComponent<Goal>().DestroyAction();
            }
        }

        //プレイヤー
        GameObject[] playerList = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < playerList.Length; i++)
        {
            // The player is measured from a point 60 units above its position, and the break means
            // only the first player in range gets ExplosionAction.
            Vector2 checkVec = new Vector2(playerList[i].transform.position.x, playerList[i].transform.position.y + 60.0f);
            float dis = Vector3.Distance(checkVec, this.transform.position);
            if (dis < 60 * 3)
            {
                playerList[i].GetComponent<Character>().ExplosionAction();
                break;
            }
        }

        // Destroy takes effect after the current frame, so the bomb is still found by tag during
        // the scans above, which is why the guard is needed.
        Destroy(this.gameObject);
    }
}
