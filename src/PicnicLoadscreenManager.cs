/*
 * Before the base loading screen runs, sets the character sprite to one of three ids chosen
 * through GetRandomItem, then yields the base coroutine so its flow continues unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class PicnicLoadscreenManager : LoadscreenManager
{
	[SerializeField] private tk2dSprite _characterSprite;
	private readonly List<string> _characterSpriteIds = new List<string> { "char1", "char2", "char3" };

	protected override IEnumerator ShowCoroutine(LevelId nextLevel, Action callback)
	{
		_characterSprite.SetSprite(_characterSpriteIds.GetRandomItem());
		yield return base.ShowCoroutine(nextLevel, callback);
	}
}
