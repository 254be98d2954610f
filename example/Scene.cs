// Plays the part of Unity's deserializer for the host: creates assets and components and sets their serialized fields by name,
// filling null lists and [Serializable] class fields with instances created uninitialized, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

internal static class Scene
{
	private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	public static T Asset<T>(string name, params (string path, object value)[] fields) where T : ScriptableObject
	{
		var asset = ScriptableObject.CreateInstance<T>();
		asset.name = name;
		return Set(Fill(asset), fields);
	}

	/// <summary> Adds a component with its fields set; on an active GameObject its Awake and OnEnable run before the fields are set, as in Unity. </summary>
	public static T Component<T>(GameObject go, params (string path, object value)[] fields) where T : Component => Set(Fill(go.AddComponent<T>()), fields);

	/// <summary> Sets fields by name; a path such as "_entries._pairs" goes through nested serialized objects. </summary>
	public static T Set<T>(T target, params (string path, object value)[] fields)
	{
		foreach (var (path, value) in fields)
		{
			var (owner, field) = Resolve(target, path);
			field.SetValue(owner, value);
		}
		return target;
	}

	public static object Get(object target, string path)
	{
		var (owner, field) = Resolve(target, path);
		return field.GetValue(owner);
	}

	/// <summary> Adds a new element to a serialized list of [Serializable] class instances and sets its fields. </summary>
	public static object Item(object target, string path, params (string path, object value)[] fields)
	{
		var list = (IList)Get(target, path);
		var item = Set(Fill(RuntimeHelpers.GetUninitializedObject(list.GetType().GetGenericArguments()[0])), fields);
		list.Add(item);
		return item;
	}

	public static T Fill<T>(T target)
	{
		for (var type = target.GetType(); type != null; type = type.BaseType)
		{
			foreach (var field in type.GetFields(Fields))
			{
				if (field.GetValue(target) != null || !SerializedFields.IsSerialized(field)) continue;
				var fieldType = field.FieldType;
				if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(target, Activator.CreateInstance(fieldType));
				else if (fieldType.IsSerializable && fieldType.IsClass && !fieldType.IsAbstract && fieldType != typeof(string))
					field.SetValue(target, Fill(RuntimeHelpers.GetUninitializedObject(fieldType)));
			}
		}
		return target;
	}

	private static (object owner, FieldInfo field) Resolve(object target, string path)
	{
		var names = path.Split('.');
		for (int i = 0; ; i++)
		{
			var field = Field(target.GetType(), names[i]);
			if (i == names.Length - 1) return (target, field);
			target = field.GetValue(target);
		}
	}

	private static FieldInfo Field(Type type, string name)
	{
		for (; type != null; type = type.BaseType)
		{
			var field = type.GetField(name, Fields);
			if (field != null) return field;
		}
		throw new MissingFieldException(name);
	}
}
