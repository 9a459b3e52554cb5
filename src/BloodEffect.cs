/*
 * Spawns a randomly chosen blood sprite that optionally punches in scale, waits, fades out and
 * then destroys its GameObject. bloodSprites must hold at least one sprite.
 */
using UnityEngine;
using DG.Tweening;

public class BloodEffect : MonoBehaviour {

	public Sprite[] bloodSprites;
	[SerializeField]
	private bool hasPunchAnim = true;
	// Use this for initialization
	void Start () {
		SpriteRenderer sp = GetComponent<SpriteRenderer>();
		sp.sprite = bloodSprites[Random.Range(0, bloodSprites.Length)];

		// The sequence runs in order: an optional 0.3 s punch, then a 2 s hold and a 2 s fade, so
		// it lasts about 4.3 s with the punch.
		Sequence mySeq = DOTween.Sequence();
		if( hasPunchAnim ) {
			mySeq.Append( transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f, 1, 2.0f) );
		}
		mySeq.AppendInterval( 2.0f );
		mySeq.Append( sp.DOFade(0.0f, 2.0f) );
		// The object is destroyed only after the fade completes.
		mySeq.AppendCallback( removeSelf );
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void removeSelf() {
		Destroy( gameObject );
	}
}
