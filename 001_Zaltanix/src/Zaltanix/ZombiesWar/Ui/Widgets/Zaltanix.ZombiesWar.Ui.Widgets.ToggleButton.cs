/*
 * A Unity button that flips between an active and an inactive state on each click, swapping its
 * color block and localized label key and passing the new state to subscribers. Clicks reach
 * Toggle through the Button listener added in Awake, and SetActive forces a state through the same
 * path.
 */
using Zaltanix.ZombiesWar.Utils.Localization;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Zaltanix.ZombiesWar.Ui.Widgets
{
	[RequireComponent(typeof(Button))]
	public class ToggleButton : MonoBehaviour
	{
		private Button _button;
		[SerializeField]
		private LocalizedLabel _label;
		[SerializeField]
		private string _activeKey;
		[SerializeField]
		private string _unactiveKey;
		[Header("Active")]
		[SerializeField]
		private ColorBlock _activeColorBlock;
		[Header("Unactive")]
		[SerializeField]
		private ColorBlock _unactiveColorBlock;
		private bool _active;
		private Action<bool> onClick;
		public ToggleButton()
		{
			_active = true;
		}
		private void Awake()
		{
			_button = GetComponent<Button>();
			// Removing before adding keeps Toggle registered only once on the Button.
			_button.onClick.RemoveListener(Toggle);
			_button.onClick.AddListener(Toggle);
			onClick += delegate
			{
			};
		}
		public void AddListener(Action<bool> listener)
		{
			onClick = (Action<bool>)Delegate.Combine(onClick, listener);
		}
		public void RemoveListener(Action<bool> listener)
		{
			onClick = (Action<bool>)Delegate.Remove(onClick, listener);
		}
		public void Toggle()
		{
			_active = !_active;
			_button.colors = _active ? _activeColorBlock : _unactiveColorBlock;
			if (_label != null)
			{
				_label.key = (_active ? _activeKey : _unactiveKey);
				_label.Localize();
			}
			if (onClick != null)
			{
				onClick(_active);
			}
		}
		public void SetActive(bool active)
		{
			// Pre-inverting lets Toggle flip it back, so SetActive(true) ends active and still
			// repaints and notifies listeners even when already active.
			_active = !active;
			Toggle();
		}
	}
}
