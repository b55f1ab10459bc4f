// Stand-in for part of the Unity engine: JsonUtility.FromJsonOverwrite, filling the fields Unity serializes
// (public or [SerializeField]; nested [Serializable] classes, arrays, List<T>, enums as numbers). Keys missing
// from the text leave their fields as they are. The parsing is System.Text.Json's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	public static class JsonUtility {
		public static void FromJsonOverwrite(string json, object objectToOverwrite) {
			// Malformed text throws System.Text.Json's JsonException here, while Unity reports a
			// JSON parse error as an ArgumentException.
			using (JsonDocument doc = JsonDocument.Parse(json)) {
				Fill(doc.RootElement, objectToOverwrite);
			}
		}

		static void Fill(JsonElement obj, object target) {
			if (obj.ValueKind != JsonValueKind.Object) return;
			foreach (FieldInfo f in Cloner.SerializedFields(target.GetType())) {
				if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
				if (!obj.TryGetProperty(f.Name, out JsonElement value)) continue;
				f.SetValue(target, Read(value, f.FieldType, f.GetValue(target)));
			}
		}

		static object Read(JsonElement e, Type t, object current) {
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? null : e.GetRawText();
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
			if (t.IsEnum) return Enum.ToObject(t, (long)Number(e));
			if (t.IsPrimitive) return Convert.ChangeType(t == typeof(float) || t == typeof(double) ? Number(e) : Math.Truncate(Number(e)), t);
			if (t.IsArray) {
				Type et = t.GetElementType();
				int n = e.ValueKind == JsonValueKind.Array ? e.GetArrayLength() : 0;
				Array array = Array.CreateInstance(et, n);
				for (int i = 0; i < n; i++) array.SetValue(Read(e[i], et, null), i);
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				Type et = t.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(t);
				if (e.ValueKind == JsonValueKind.Array) {
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item, et, null));
				}
				return list;
			}
			object target = current ?? Activator.CreateInstance(t, true);
			Fill(e, target);
			return target;
		}

		static double Number(JsonElement e) {
			return e.ValueKind == JsonValueKind.Number ? e.GetDouble() : 0;
		}
	}
}
