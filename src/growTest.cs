/*
 * Test helper for DOTween scale effects: Space scales the object by scaleMult over growDuration
 * and then punches its scale, and A resets the scale to one.
 */
using DG.Tweening;
using UnityEngine;

public class growTest : MonoBehaviour
{
    public float scaleMult;
    public float growDuration;

    public float punchSize;
    public float duration;
    public float vibrato;
    public float elasticity;

	void Update ()
    {
		if(Input.GetKeyDown(KeyCode.Space))
        {
            transform.DOScale(transform.localScale * scaleMult, growDuration).OnComplete(() => Wobble());
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            transform.localScale = Vector3.one;
        }
    }

    void Wobble()
    {
        transform.DOPunchScale(Vector3.one * punchSize, duration, 10, elasticity);
    }
}
