/*
 * Loops a hand-waving animation on a coroutine until WaveHandBreak stops it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class RoadMama : MonoBehaviour
{
	[SerializeField] Transform wavingHand;
	[SerializeField] float wavingHandEndDegree;
	
	private float wavingHandStartDegree;
	
	void Start()
	{
		wavingHandStartDegree = wavingHand.localEulerAngles.z;
	}
	
	public void WaveHandStart()
	{
		StartCoroutine(WaveHand());
	}

	IEnumerator WaveHand()
	{
		// Raises the hand, then six yoyo loops of 0.2 s swing it 10° back and forth for 1.2 s. It
		// returns to the stored start angle and rests 3.5 s before the next cycle starts.
		wavingHand.DOLocalRotate(Vector3.forward * wavingHandEndDegree, 0.5f);
		
		yield return new WaitForSeconds(0.5f);
			
		wavingHand.DOLocalRotate(Vector3.forward * (wavingHand.localEulerAngles.z - 10f), 0.2f)
			.SetLoops(6, LoopType.Yoyo).SetEase(Ease.Linear);

		yield return new WaitForSeconds(1.2f);
		
		wavingHand.DOLocalRotate(Vector3.forward * wavingHandStartDegree, 0.5f);
		
		yield return new WaitForSeconds(3.5f);
		StartCoroutine(WaveHand());
	}

	public void WaveHandBreak()
	{
		// Stops the loop and any running tweens, then eases the hand back to its start angle.
		StopAllCoroutines();
		wavingHand.DOKill();
		
		wavingHand.DOLocalRotate(Vector3.forward * wavingHandStartDegree, 0.5f);
	}
}
