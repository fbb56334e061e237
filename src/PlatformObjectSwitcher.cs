using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Activates the listed objects and deactivates the others for the running platform only; platforms
/// without an entry are left untouched.
/// </summary>
public class PlatformObjectSwitcher : MonoBehaviour
{
	[Serializable]
	class PlatformObject
	{
		public RuntimePlatform platform;
		public GameObject[] enabledObjects;
		public GameObject[] disabledObjects;

		/// <summary>
		/// The disabledObjects array gets the opposite state of enabledObjects.
		/// </summary>
		public void SetActive(bool isActive)
		{
			foreach (var obj in enabledObjects)
			{
				obj.SetActive(isActive);
			}

			foreach (var obj in disabledObjects)
			{
				obj.SetActive(!isActive);
			}
		}

	}

	[Header("used only in editor")]
	[SerializeField] private RuntimePlatform _testPlatform;
	[SerializeField] private bool _isTest;
	private RuntimePlatform _currentPlatform;

	[Header("platform objects")]
	[SerializeField] private List<PlatformObject> _objects;

	private void Awake()
	{

		_currentPlatform = Application.platform;
#if UNITY_EDITOR
		if (_isTest)
		{
			_currentPlatform = _testPlatform;
		}
#endif

		// Only the first entry for a platform applies; duplicates are ignored.
		_objects.Find(platformObject => platformObject.platform == _currentPlatform)?.SetActive(true);
	}
}
