/*
 * On press, disables the button's collider and starts a coroutine that makes each butterfly fly,
 * fades each jar sprite to alpha 0 after 3 s, then activates backBatterlfies 2 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButterflyJarButton : AbstractButton
{
	[SerializeField]
	private GameObject backBatterlfies;

	[SerializeField]
	private List<ButterflyInJar> butterflies = new List<ButterflyInJar>();

	[SerializeField]
	private List<tk2dSprite> jar = new List<tk2dSprite>();

	protected override void ButtonAction()
	{
		Collider.enabled = false;
		StartCoroutine(GetFree());
	}

	private IEnumerator GetFree()
	{
		butterflies.ForEach(delegate(ButterflyInJar a)
		{
			a.Fly();
		});
		yield return new WaitForSeconds(3f);
		jar.ForEach(delegate(tk2dSprite a)
		{
			a.SetAlpha(0f, 0.5f);
		});
		yield return new WaitForSeconds(2f);
		backBatterlfies.SetActive(true);
	}
}
