using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// One particle; its Age runs from 0 to 1 over its lifetime and picks values from the emitter
/// curves.
/// </summary>
public class Particle
{
	public Vector3 Position = Vector3.zero; //!< Current particle position.
	public Quaternion Rotation = Quaternion.identity; //!< Current particle rotation.
	public Vector3 Scale = Vector3.one; //!< Current particle scale.
	public Color MainColor = Color.white; //!< Current particle color.
	public Vector3 Velocity = Vector3.zero; //!< Current particle velocity.
	public float Age = 0f; //!< Current particle age.
	public float AgeInc = 0f; //!< Current particle age increment/second.
	public ParticlesEmitter Emitter;

	public bool UpdateParticle ()
	{
		// Radial push follows the emitter's direction of travel since the last step, and the
		// tangent push is at right angles to it.
		Vector3 offset = Emitter.PrevPosition - Emitter.transform.position;
		offset.Normalize();
		
		Vector3 tangent = offset;
		offset *= Emitter.RadialAccel;
		
		float tc = tangent.x;
		tangent.x = - tangent.y;
		tangent.y = tc;
		
		tangent *= Emitter.TangentAccel;
		
		Velocity += (offset + tangent) * Time.fixedDeltaTime;
		
		// Gravity is added to the speed each step as is, not scaled by the time step.
		Velocity.y += Emitter.Gravity.Evaluate (Age);
		
		Position += Velocity;
		// Particles are kept on the emitter's z plane.
		Position = new Vector3 (Position.x, Position.y, Emitter.transform.position.z);
		
		Rotation = Quaternion.Euler (0, 0, Emitter.Spin.Evaluate (Age) * 360) * Emitter.gameObject.transform.localRotation;
		float s = Emitter.Size.Evaluate (Age);
		Scale = Vector3.Scale(new Vector3 (s, s, s), Emitter.gameObject.transform.localScale);
		
		MainColor = Emitter.Colors.GetColor (Age);
		
		// AgeInc is 1 / lifetime, e.g. 2 s gives 0.5 per second, so Age reaches 1 when the
		// lifetime is over.
		Age += AgeInc * Time.fixedDeltaTime;
		
		if (Age >= 1f)
			return false; // remove particle
		
		return true; // don't remove particle
	}
}

/// <summary>
/// Runs in the editor too, to preview particles without playing.
/// </summary>
[ExecuteInEditMode]
public class ParticlesEmitter : MonoBehaviourEx
{
	public int Emission; //!< Particles generate for second.
	public int MaxParticles; //!< Maximum of particles supported by emitter.
	public float Lifetime; //!< Emitter lifetime (-1 if emitted non-stop).
	public bool Relative; //!< Movement/creation relative to previous emitter position.
	public bool FromtToBack; //!< Render front to back or back to front.
	public bool Group; //!< Use group movement or not;
	public float LifeMin; //!< Minimum of particle lifetime.
	public float LifeMax; //!< Maximum of particle lifetime.
	public bool LifeRandomize; //!< LifeMin and LifeMax or LifeMax permanently.
	public float Direction; //!< Particle velocity direction (0 - right, PI\2 - down, PI - left, 3/4*PI - up, 2*PI - right).
	public float Spread; //!< Spreading degree (in radians).
	public AnimationCurve Speed; //!< Animation speed (pps).
	public AnimationCurve Gravity; //!< Animation gravity (pps).
	public float RadialAccel; //!< Radial acceleration (pps).
	public float TangentAccel; //!< Tangent acceleration (pps).
	public AnimationCurve Size; //!< Animation size (1 - normal scale).
	public AnimationCurve Spin; //!< Animation spin (1 - full cycle around Z axis per second, -1 - inverse rotation).
	public ColorGradient Colors; //!< Animation colors.
	public Texture Texture; //!< Hardware particle texture;
	public Shader Shader;
	
	private float m_Age = 0f;
	private float m_EmissionResidue = 0f;
	public Vector3 PrevPosition = Vector3.zero;
	private Mesh m_Mesh;
	private Material m_Material;
	private bool m_Emitting = true;
	private List<Particle> m_Particles = new List<Particle>();
	public bool Continius = true;
	
	public event Action onDestroyEvent;
	
	public int ParticlesCount {
		get {
			return m_Particles.Count;
		}
	}
	
	void Awake ()
	{
		Resize();
	}
	
	/// <summary>
	/// Builds the quad at the texture's pixel size centred on the origin, and the material; each is
	/// built only when missing.
	/// </summary>
	public void Resize ()
	{
		if(m_Mesh == null)
		{
			m_Mesh = new Mesh();
			
			if(Texture != null)
			{
				float w = Texture.width * 0.5f;
				float h = Texture.height * 0.5f;
				
				m_Mesh.vertices = new Vector3[] { new Vector3(-w, -h), new Vector3(-w, h), new Vector3(w, h), new Vector3(w, -h) };
				m_Mesh.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
				m_Mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };
			}
		}
		
		if(m_Material == null)
		{
			if (Shader == null)
				Shader = ShaderHelper.Find("Sprites/Normal");
			
			m_Material = new Material(Shader);
			m_Material.mainTexture = Texture;
		}
	}

	/// <summary>
	/// Each particle is drawn as its own mesh with its own colour.
	/// </summary>
	void OnRenderObject()
	{
		if (m_Material == null || m_Mesh == null)
			return;

		if (m_Particles.Count > 0) {
			for (int i = 0; i < m_Particles.Count; i++) {
				m_Material.SetColor ("_Color", m_Particles [i].MainColor);
				m_Material.SetPass (0);
				
				Matrix4x4 matrix = Matrix4x4.TRS (m_Particles [i].Position, m_Particles [i].Rotation, m_Particles [i].Scale);
				Graphics.DrawMeshNow (m_Mesh, matrix, 0);
			}
		}
	}
	
	void FixedUpdate ()
	{
		if (!Continius) 
		{
			m_Age += Time.fixedDeltaTime;
			if (m_Age >= Lifetime) {
				m_Emitting = false;
			}
		}
		
		// After emitting stops, the object is destroyed only once the last particle is gone;
		// onDestroyEvent is raised first.
		if (!m_Emitting) {
			if (ParticlesCount < 1) {
				if (onDestroyEvent != null) {
					onDestroyEvent ();
				}
				DestroyImmediate (base.gameObject, true);
				return;
			}
		} else {
			// The fraction left over is carried to the next step, e.g. 30 per second at 0.02 s
			// gives 0.6, so a particle comes out every second step.
			float n = Emission * Time.fixedDeltaTime + m_EmissionResidue;
			int count = (int)n;
			m_EmissionResidue = n - count;
			
			// Creating new particles
			for (int i = 0; i < count; i++) {
				if (ParticlesCount >= MaxParticles)
					break;
				
				Particle p = new Particle ();
				
				// Spreads new particles along the path moved since the last step so a fast emitter
				// leaves no gaps.
				p.Position = PrevPosition + (transform.position - PrevPosition) * Randomizer.Float (0f, 1f); // linear emitting between prev and curr points
				p.Emitter = this;
				p.Age = 0f;
				
				float ttl = 0f;
				if (LifeRandomize) {
					ttl = Randomizer.Float (LifeMin, LifeMax);
				} else {
					ttl = LifeMax;
				}
				// LifeMax is used alone unless LifeRandomize is set; a lifetime of 0 gives an
				// infinite AgeInc and the particle is removed on its first update.
				p.AgeInc = 1f / ttl;
				
				float a = Direction - Mathf.PI / 2f + Randomizer.Float (0f, Spread) - Spread / 2f;
				
				// Start speed is set only for Relative emitters; the others start at rest.
				if (Relative) {
					a += Mathf.Deg2Rad * Vector3.Angle (PrevPosition, transform.position) + Mathf.PI / 2f;
					p.Velocity.x = Mathf.Cos (a);
					p.Velocity.y = Mathf.Sin (a);
				}
				
				m_Particles.Add (p);
			}
		}
		
		// Update particles
		m_Particles.RemoveAll (RemoveParticlePredicate);
		
		if (gameObject != null) {
			PrevPosition = gameObject.transform.position;
		}
		
		// In edit mode a material that lost its texture is built again.
		if (!Application.isPlaying && Texture != null && ParticlesCount > 0 && m_Material != null && m_Material.mainTexture == null) {
			// hack
			
			DestroyImmediate (m_Material);
			DestroyImmediate (m_Mesh);
			m_Material = null;
			m_Mesh = null;
			
			Resize ();
		}
	}
	
	static bool RemoveParticlePredicate (Particle particle)
	{
		return !particle.UpdateParticle ();
	}
	
	/// <summary>
	/// Stops emitting but lets live particles end before the object is destroyed.
	/// </summary>
	public void DestroySoft()
	{
		m_Emitting = false;
	}
}
