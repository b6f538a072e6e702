/*
 * Keeps a high-contrast flag on a scene component reachable through a static instance, raising a
 * static event when its value changes.
 */
using UnityEngine;
using System;

namespace ZalnoFen
{
	public class AccessibilityDepot : MonoBehaviour 
	{
		public	static AccessibilityDepot		Instance { get; private set; }

		public	static	event	Action			AccessibilityOptionsChanged;

		private	bool							highContrast;
		public	bool							HighContrast
		{
			get { return highContrast; }
			set
			{
				if (value != highContrast)
				{
					highContrast		= value;

	                if (AccessibilityOptionsChanged != null)
	                    AccessibilityOptionsChanged ();
				}
			}
		}

		protected virtual void Awake ()
		{
			Instance = this;
		}

		protected virtual void OnDestroy ()
		{
			// Clears only its own registration, so destroying a superseded copy keeps the newer
			// one.
			if (Instance == this)
				Instance = null;
		}
	}
}
