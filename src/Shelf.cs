/*
 * Breaks a shelf: it hides the shelf and spawns left and right debris pieces. Each piece waits 0.2
 * seconds, hops sideways while fading out, and then destroys itself.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class Shelf : MonoBehaviour
{
	public void DestroyAction()
	{
		gameObject.SetActive(false);

		GameObject shelfLeft = Instantiate(Resources.Load("Prefabs/ShelfDestroyLeft") as GameObject);
		shelfLeft.transform.position = this.transform.position;

		Sequence sLeft = DOTween.Sequence();
		sLeft.AppendInterval(0.2f);
		// The piece lands 120 units to the left at the same height after one 40-unit hop over 0.5
		// seconds; the joined 0.45-second fade ends just before it lands, and each piece needs a
		// SpriteRenderer for it.
		sLeft.Append(shelfLeft.transform.DOJump(new Vector2(shelfLeft.transform.position.x - 120, shelfLeft.transform.position.y), 40, 1, 0.5f).SetEase(Ease.InOutSine));
		sLeft.Join(shelfLeft.GetComponent<SpriteRenderer>().DOFade(0f, 0.45f).SetEase(Ease.InSine));
		sLeft.OnComplete(() => {
			Destroy(shelfLeft);
		});

		GameObject shelfRight = Instantiate(Resources.Load("Prefabs/ShelfDestroyRight") as GameObject);
		shelfRight.transform.position = this.transform.position;

		Sequence sRight = DOTween.Sequence();
		sRight.AppendInterval(0.2f);
		// Mirrors the left piece, moving +120 instead.
		sRight.Append(shelfRight.transform.DOJump(new Vector2(shelfRight.transform.position.x + 120, shelfRight.transform.position.y), 40, 1, 0.5f).SetEase(Ease.InOutSine));
		sRight.Join(shelfRight.GetComponent<SpriteRenderer>().DOFade(0f, 0.45f).SetEase(Ease.InSine));
		sRight.OnComplete(() => {
			Destroy(shelfRight);
		});
	}
}
