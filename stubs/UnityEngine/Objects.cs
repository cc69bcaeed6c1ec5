// Stand-in for Unity's object model (the engine is not rebuilt here): objects, components, behaviours
// and the transform hierarchy, with the members that the scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// Copies a GameObject with its children and components (fields as they are, each Renderer with a
		// Material of its own) and places the copy, active, in the running scene.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var copy = Copy((GameObject)original, null);
			copy.SetActive(true);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject Copy(GameObject from, Transform parent)
		{
			var to = new GameObject(from.name) { tag = from.tag, active = from.active };
			to.transform.SetParent(parent);
			to.transform.localPosition = from.transform.localPosition;
			to.transform.localRotation = from.transform.localRotation;
			foreach (var c in from.components)
			{
				var k = (Component)c.MemberwiseClone();
				k.gameObject = to;
				to.components.Add(k);
				if (k is Renderer r && r.material != null)
					r.material = new Material { color = r.material.color };
				if (k is ParticleSystem p && p.playOnAwake)
					p.Play();
			}
			for (int i = 0; i < from.transform.childCount; ++i)
				Copy(from.transform.GetChild(i).gameObject, to.transform);
			return to;
		}

		// Takes effect at the end of the frame.
		public static void DestroyObject(Object obj) => Host.destroyed.Add((GameObject)obj);
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal bool active = true;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Host.Objects.Add(this);
		}

		// An inactive object stands for a prefab: no messages, not found by tag, not seen, not hit.
		public void SetActive(bool value) => active = value;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Renderer renderer => GetComponent<Renderer>();
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Renderer renderer => GetComponent<Renderer>();
		public Light light => GetComponent<Light>();
		public AudioSource audio => GetComponent<AudioSource>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		// Runs the named method of this script to its first yield at once; the host resumes it.
		public void StartCoroutine(string methodName) => Host.Run((IEnumerator)Host.Call(this, methodName));
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		readonly List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }

		// Keeps the local position and rotation.
		public void SetParent(Transform p)
		{
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}

		static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Inverse(parent.rotation) * value;
		}

		// Degrees in [0, 360), in Unity's order: z first, then x, then y.
		public Vector3 eulerAngles
		{
			get
			{
				var q = rotation;
				return new Vector3(Degrees(MathF.Asin(Math.Clamp(2 * (q.w * q.x - q.y * q.z), -1, 1))),
					Degrees(MathF.Atan2(2 * (q.w * q.y + q.x * q.z), 1 - 2 * (q.x * q.x + q.y * q.y))),
					Degrees(MathF.Atan2(2 * (q.w * q.z + q.x * q.y), 1 - 2 * (q.x * q.x + q.z * q.z))));
			}
		}

		static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;

		public Vector3 forward => rotation * Vector3.forward;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
		public void Translate(Vector3 v) => position += rotation * v;
		public void Rotate(Vector3 euler) => rotation *= Quaternion.Euler(euler.x, euler.y, euler.z);

		public void LookAt(Transform target)
		{
			if (Vector3.Distance(target.position, position) > 0)
				rotation = Quaternion.LookRotation(target.position - position);
		}
	}
}
