// Stand-in for the small Unity engine types: sprites and renderers without rendering, time, random, logging and the attributes.
using System;

namespace UnityEngine
{
	public sealed class Sprite : Object { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public bool flipX;
	}

	/// <summary> The stand-in has no geometry: a rect carries no values. </summary>
	public struct Rect { }

	public struct Color
	{
		public float r, g, b, a;
	}

	public static class Time
	{
		/// <summary>
		/// Stays 0 until something in this assembly sets it, unlike Unity, which updates it every
		/// frame.
		/// </summary>
		public static float deltaTime { get; internal set; }
	}

	public static class Random
	{
		private static System.Random _random = new();

		public static void InitState(int seed) => _random = new System.Random(seed);

		/// <summary> A value in [min, max); Unity swaps reversed bounds, giving (max, min]. </summary>
		public static int Range(int minInclusive, int maxExclusive) =>
			minInclusive <= maxExclusive ? (minInclusive == maxExclusive ? minInclusive : _random.Next(minInclusive, maxExclusive)) : _random.Next(maxExclusive + 1, minInclusive + 1);

		/// <summary>
		/// NextDouble stays below 1, so this stub never returns maxInclusive, unlike Unity, where
		/// the upper bound can be returned.
		/// </summary>
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
	}

	public static class Debug
	{
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	public abstract class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : PropertyAttribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TextAreaAttribute : PropertyAttribute
	{
		public TextAreaAttribute() { }
		public TextAreaAttribute(int minLines, int maxLines) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite;

		/// <summary>
		/// Does nothing here, whereas Unity resizes the image's RectTransform to the sprite's pixel
		/// size.
		/// </summary>
		public void SetNativeSize() { }
	}
}

namespace UnityEngine.Localization
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisplayNameAttribute : Attribute
	{
		public DisplayNameAttribute(string name) { }
	}
}

namespace UnityEngine.Localization.SmartFormat.Core.Extensions
{
	public interface IFormattingInfo
	{
		void Write(string text);
	}
}

namespace Sirenix.OdinInspector
{
	public struct ValueDropdownItem<T>
	{
		public string Text;
		public T Value;

		public ValueDropdownItem(string text, T value)
		{
			Text = text;
			Value = value;
		}
	}
}
