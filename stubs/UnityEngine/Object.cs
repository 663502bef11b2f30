// Stand-in for UnityEngine.Object: the base of engine objects. Gives the name, Unity's "fake null"
// (a destroyed object compares equal to null), Instantiate (clones a whole hierarchy and remaps the
// references that point inside it), deferred Destroy, DestroyImmediate and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Host.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null) { go.DestroyHierarchy(); return; }
			Component c = obj as Component;
			if (c != null) { c.gameObject.DestroyComponent(c); return; }
			obj.destroyed = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Host.LiveObjects) {
				if (type.IsInstanceOfType(go)) found.Add(go);
				else foreach (Component c in go.ComponentsSnapshot()) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		// ---- Instantiate ----

		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).gameObject;
			if (source == null) {
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(source, null, map);
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Value is Component) RemapFields(pair.Value, map);
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Value is Component) ((Component)pair.Value).ResetAfterClone();
			root.name = source.name + "(Clone)";
			Transform t = root.transform;
			t.localPosition = placed ? position : source.transform.position;
			t.localRotation = placed ? rotation : source.transform.rotation;
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Value is GameObject) Host.Register((GameObject)pair.Value);
			root.Propagate();
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source, parent);
			map[source] = go;
			foreach (Component c in source.ComponentsSnapshot()) {
				// The memberwise copy carries every field of the component, private and
				// non-serialized ones included, and later steps only swap references that point
				// inside the cloned hierarchy. Unity's Instantiate copies only serialized fields
				// and leaves the rest at their defaults.
				Component copy = (Component)c.MemberwiseClone();
				map[c] = copy;
				go.AttachClone(copy);
			}
			if (parent != null) go.AttachCloneTo(parent);
			foreach (Transform child in source.transform.ChildrenSnapshot()) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> remapFields = new Dictionary<Type, FieldInfo[]>();

		// Reference-type fields declared below the engine base classes (whose own bookkeeping is reset).
		static FieldInfo[] FieldsOf(Type type)
		{
			FieldInfo[] fields;
			if (remapFields.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.FieldType.IsValueType && f.FieldType != typeof(string)) list.Add(f);
			fields = list.ToArray();
			remapFields[type] = fields;
			return fields;
		}

		static void RemapFields(object target, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in FieldsOf(target.GetType())) {
				object value = f.GetValue(target);
				object mapped = Remap(value, map);
				if (!ReferenceEquals(value, mapped)) f.SetValue(target, mapped);
			}
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			Array array = value as Array;
			if (array != null) {
				Array copy = (Array)array.Clone();
				if (!array.GetType().GetElementType().IsValueType && array.Rank == 1)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(Remap(item, map));
				return list;
			}
			Delegate del = value as Delegate;
			if (del != null) {
				Delegate result = null;
				foreach (Delegate d in del.GetInvocationList())
					result = Delegate.Combine(result, d.Target != null && map.TryGetValue(d.Target, out mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d);
				return result;
			}
			return value;
		}
	}
}
