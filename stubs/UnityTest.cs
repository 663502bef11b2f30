// Stand-in for Unity Test Tools' assertion component (namespace UnityTest): ActionBase, the
// ComparerBase/ComparerBaseGeneric<T> comparers and AssertionComponent. An action reads the value
// of a member of a GameObject (thisPropertyPath, e.g. "Transform.position.x", "activeSelf", or ""
// for the object itself) by reflection and compares it; a comparer compares it with a constant,
// with another object's member, or with null. A failure is written to the log as an error.
using System;
using System.Reflection;
using UnityEngine;

namespace UnityTest
{
	public abstract class ActionBase
	{
		public GameObject go;
		public string thisPropertyPath = "";

		protected virtual bool UseCache { get { return false; } }

		protected abstract bool Compare(object objVal);

		public virtual Type[] GetAccepatbleTypesForA()
		{
			return null;
		}

		public virtual Type GetParameterType()
		{
			return typeof(object);
		}

		/// <summary>Reads the value at go/thisPropertyPath and compares it.</summary>
		public bool Compare()
		{
			return Compare(ResolveValue(go, thisPropertyPath));
		}

		public virtual string GetFailureMessage()
		{
			return GetType().Name + " assertion failed.\n" + (go == null ? "null" : go.name) + "." + thisPropertyPath
				+ " failed. Value: " + ResolveValue(go, thisPropertyPath);
		}

		public void Fail(AssertionComponent assertion)
		{
			Debug.LogError(GetFailureMessage() + " (checks performed: " + assertion.checksPerformed + ")");
		}

		/// <summary>
		/// The value of a dotted member path on a GameObject: the first part names a GameObject
		/// member or, failing that, a component type on it; the rest are fields or properties.
		/// </summary>
		protected static object ResolveValue(GameObject target, string path)
		{
			if (target == null) throw new ArgumentNullException("target");
			if (string.IsNullOrEmpty(path)) return target;
			string[] parts = path.Split('.');
			object current = target;
			int start = 0;
			if (FindMember(typeof(GameObject), parts[0]) == null) {
				current = null;
				foreach (Component c in target.GetComponents<Component>()) {
					for (Type t = c.GetType(); t != null && current == null; t = t.BaseType) {
						if (t.Name == parts[0]) current = c;
					}
				}
				if (current == null) throw new ArgumentException("No component " + parts[0] + " on " + target.name);
				start = 1;
			}
			for (int i = start; i < parts.Length; i++) {
				if (current == null) throw new NullReferenceException(path + ": " + parts[i - 1] + " is null");
				MemberInfo member = FindMember(current.GetType(), parts[i]);
				if (member == null) throw new ArgumentException("No member " + parts[i] + " in " + current.GetType().Name);
				current = member is FieldInfo ? ((FieldInfo)member).GetValue(current) : ((PropertyInfo)member).GetValue(current, null);
			}
			return current;
		}

		static MemberInfo FindMember(Type type, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = type; t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(name, flags | BindingFlags.DeclaredOnly);
				if (f != null) return f;
				PropertyInfo p = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
				if (p != null && p.GetIndexParameters().Length == 0) return p;
			}
			return null;
		}
	}

	public abstract class ComparerBase : ActionBase
	{
		public enum CompareToType { CompareToObject, CompareToConstantValue, CompareToNull }

		public CompareToType compareToType = CompareToType.CompareToObject;
		public GameObject other;
		public string otherPropertyPath = "";

		protected abstract bool Compare(object a, object b);

		protected virtual object ConstValue { get { return null; } }

		protected override bool Compare(object a)
		{
			object b;
			if (compareToType == CompareToType.CompareToConstantValue) b = ConstValue;
			else if (compareToType == CompareToType.CompareToNull) b = null;
			else b = ResolveValue(other, otherPropertyPath);
			return Compare(a, b);
		}
	}

	/// <summary>Compares two values of type T; a null on either side only equals another null.</summary>
	public abstract class ComparerBaseGeneric<T> : ComparerBase
	{
		public T constantValueGeneric;

		protected override object ConstValue { get { return constantValueGeneric; } }

		protected override bool UseCache { get { return true; } }

		protected abstract bool Compare(T a, T b);

		protected override bool Compare(object a, object b)
		{
			if (a == null || b == null) return a == null && b == null;
			return Compare((T)a, (T)b);
		}

		public override Type[] GetAccepatbleTypesForA()
		{
			return new Type[] { typeof(T) };
		}

		public override Type GetParameterType()
		{
			return typeof(T);
		}
	}

	public class AssertionComponent : MonoBehaviour
	{
		public ActionBase Action;
		public bool hasFailed;
		public int checksPerformed;
	}
}
