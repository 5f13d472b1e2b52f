// Stand-in for the Unity engine's UnityEngine.UI: Button, Image, Text, CanvasGroup, Slider, Toggle,
// ToggleGroup, the layout groups and GraphicRaycaster. Plain values and events; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public abstract class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	/// <summary>Comes with an Image on the same object, as the editor adds one.</summary>
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public Image image;
		internal override void OnAdded() { image = GetComponent<Image>() ?? gameObject.AddComponent<Image>(); }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}

	/// <summary>value stays within minValue..maxValue (whole when wholeNumbers); a change raises onValueChanged.</summary>
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue, maxValue = 1;
		public bool wholeNumbers;
		float current;

		public float value
		{
			get => current;
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	/// <summary>A change of isOn raises onValueChanged; turning one on in a group turns the group's others off.</summary>
	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		bool on;

		public bool isOn
		{
			get => on;
			set
			{
				if (value == on) return;
				if (!value && group != null && !group.allowSwitchOff && group.ActiveToggles().All(t => t == this)) return;
				on = value;
				if (value && group != null)
					foreach (Toggle other in group.Toggles()) if (other != this) other.isOn = false;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ToggleGroup : Behaviour
	{
		public bool allowSwitchOff;
		internal IEnumerable<Toggle> Toggles() => GameObject.all.SelectMany(g => g.components).OfType<Toggle>().Where(t => t.group == this).ToArray();
		public IEnumerable<Toggle> ActiveToggles() => Toggles().Where(t => t.isOn);
	}

	public abstract class LayoutGroup : Behaviour
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint { FixedColumnCount }
		public Constraint constraint;
		public int constraintCount = 2;
	}

	public class VerticalLayoutGroup : LayoutGroup
	{
	}

	public class HorizontalLayoutGroup : LayoutGroup
	{
	}

	public class GraphicRaycaster : Behaviour
	{
	}
}
