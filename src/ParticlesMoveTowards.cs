/*
 * Pulls every particle of this system toward a scene object after a delay, giving all particles a
 * single shared position. OnEnable records the start position and starts a coroutine that waits
 * delay seconds. Every frame after that, it picks a target name from the parent's name, finds that
 * object and writes the same lerped position into each particle. Progress is t / duration through
 * the motion curve, so with duration 1 and a linear curve the particles sit halfway after 0.5 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(ParticleSystem))]
public class ParticlesMoveTowards : MonoBehaviour
{
	[SerializeField]
	private float duration = 1, delay = 1;

	[SerializeField]
	private AnimationCurve motion = AnimationCurve.Linear(0, 0, 1, 1);

	private Dictionary<string, Vector3> targets = new Dictionary<string, Vector3>(4);

	ParticleSystem particleSystem = null;
	ParticleSystem.Particle[] particles = null;
	int length = 0;

	float t = 0;

	Vector3 startPosition;

	private void Start()
	{
		particleSystem = GetComponent<ParticleSystem>();
	}

	void OnEnable ()
	{
		// Resetting t and the start position lets the effect replay from the object's current
		// position each time it is enabled.
		t = 0;
		startPosition = transform.position;
		StartCoroutine(DelayedPositioning());
	}

	void InitializeIfNeeded()
	{
		
		if (particleSystem == null) particleSystem = GetComponent<ParticleSystem>();
		// The buffer is sized to main.maxParticles so GetParticles can fill it, and it is
		// reallocated only when too small.
		if (particles == null || particles.Length < particleSystem.main.maxParticles) particles = new ParticleSystem.Particle[particleSystem.main.maxParticles];
	}

	IEnumerator DelayedPositioning()
	{
		// Declared outside the loop, so a frame where Find returns null keeps the last found
		// target, or zero before any is found.
		var targetPosition = Vector3.zero;
		yield return new WaitForSeconds(delay);
		// The loop never exits on its own; it ends when the coroutine stops, as when the
		// GameObject is deactivated or destroyed.
		while (true)
		{
			yield return null;
			InitializeIfNeeded();

			// Names are checked in this order, so a parent name containing both "Bread" and "Coin"
			// targets RelojComida; a name matching none targets BotonIglesia.
			if (this.transform.parent.name.Contains("Bread"))
			{
				GameObject go = GameObject.Find("RelojComida");
				if (null != go)
					targetPosition = go.transform.position;
			}
			else
			if (this.transform.parent.name.Contains("Pray"))
			{
				GameObject go = GameObject.Find("RelojEspiritualidad");
				if (null != go)
					targetPosition = go.transform.position;
			}
			else
			if (this.transform.parent.name.Contains("Water"))
			{
				GameObject go = GameObject.Find("RelojAgua");
				if (null != go)
					targetPosition = go.transform.position;
			}
			else
			if (this.transform.parent.name.Contains("Coin"))
			{
				GameObject go = GameObject.Find("txtTalento");
				if (null != go)
					targetPosition = go.transform.position;
			}
			else
			{
				GameObject go = GameObject.Find("BotonIglesia");
				if (null != go)
					targetPosition = go.transform.position;
			}

			length = particleSystem.GetParticles(particles);
			t += Time.deltaTime;
			for (int i = 0; particles != null && i < particles.Length; i++)
			{
				// Vector3.Lerp clamps its factor, so once t passes duration with a curve ending at
				// 1, the particles stay on the target.
				particles[i].position = Vector3.Lerp(startPosition, targetPosition, motion.Evaluate(t / duration));
			}

			// Only the first length entries are written back, matching the count GetParticles
			// returned.
			particleSystem.SetParticles(particles, length);
		}
	}
}
