// Stand-in for the Unity engine's scene objects: Object, GameObject, Component, Behaviour and
// MonoBehaviour. Only the members that the game's scripts call, plus what the host (example/)
// needs to build a scene. The frame loop that drives them is in Scene.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>Removes the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!(obj is null))
			{
				Scene.destroyQueue.Add(obj);
			}
		}

		/// <summary>Copies a GameObject, its children and its components' field values into the scene.</summary>
		public static GameObject Instantiate(GameObject original)
		{
			GameObject copy = original.Clone(null);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return Scene.objects.Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components).OfType<T>().FirstOrDefault();
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;

		/// <summary>A new object in the scene.</summary>
		public GameObject(string name) : this(name, true)
		{
		}

		private GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			if (inScene)
			{
				Scene.objects.Add(this);
			}
		}

		/// <summary>For the host: an object kept out of the scene, for Instantiate to copy.</summary>
		public static GameObject Prefab(string name) => new GameObject(name, false);

		public Transform transform { get; }

		public bool activeSelf => active;

		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public static GameObject Find(string name)
		{
			return Scene.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Scene.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy)
			{
				Scene.Enabled(this);
			}
		}

		public bool CompareTag(string tag) => this.tag == tag;

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			return c;
		}

		private void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name, true) { tag = tag, layer = layer, active = active };
			copy.transform.CopyLocal(transform, parent);
			foreach (Component c in components.Where(c => !(c is Transform)))
			{
				copy.Attach(c.Copy());
			}
			foreach (Transform child in transform.children.ToList())
			{
				child.gameObject.Clone(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public override string name
		{
			get => gameObject.name;
			set => gameObject.name = value;
		}

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public bool CompareTag(string tag) => gameObject.CompareTag(tag);

		internal virtual Component Copy()
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = null;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Scene.coroutines.Add(c);
			c.Next();
			return c;
		}

		internal override Component Copy()
		{
			MonoBehaviour c = (MonoBehaviour)base.Copy();
			c.awoken = false;
			c.started = false;
			return c;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal bool done;

		internal void Next()
		{
			if (!routine.MoveNext())
			{
				done = true;
				return;
			}
			float wait = routine.Current is WaitForSeconds w ? w.seconds : 0f;
			resumeAt = Scene.time + wait;
		}
	}
}
