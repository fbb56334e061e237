/*
 * Shows a hint once the user has gone three seconds without a touch or a left mouse press. Each
 * frame, a press resets the idle timer and hides any hint, while idling adds to the timer until a
 * random available help object is shown. If no help object is available, the timer resets and any
 * shown hint is hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class HelpController : SingletonMonoBehaviour<HelpController>
{
	private static readonly float helpDelayTime = 3f;

	/// <summary>
	/// The list is static, so it is shared by all code and survives scene changes.
	/// </summary>
	public static List<IHelpObject> HelpObjects = new List<IHelpObject>();

	private float idleTime;

	private IHelpObject currentHelpObject;

	private bool isHelpShown;

	private void ShowHelp()
	{
		isHelpShown = true;
		// Update only calls this when at least one object is HelpAvailable, so the filtered list
		// is never empty here.
		currentHelpObject = HelpObjects.FindAll(obj => obj.HelpAvailable).GetRandomItem();
		currentHelpObject.ShowHelp();
		Debug.Log("<color=green>" + "HelpController: show help for user" + "</color>");
	}

	private void HideHelp()
	{
		isHelpShown = false;
		if (currentHelpObject == null)
		{
			return;
		}
		currentHelpObject.HideHelp();
		Debug.Log("<color=green>" + "HelpController: hide help" + "</color>");
	}

	private void Update()
	{
		if (!HelpObjects.IsNullOrEmpty())
		{
			if (HelpObjects.Any(helpObj => helpObj.HelpAvailable))
			{
				if (Input.touchCount > 0 || Input.GetMouseButton(0))
				{
					idleTime = 0;
					if (isHelpShown)
					{
						HideHelp();
					}
				}
				else
				{
					idleTime += Time.deltaTime;
					if (idleTime >= helpDelayTime && !isHelpShown)
					{
						ShowHelp();
					}
				} 
				return;
			}
		}
		idleTime = 0f;
		if (isHelpShown)
		{
			HideHelp();
		}
	}
}
