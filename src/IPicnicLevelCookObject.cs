/*
 * Picnic level object keyed by LevelId, with activation, a collider, a drag toggle and
 * cook-complete state.
 */
using UnityEngine;

public interface IPicnicLevelCookObject
{
	LevelId ID { get; }
	void SetActive(bool active);
	BoxCollider Collider { get; }
	bool DragEnabled { set; }
	bool ActiveSelf { get; }
	bool CookComplete { get; }
}
