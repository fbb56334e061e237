/*
 * Serializable enums recording how a full-version popup was called and how it ended, each with
 * None as 0.
 */
using UnityEngine;
using System;

namespace Analytics
{
	[Serializable]
	public enum PopupFullVersionCallMethod
	{
		None = 0,
		Auto,
		ByButton
	}

	[Serializable]
	public enum PopupFullVersionResult
	{
		None = 0,
		close,
		show_ad,
		tap_buy_fail,
		tap_buy_succsses
	}
}
