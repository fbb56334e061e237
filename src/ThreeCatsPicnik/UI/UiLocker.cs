/*
 * Blocks the UI while any owner holds a lock. Owners are kept in a list, the GameObject stays
 * active whenever that list is non-empty, and an optional label shows text given at lock time.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace ThreeCatsPicnik.UI
{
	public class UiLocker : MonoBehaviour, IUiLocker
	{
		private readonly List<object> lockers = new List<object>();

		public bool IsLocked()
		{
			return lockers.Any();
		}

		public bool IsLocked(object locker)
		{
			return lockers.Contains(locker);
		}

		public void ChangeLockState(object locker, bool state, string text = null)
		{
			if (state)
			{
				Lock(locker, text);
			}
			else
			{
				Unlock(locker);
			}
		}

		[SerializeField]
		private TextMeshPro label;

		public void Lock(object locker, string text = null)
		{
			// Locking twice with the same owner is ignored, so a single Unlock releases it and the
			// first text stays.
			if (lockers.Contains(locker))
			{
				return;
			}

			lockers.Add(locker);
			gameObject.SetActive(true);

			SetLabelText(text);
		}

		public void Unlock(object locker)
		{
			if (!lockers.Contains(locker))
			{
				return;
			}

			// The label is hidden on every release, even when other owners still hold the lock.
			ResetLabelText();

			lockers.Remove(locker);

			if (lockers.Count == 0)
			{
				gameObject.SetActive(false);	
			}
		}

		private void SetLabelText(string text)
		{
			if (label == null || string.IsNullOrEmpty(text))
			{
				return;
			}

			label.text = text;
			label.gameObject.SetActive(true);
		}

		private void ResetLabelText()
		{
			if (label == null)
			{
				return;
			}

			label.gameObject.SetActive(false);
			label.text = string.Empty;
		}
	}
}
