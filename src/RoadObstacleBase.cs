/*
 * The base class for road obstacles, which are buttons that stay in HelpController.HelpObjects
 * while enabled. The base class tracks whether the car has reached the obstacle and whether it is
 * fixed. Subclasses override the help, arrival and tap behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadObstacleBase : AbstractButton, IHelpObject
{
	[SerializeField] protected BoxCollider _boxCollider;
	[SerializeField] Transform _cameraPivot;
	[SerializeField] protected Transform _helpItem;
	protected bool _fixed;

	public Transform ObstacleCameraPivot
	{
		get { return _cameraPivot;}
	}

	public bool Fixed
	{
		get { return _fixed;}
	}

	protected bool _carArrivedToAbstacle;
	
	
	public virtual bool CarArrivedNearby
	{
		// Ignores the value and only ever sets the flag to true.
		set { _carArrivedToAbstacle = true; }
	}

	public virtual bool HelpAvailable
	{
		// Help is offered only after the car has arrived and before the collider is disabled,
		// which is the first step of clearing.
		get { return _carArrivedToAbstacle && _boxCollider.enabled; }
	}

	public virtual bool TireBreakObstacle
	{
		get { return false; }
	}

	public virtual void ShowHelp(){}

	public virtual void HideHelp(){}

	public void SubscribeToHelpController()
	{
		HelpController.HelpObjects.Add(this);
	}

	public void UnsubscribeFromHelpController()
	{
		HelpController.HelpObjects.Remove(this);
	}
	
	protected override void OnEnable()
	{
		// Registration follows the enable state, so pooled objects join and leave the help list as
		// they are activated and deactivated.
		SubscribeToHelpController();
		base.OnEnable();
	}
	
	protected override void OnDisable()
	{
		UnsubscribeFromHelpController();
		base.OnDisable();
	}
}
