/*
 * Draws a fading ribbon that trails this object's position while emit is on. Each frame it drops
 * sections older than duration and adds a newest section once the point has moved more than
 * minDist from the last one. It then rebuilds the mesh as a strip of quads. Sections are kept
 * newest first.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class Skidmark : MonoBehaviour {
	public bool emit;
	public float width = 0.2f; //skidmark width
	public float minDist = 0.5f;
	public float duration = 2.0f;
	public Color startColor = Color.white;
	public Color endColor = Color.white;

	private class Section
	{
		public Vector3 point, upDir;
		public float time;
	}
	private List<Section> sections = new List<Section>();

	void LateUpdate () {
		//if not emitting and nothing left to draw, do nothing
		if (!emit && sections.Count <= 0)
			return;


		Vector3 p = transform.position;
		float t = Time.time;

		// New sections go to index 0, so the oldest is at the end and removal works from there.
		while (sections.Count > 0 && t > sections[sections.Count - 1].time + duration)
			sections.RemoveAt(sections.Count - 1);
		
		//make a new section if none exists
		//or get the first sections' point positionand compare with 
		//pos before updating
		if (emit)
			if (sections.Count == 0 || (sections[0].point - p).sqrMagnitude > minDist * minDist) {
				Section s = new Section();
				s.point = p;
				s.upDir = transform.forward;
				s.time = t;
				sections.Insert(0, s);
			}

		//setup mesh
		Mesh m = GetComponent<MeshFilter>().mesh;
		m.Clear();

		if(sections.Count < 2)
			return;

		Vector3[] verts = new Vector3[sections.Count * 2];
		Color[] colors = new Color[sections.Count * 2];
		Vector2[] uvs = new Vector2[sections.Count * 2];

		Matrix4x4 localSpaceConversion = transform.worldToLocalMatrix;

		for (int i = 0; i < sections.Count; i++) {
			Section s = sections[i];

			float uvCoord = 0f;
			// The newest section keeps coordinate 0. The others run from 0 to 1 with age, which
			// drives both the UV and the start-to-end colour blend.
			if (i != 0)
				uvCoord = Mathf.Clamp01((Time.time - s.time)/duration);

			Vector3 upDir = s.upDir;
			verts[i * 2+0] = localSpaceConversion.MultiplyPoint(s.point);
			verts[i * 2+1] = localSpaceConversion.MultiplyPoint(s.point + upDir * width);

			uvs[i * 2+0] = new Vector2(uvCoord, 0f);
			uvs[i * 2+1] = new Vector2(uvCoord, 1f);

			Color col = Color.Lerp(startColor, endColor, uvCoord);
			colors[i * 2+0] = col;
			colors[i * 2+1] = col;
		}

		// Each pair of adjacent sections forms two triangles, so 3 sections give 2 quads and 12
		// indices.
		int[] tris = new int[(sections.Count - 1) * 2 * 3];
		for (int i = 0; i < tris.Length/6; i++) {
			tris[i * 6+0] = i * 2;
			tris[i * 6+1] = i * 2+1;
			tris[i * 6+2] = i * 2+2;

			tris[i * 6+3] = i * 2+2;
			tris[i * 6+4] = i * 2+1;
			tris[i * 6+5] = i * 2+3;
		}

		m.vertices = verts;
		m.colors = colors;
		m.uv = uvs;
		m.triangles = tris;
	}
}
