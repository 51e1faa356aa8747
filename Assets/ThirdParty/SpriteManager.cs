/*
 * Draws short-lived animated sprites from a 4x4 texture atlas as one batched mesh per frame. Emit
 * adds a particle. Update queues one quad per particle through DrawSprite, moves and damps the
 * particle, advances its animation frame, and drops it once past frame 11. LateUpdate turns all
 * queued quads into a single mesh with atlas UVs, submits it with Graphics.DrawMesh and empties
 * the queue, so quads must be requeued every frame to stay visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/Managers/SpriteManager")]
public class SpriteManager : MonoBehaviour
{
	/// <summary>
	/// Atlas cell given as a top-down start and size in UV units; Init must run before GetUV or
	/// GetAllUV, which read the cached corner arrays.
	/// </summary>
	[Serializable]
	public class Sprite
	{
		public Vector2 UvStart = default(Vector2);

		public Vector2 UvSize = default(Vector2);

		private Vector2[] baseUVs;

		private Vector2[] baseUVsFlip;

		public Sprite(Vector2 Start, Vector2 Size)
		{
			UvStart = Start;
			UvSize = Size;
		}

		/// <summary>
		/// Corners are stored top-left, top-right, bottom-right, bottom-left, matching
		/// baseVertices, with y mirrored as 1 - y. For start (0.25, 0.25) and size 0.25 the corners
		/// are (0.25,0.75), (0.5,0.75), (0.5,0.5), (0.25,0.5).
		/// </summary>
		public void Init()
		{
			baseUVs = new Vector2[4];
			baseUVsFlip = new Vector2[4];
			baseUVs[0] = new Vector2(UvStart.x, 1f - UvStart.y);
			baseUVs[1] = new Vector2(UvStart.x + UvSize.x, 1f - UvStart.y);
			baseUVs[2] = new Vector2(UvStart.x + UvSize.x, 1f - (UvStart.y + UvSize.y));
			baseUVs[3] = new Vector2(UvStart.x, 1f - (UvStart.y + UvSize.y));
			// The flipped set swaps left and right corners (0 with 1, 2 with 3), mirroring the
			// sprite horizontally.
			baseUVsFlip[1] = new Vector2(UvStart.x, 1f - UvStart.y);
			baseUVsFlip[0] = new Vector2(UvStart.x + UvSize.x, 1f - UvStart.y);
			baseUVsFlip[3] = new Vector2(UvStart.x + UvSize.x, 1f - (UvStart.y + UvSize.y));
			baseUVsFlip[2] = new Vector2(UvStart.x, 1f - (UvStart.y + UvSize.y));
		}

		public Vector2 GetUV(int index, bool flip)
		{
			if (flip)
			{
				return baseUVsFlip[index];
			}
			return baseUVs[index];
		}

		/// <summary>
		/// Returns the cached array itself, so writing into it changes that sprite's UVs for later
		/// draws.
		/// </summary>
		public Vector2[] GetAllUV(bool flip = false)
		{
			return flip ? baseUVsFlip : baseUVs;
		}
	}

	public class SpriteData
	{
		public Vector3 m_vPos;

		public float m_fSize;

		public float m_fSize2;

		public float m_fAngle;

		public float m_fBlend;

		public int m_nId;

		public bool m_bFlip;
	}

	public class Partikel
	{
		public Vector3 pos;

		public Vector3 vel;

		public float size;

		public float frame;

		public bool flip;

		public float rot;
	}

	private Sprite[] sprajty;

	private List<SpriteData> m_vQuadsToDraw = new List<SpriteData>();

	private List<Partikel> Particles = new List<Partikel>();

	public float Scale = 15f;

	public float AnimationSpeed = 20f;

	private Vector3[] baseVertices;

	private Mesh mesh;

	public Material mat;

	private void Awake()
	{
		// Sixteen equal cells fill the atlas row by row, so sprite id n sits at column n % 4, row
		// n / 4.
		sprajty = new Sprite[16];
		sprajty[0] = new Sprite(new Vector2(0f, 0f), new Vector2(0.25f, 0.25f));
		sprajty[1] = new Sprite(new Vector2(0.25f, 0f), new Vector2(0.25f, 0.25f));
		sprajty[2] = new Sprite(new Vector2(0.5f, 0f), new Vector2(0.25f, 0.25f));
		sprajty[3] = new Sprite(new Vector2(0.75f, 0f), new Vector2(0.25f, 0.25f));
		sprajty[4] = new Sprite(new Vector2(0f, 0.25f), new Vector2(0.25f, 0.25f));
		sprajty[5] = new Sprite(new Vector2(0.25f, 0.25f), new Vector2(0.25f, 0.25f));
		sprajty[6] = new Sprite(new Vector2(0.5f, 0.25f), new Vector2(0.25f, 0.25f));
		sprajty[7] = new Sprite(new Vector2(0.75f, 0.25f), new Vector2(0.25f, 0.25f));
		sprajty[8] = new Sprite(new Vector2(0f, 0.5f), new Vector2(0.25f, 0.25f));
		sprajty[9] = new Sprite(new Vector2(0.25f, 0.5f), new Vector2(0.25f, 0.25f));
		sprajty[10] = new Sprite(new Vector2(0.5f, 0.5f), new Vector2(0.25f, 0.25f));
		sprajty[11] = new Sprite(new Vector2(0.75f, 0.5f), new Vector2(0.25f, 0.25f));
		sprajty[12] = new Sprite(new Vector2(0f, 0.75f), new Vector2(0.25f, 0.25f));
		sprajty[13] = new Sprite(new Vector2(0.25f, 0.75f), new Vector2(0.25f, 0.25f));
		sprajty[14] = new Sprite(new Vector2(0.5f, 0.75f), new Vector2(0.25f, 0.25f));
		sprajty[15] = new Sprite(new Vector2(0.75f, 0.75f), new Vector2(0.25f, 0.25f));
		Build();
	}

	private void Build()
	{
		for (int i = 0; i != sprajty.Length; i++)
		{
			sprajty[i].Init();
		}
		// Unit quad centred on the origin with corners at (-0.5, 0.5), (0.5, 0.5), (0.5, -0.5),
		// (-0.5, -0.5), later scaled by each sprite's size.
		Vector2 uvDimensions = new Vector2(1f, 1f);
		baseVertices = new Vector3[4];
		Vector3 offset = Vector3.zero;
		offset.x -= uvDimensions.x / 2f;
		offset.y += uvDimensions.y / 2f;
		baseVertices[0] = Vector3.zero + offset;
		baseVertices[1] = new Vector3(uvDimensions.x, 0f, 0f) + offset;
		baseVertices[2] = new Vector3(uvDimensions.x, 0f - uvDimensions.y, 0f) + offset;
		baseVertices[3] = new Vector3(0f, 0f - uvDimensions.y, 0f) + offset;
		mesh = new Mesh();
	}

	public void Emit(Vector3 pos, Vector3 vel, float rot, bool flip)
	{
		// New particles start at frame 0 with size Scale.
		Partikel particle = new Partikel();
		particle.pos = pos;
		particle.vel = vel;
		particle.size = Scale;
		particle.flip = flip;
		particle.rot = rot;
		Particles.Add(particle);
	}

	private void Update()
	{
		if (Particles.Count > 0)
		{
			foreach (Partikel particle in Particles)
			{
				// The quad is queued at the position from before this frame's move. Velocity
				// shrinks by 10% per Update, so damping depends on frame rate, unlike the frame
				// advance, which uses smoothDeltaTime.
				DrawSprite(particle.pos, particle.rot, particle.size, 1f, (int)particle.frame, particle.flip);
				particle.pos += particle.vel;
				particle.vel *= 0.9f;
				particle.frame += AnimationSpeed * Time.smoothDeltaTime;
			}
			if (Particles.Count > 0)
			{
				for (int i = Particles.Count - 1; i >= 0; i--)
				{
					// A particle shows frames 0–11 and is removed once its frame reaches 12. At
					// AnimationSpeed 20 and 60 fps it advances about 0.33 per update and lasts
					// about 36 updates, roughly 0.6 s. The loop runs backwards so RemoveAt does
					// not shift entries not yet visited.
					if ((int)Particles[i].frame > 11)
					{
						Particles.RemoveAt(i);
					}
				}
			}
		}
	}

	private void LateUpdate()
	{
		// Runs after every Update, so all quads queued this frame are drawn together.
		DrawAllSprites();
	}

	private void DrawAllSprites()
	{
		if (m_vQuadsToDraw.Count <= 0)
		{
			return;
		}
		int nQuads = m_vQuadsToDraw.Count;
		Vector3[] verts = new Vector3[nQuads * 4];
		Vector3[] vNormals = new Vector3[nQuads * 4];
		Color[] cordinatd_color = new Color[nQuads * 4];
		Vector2[] vUVs = new Vector2[nQuads * 4];
		int[] triangles = new int[nQuads * 6];
		Quaternion vRotation = default(Quaternion);
		vRotation = new Quaternion();
		int vertexCount = 0;
		int triangleCount = 0;
		for (int pos = 0; pos < m_vQuadsToDraw.Count; pos++)
		{
			SpriteData sprite_data = m_vQuadsToDraw[pos];
			Sprite sprite = sprajty[sprite_data.m_nId];
			vRotation = Quaternion.AngleAxis(sprite_data.m_fAngle, Vector3.forward);
			for (int i = 0; i != 4; i++)
			{
				// Rotates the base corner about z by the angle, scales it, then offsets it. The
				// mesh is drawn at the origin with identity rotation, so these are world
				// positions.
				verts[vertexCount] = vRotation * baseVertices[i] * sprite_data.m_fSize + sprite_data.m_vPos;
				cordinatd_color[vertexCount] = new Color(1f, 1f, 1f, sprite_data.m_fBlend);
				vUVs[vertexCount] = sprite.GetUV(i, sprite_data.m_bFlip);
				vNormals[vertexCount] = -Vector3.forward;
				vertexCount++;
			}
			int ind = pos * 4;
			// Two triangles per quad, (0,1,3) and (1,2,3), over the quad's four vertices.
			triangles[triangleCount++] = ind;
			triangles[triangleCount++] = ind + 1;
			triangles[triangleCount++] = ind + 3;
			triangles[triangleCount++] = ind + 1;
			triangles[triangleCount++] = ind + 2;
			triangles[triangleCount++] = ind + 3;
		}
		mesh.Clear();
		mesh.vertices = verts;
		mesh.normals = vNormals;
		mesh.uv = vUVs;
		mesh.colors = cordinatd_color;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		Graphics.DrawMesh(mesh, Vector3.zero, Quaternion.identity, mat, 0);
		// The queue is cleared after drawing, so anything not requeued next frame disappears.
		m_vQuadsToDraw.Clear();
	}

	public Vector2[] GetUV(int nSpriteID, bool flip)
	{
		return sprajty[nSpriteID].GetAllUV(flip);
	}

	private void DrawSprite(Vector3 pos, float angle, float size, float blend, int id, bool flip)
	{
		SpriteData sprite_data = new SpriteData();
		sprite_data.m_vPos = pos;
		sprite_data.m_fAngle = angle;
		sprite_data.m_fSize = size;
		sprite_data.m_fBlend = blend;
		sprite_data.m_nId = id;
		sprite_data.m_bFlip = flip;
		m_vQuadsToDraw.Add(sprite_data);
	}
}
