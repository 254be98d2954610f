// Stand-in for the Unity engine core: objects with Unity null, GameObjects with their components and lifecycle, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		/// <summary> Every object not destroyed, newest last: what Addressables resolves its keys against. </summary>
		internal static readonly List<Object> Live = new();

		private string _name = "";
		private bool _destroyed;

		public Object() { Live.Add(this); }

		public string name { get => _name; set => _name = value ?? ""; }

		private static bool IsDead(Object o) => o is null || o._destroyed;

		public static bool operator ==(Object a, Object b) => IsDead(a) || IsDead(b) ? IsDead(a) && IsDead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsDead(o);
		public override bool Equals(object other) => other is Object o ? this == o : other is null && _destroyed;
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

		public static void Destroy(Object obj)
		{
			// Destroys at once in this stub, unlike Unity, where Object.Destroy waits until after
			// the current frame's update loop before the object goes.
			if (obj) obj.OnDestroyed();
		}

		internal virtual void OnDestroyed()
		{
			_destroyed = true;
			Live.Remove(this);
		}

		/// <summary> Clones the GameObject of <paramref name="original"/> with its children and components, as Unity does for a prefab. </summary>
		public static T Instantiate<T>(T original, Transform parent = null) where T : Object
		{
			var root = original as GameObject ?? ((Component)(Object)original).gameObject;
			var clones = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var clone = root.CloneTree(clones);
			foreach (var pair in clones)
			{
				if (pair.Key is Component component and not Transform) SerializedFields.CopyFields(component, pair.Value, clones);
			}
			clone.name = root.name + "(Clone)";
			clone.transform.SetParent(parent);
			clone.SetActive(root.activeSelf);
			return (T)clones[original];
		}
	}

	/// <summary> What Unity's serializer does when it copies an object: serialized fields only, lists and [Serializable] classes copied deep. </summary>
	internal static class SerializedFields
	{
		internal static void CopyFields(object source, object target, Dictionary<object, object> clones)
		{
			for (var type = source.GetType(); type != null && type != typeof(Component); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(field)) field.SetValue(target, Copy(field.GetValue(source), clones));
				}
			}
		}

		internal static bool IsSerialized(FieldInfo field) =>
			!field.IsNotSerialized && !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType)
			&& (field.IsPublic || field.IsDefined(typeof(SerializeField)));

		private static object Copy(object value, Dictionary<object, object> clones)
		{
			switch (value)
			{
				case null: return null;
				case Object obj: return clones.TryGetValue(obj, out var clone) ? clone : obj;
				case IList list when value.GetType().IsGenericType:
					var copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (var item in list) copy.Add(Copy(item, clones));
					return copy;
			}
			var type = value.GetType();
			if (type.IsValueType || !type.IsSerializable || type == typeof(string)) return value;
			var instance = RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, instance, clones);
			return instance;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var instance = (T)Activator.CreateInstance(typeof(T), true);
			Messages.Send(instance, "Awake");
			Messages.Send(instance, "OnEnable");
			return instance;
		}
	}

	/// <summary> Calls Unity's magic methods by name, private ones included, as the engine does. </summary>
	internal static class Messages
	{
		internal static void Send(object target, string message)
		{
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method == null) continue;
				try
				{
					method.Invoke(target, null);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException!).Throw();
				}
				return;
			}
		}
	}

	public sealed class GameObject : Object
	{
		private readonly List<Component> _components = new();

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component
		{
			var component = (T)Activator.CreateInstance(typeof(T), true);
			Attach(component);
			if (activeInHierarchy && component is MonoBehaviour behaviour) behaviour.Enable();
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (var component in _components)
			{
				if (component is T found) return found;
			}
			return default;
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool wasActive = activeInHierarchy;
			activeSelf = value;
			if (wasActive != activeInHierarchy) Propagate(!wasActive);
		}

		private void Propagate(bool active)
		{
			foreach (var component in _components.ToArray())
			{
				if (component is not MonoBehaviour behaviour) continue;
				if (active) behaviour.Enable();
				else behaviour.Disable();
			}
			foreach (var child in transform.Children.ToArray())
			{
				if (!active || child.gameObject.activeSelf) child.gameObject.Propagate(active);
			}
		}

		private void Attach(Component component)
		{
			component.gameObject = this;
			if (component is Transform replacement)
			{
				if (transform != null)
				{
					replacement.SetParent(transform.parent);
					foreach (var child in transform.Children.ToArray()) child.SetParent(replacement);
					transform.SetParent(null);
					_components.Remove(transform);
				}
				transform = replacement;
			}
			_components.Add(component);
		}

		internal GameObject CloneTree(Dictionary<object, object> clones)
		{
			var clone = new GameObject(name) { activeSelf = false };
			clones[this] = clone;
			foreach (var component in _components)
			{
				var copy = component == transform && component.GetType() == typeof(Transform) ? clone.transform : (Component)Activator.CreateInstance(component.GetType(), true);
				if (copy != clone.transform) clone.Attach(copy);
				clones[component] = copy;
			}
			foreach (var child in transform.Children)
			{
				var childClone = child.gameObject.CloneTree(clones);
				childClone.transform.SetParent(clone.transform);
				childClone.activeSelf = child.gameObject.activeSelf;
			}
			return clone;
		}

		internal override void OnDestroyed()
		{
			SetActive(false);
			foreach (var child in transform.Children.ToArray()) child.gameObject.OnDestroyed();
			foreach (var component in _components.ToArray()) component.OnDestroyed();
			transform.SetParent(null);
			base.OnDestroyed();
		}

		internal void Remove(Component component) => _components.Remove(component);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal override void OnDestroyed()
		{
			gameObject.Remove(this);
			base.OnDestroyed();
		}
	}

	public class MonoBehaviour : Component
	{
		private static readonly List<MonoBehaviour> Enabled = new();
		private bool _awake;
		private bool _enabled;

		public bool isActiveAndEnabled => _enabled;

		/// <summary>
		/// Not a Unity member: the host's frame, which Unity runs itself.
		/// Sets <see cref="Time.deltaTime"/> and calls Update on every enabled behaviour.
		/// </summary>
		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			foreach (var behaviour in Enabled.ToArray())
			{
				// Only Update is sent; this stub never sends Start, unlike Unity, which calls
				// Start once before a behaviour's first Update.
				if (behaviour._enabled) Messages.Send(behaviour, "Update");
			}
		}

		internal void Enable()
		{
			if (_enabled) return;
			if (!_awake)
			{
				_awake = true;
				Messages.Send(this, "Awake");
			}
			_enabled = true;
			Enabled.Add(this);
			Messages.Send(this, "OnEnable");
		}

		internal void Disable()
		{
			if (!_enabled) return;
			_enabled = false;
			Enabled.Remove(this);
			Messages.Send(this, "OnDisable");
		}

		internal override void OnDestroyed()
		{
			Disable();
			if (_awake) Messages.Send(this, "OnDestroy");
			base.OnDestroyed();
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> Children = new();

		public Transform parent { get; private set; }
		public int childCount => Children.Count;
		public Transform GetChild(int index) => Children[index];

		/// <summary>
		/// worldPositionStays is ignored in this stub, which keeps no positions; Unity uses it to
		/// keep or drop the object's world position.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			parent?.Children.Remove(this);
			parent = newParent;
			newParent?.Children.Add(this);
		}
	}

	public sealed class RectTransform : Transform { }
}
