/*
 * Static helpers that put a random splash image behind a UI object, after first removing any
 * splash within 120 units of it. splash grows from 0.6 to full scale and stays in place.
 * splashFade grows while fading out and destroys itself afterwards.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Effect : MonoBehaviour
{
    public static void splash(GameObject gameObject)
    {
        // Destroying nearby splashes first means repeated calls at one spot leave only one splash
        // there.
        GameObject[] splashes = GameObject.FindGameObjectsWithTag("Splash");
        foreach (GameObject splash in splashes)
        {
            float distance = Vector3.Distance(splash.transform.position, gameObject.transform.position);
            if (distance < 120)
            {
                Destroy(splash);
            }
        }

        GameObject splashObject = new GameObject("splash");
        splashObject.tag = "Splash";
        splashObject.transform.position = gameObject.transform.position;
        RectTransform rectTransform = splashObject.AddComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(340, 340);
        splashObject.transform.localScale = new Vector3(0.6f, 0.6f, 0);
        // SetParent keeps the world position set above. Sibling index 0 makes the splash render
        // before, and so behind, its siblings.
        splashObject.transform.SetParent(gameObject.transform.parent);
        splashObject.transform.SetSiblingIndex(0);
        Image image = splashObject.AddComponent<Image>();
        // The integer overload of Random.Range excludes its maximum, so rnd is 1 to 6.
        int rnd = Random.Range(1, 7); // Random the number of integer range
        image.sprite = Resources.Load<Sprite>("Sprites/splash" + rnd.ToString());
        splashObject.transform.DOScale(1, 0.4f).SetEase(Ease.OutCirc);
    }

    public static void splashFade(GameObject gameObject)
    {
        GameObject[] splashes = GameObject.FindGameObjectsWithTag("Splash");
        foreach (GameObject splash in splashes)
        {
            float distance = Vector3.Distance(splash.transform.position, gameObject.transform.position);
            if (distance < 120)
            {
                Destroy(splash);
            }
        }

        GameObject splashObject = new GameObject("splash");
        splashObject.tag = "Splash";
        splashObject.transform.position = gameObject.transform.position;
        // Setting the parent property also keeps the world position, like SetParent in splash.
        splashObject.transform.parent = gameObject.transform.parent;
        splashObject.transform.SetSiblingIndex(0);
        RectTransform rectTransform = splashObject.AddComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(340, 340);
        splashObject.transform.localScale = new Vector3(0.6f, 0.6f, 0);
        Image image = splashObject.AddComponent<Image>();
        int rnd = Random.Range(1, 7); // Random the number of integer range
        image.sprite = Resources.Load<Sprite>("Sprites/splash" + rnd.ToString());

        Sequence effectSeq = DOTween.Sequence();
        effectSeq.Append(image.DOFade(0, 0.5f).SetEase(Ease.OutCirc));
        effectSeq.Join(splashObject.transform.DOScale(1, 0.4f).SetEase(Ease.OutCirc));
        // Once both the 0.5s fade and 0.4s scale finish, the splash object is destroyed so faded
        // splashes do not pile up.
        effectSeq.OnComplete(() => { Destroy(splashObject); });
    }
}
