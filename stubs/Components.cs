// Stand-in for the Unity engine's built-in components that the game's scripts use: Animation,
// AudioSource (writes the sound's name out in place of the speakers), Rigidbody (holds its values;
// there is no physics solver), Collider and BoxCollider (the frame loop in Scene.cs sends their
// trigger messages) and GUITexture.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public float speed = 1f;
		internal float length;
	}

	public class Animation : Behaviour, IEnumerable
	{
		private readonly List<AnimationState> states = new List<AnimationState>();
		private AnimationState playing;
		private double started;

		/// <summary>For the host: a clip the model has, looping unless given a length in seconds.</summary>
		public void AddClip(string name, float length = 0f)
		{
			states.Add(new AnimationState { name = name, length = length });
		}

		/// <summary>Starts the clip if the model has it.</summary>
		public bool Play(string animation)
		{
			AnimationState state = states.FirstOrDefault(s => s.name == animation);
			if (state == null)
			{
				return false;
			}
			if (state != playing || !IsPlaying(animation))
			{
				playing = state;
				started = Scene.time;
			}
			return true;
		}

		/// <summary>No blending here: the clip simply takes over.</summary>
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		/// <summary>A clip with a length stops once it has run through at its speed.</summary>
		public bool IsPlaying(string name)
		{
			return playing != null && playing.name == name
				&& (playing.length == 0f || (Scene.time - started) * playing.speed < playing.length);
		}

		public IEnumerator GetEnumerator() => states.GetEnumerator();
	}

	public class AudioSource : Behaviour
	{
		public void Play()
		{
			Console.WriteLine("[sound] " + name);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class GUITexture : Behaviour
	{
		public Color color = new Color(1, 1, 1, 1);
	}
}
