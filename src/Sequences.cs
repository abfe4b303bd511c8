using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour
{
    public Transform target;

    // Use this for initialization
    void Start()
    {
        // Create your Sequence. It will start automatically
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(target.DOMoveY(2, 1)); // Add a movement tween at the end
        mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1)); // Also add a rotation tween together with the previous one
        mySequence.Append(target.DOScaleY(.2f, 1)); // Add a scale tween after the previous ones
                                                    // Insert a relative X movement at the start that lasts the whole sequence
        mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative());
        mySequence.SetLoops(4, LoopType.Yoyo);

    }
}
