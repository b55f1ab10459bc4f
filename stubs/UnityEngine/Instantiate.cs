// Stand-in for part of the Unity engine: what Object.Instantiate does. A GameObject is copied with its children and
// components: new component instances (so field initializers run) get the serialized fields of the originals
// (public or [SerializeField], not [NonSerialized], not static or readonly), with references to parts of the
// original hierarchy pointed at the copy's own parts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	internal static class Cloner {
		const int MaxDepth = 10;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			if (original is GameObject go) return CloneGameObject(go, position, rotation);
			if (original is ScriptableObject so) {
				var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				copy.m_Name = so.m_Name + "(Clone)";
				CopyFields(so, copy, new Dictionary<Object, Object> { { so, copy } }, 0);
				Engine.AwakeScriptable(copy);
				return copy;
			}
			// Only GameObjects and ScriptableObjects can be copied in this stub, and anything else
			// throws NotSupportedException. Unity's Instantiate also accepts a Component, copying
			// its whole GameObject and returning the matching component of the copy, as well as
			// other assets such as Materials.
			throw new NotSupportedException("Instantiate of " + original.GetType());
		}

		static GameObject CloneGameObject(GameObject original, Vector3? position, Quaternion? rotation) {
			var map = new Dictionary<Object, Object>();
			GameObject root = Build(original, null, map);
			root.m_Name = original.m_Name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component c) CopyFields(c, pair.Value, map, 0);
			}
			root.m_Transform.position = position ?? original.m_Transform.position;
			root.m_Transform.rotation = rotation ?? original.m_Transform.rotation;
			if (root.activeInHierarchy) Engine.ActivationChanged(root, true);
			return root;
		}

		static GameObject Build(GameObject original, GameObject parent, Dictionary<Object, Object> map) {
			var go = new GameObject(original.m_Name) { m_ActiveSelf = original.m_ActiveSelf };
			if (original.m_Transform is RectTransform) Engine.MakeRect(go);
			map[original] = go;
			map[original.m_Transform] = go.m_Transform;
			foreach (Component c in original.m_Components) {
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Engine.Attach(go, copy);
				map[c] = copy;
			}
			if (parent != null) {
				go.m_Transform.m_Parent = parent.m_Transform;
				parent.m_Transform.m_Children.Add(go.m_Transform);
			}
			foreach (Transform child in original.m_Transform.m_Children) Build(child.m_GameObject, go, map);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth) {
			foreach (FieldInfo f in SerializedFields(from.GetType())) {
				f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth) {
			// A null field of a [Serializable] class type stays null in the copy here, whereas
			// Unity's serializer gives such a field a new default instance of the class.
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			if (value is Array array) {
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
				return copy;
			}
			if (value is IList list) {
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(CopyValue(item, map, depth));
				return copy;
			}
			if (depth >= MaxDepth) return null;
			object plain = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(value, plain, map, depth + 1);
			return plain;
		}

		// The fields Unity serializes, base classes included.
		internal static FieldInfo[] SerializedFields(Type type) {
			lock (s_Fields) {
				if (s_Fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
				var fields = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
						if (!IsSerializable(f.FieldType)) continue;
						fields.Add(f);
					}
				}
				FieldInfo[] result = fields.ToArray();
				s_Fields[type] = result;
				return result;
			}
		}

		internal static bool IsSerializable(Type t) {
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
			return IsElement(t);
		}

		static bool IsElement(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return false;
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.Namespace == null || !t.Namespace.StartsWith("System");
		}
	}
}
