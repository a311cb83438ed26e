/*
 * Draws debug lines and triangles with immediate-mode GL after the main camera renders. init runs
 * at load and creates one persistent host object and the shared alpha-blended material; the host's
 * Awake hooks draw into Camera.onPostRender. Each Line or Triangle is a point list that adds
 * itself to a static list when constructed and leaves it on remove. draw walks both lists inside
 * one GL.LINES and one GL.TRIANGLES batch.
 */
using System.Collections.Generic;
using UnityEngine;

public class GLDraw : MonoBehaviour
{
	private static Material material = null;
	private static GLDraw _instance = null;

	[RuntimeInitializeOnLoadMethod]
	public static void init()
	{
		if (_instance == null)
		{
			_instance = new GameObject(typeof(GLDraw).ToString(), typeof(GLDraw)).GetComponent<GLDraw>();
			DontDestroyOnLoad(_instance.gameObject);
		}
		generateMaterial();
	}
	private static void generateMaterial()
	{
		if (material == null)
		{
			material = new Material(Shader.Find("Hidden/Internal-Colored"));
			material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
			material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
			material.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
			material.SetInt("_ZWrite", 0);
			material.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
		}
	}

	void Awake()
	{
		// Removing first keeps the handler from being subscribed twice if Awake runs again.
		Camera.onPostRender -= draw;
		Camera.onPostRender += draw;
	}
	private void OnDestroy()
	{
		Camera.onPostRender -= draw;
	}
	void draw(Camera camera)
	{
		// Draws only for Camera.main; post-render calls from any other camera return here.
		if (Camera.main != camera)
		{
			return;
		}
		if (material == null)
		{
			return;
		}
		material.SetPass(0);
		GL.PushMatrix();
		// Applies the host's transform to every vertex. The host is created at the origin with no
		// rotation or scale, so coordinates are unchanged unless the host is moved.
		GL.MultMatrix(transform.localToWorldMatrix);

		GL.Begin(GL.LINES);
		for (int l = 0; l < lines.Count; l++)
		{
			if (lines[l].enable)
				lines[l].render();
		}
		GL.End();

		GL.Begin(GL.TRIANGLES);
		for (int t = 0; t < triangles.Count; t++)
		{
			if (triangles[t].enable)
				triangles[t].render();
		}
		GL.End();

		GL.PopMatrix();
	}
	public abstract class Sketch : List<Vector3>
	{
		public bool enable = true;
		public Color color;
		public Transform pivot;
		/// <summary>
		/// Returning false from this callback skips the sketch for that frame.
		/// </summary>
		public delegate bool OnSketchPreRender(Sketch sketch);
		public OnSketchPreRender onSketchPreRender;

		public Sketch(Transform pivot, Color color)
		{
			this.pivot = pivot;
			this.color = color;
			// register runs from the base constructor, before any derived constructor body, so the
			// sketch is listed for drawing as soon as it is constructed.
			register();
		}
		public void remove()
		{
			pivot = null;
			unregister();
		}
		public abstract void render();
		protected abstract void register();
		protected abstract void unregister();
	}
	public class Line : Sketch
	{
		public Line(Transform pivot, Color color) : base(pivot, color)
		{

		}
		protected override void register()
		{
			lines.Add(this);
		}
		protected override void unregister()
		{
			lines.Remove(this);
		}
		public void drawLine(Vector3 start, Vector3 end)
		{
			this.Add(start);
			this.Add(end);
		}
		public override void render()
		{
			if (onSketchPreRender != null)
			{
				if (!onSketchPreRender(this))
					return;
			}
			GL.Color(color);
			if (pivot != null)
			{
				// Points are consumed in pairs and converted from pivot-local to world space.
				for (int l = 0; l < this.Count; l += 2)
				{
					GL.Vertex(pivot.TransformPoint(this[l]));
					GL.Vertex(pivot.TransformPoint(this[l + 1]));
				}
			}
			else
			{
				for (int l = 0; l < this.Count; l += 2)
				{
					GL.Vertex(this[l]);
					GL.Vertex(this[l + 1]);
				}
			}
		}
	}
	public class Triangle : Sketch
	{
		public Triangle(Transform pivot, Color color) : base(pivot, color)
		{

		}
		protected override void register()
		{
			triangles.Add(this);
		}
		protected override void unregister()
		{
			triangles.Remove(this);
		}
		public void drawTriangle(Vector3 point0, Vector3 point1, Vector3 point2)
		{
			this.Add(point0);
			this.Add(point1);
			this.Add(point2);
		}
		public override void render()
		{
			if (onSketchPreRender != null)
			{
				if (!onSketchPreRender(this))
					return;
			}
			GL.Color(color);
			if (pivot != null)
			{
				// Points are consumed three at a time, one triangle each, in pivot-local space.
				for (int l = 0; l < this.Count; l += 3)
				{
					GL.Vertex(pivot.TransformPoint(this[l]));
					GL.Vertex(pivot.TransformPoint(this[l + 1]));
					GL.Vertex(pivot.TransformPoint(this[l + 2]));
				}
			}
			else
			{
				for (int l = 0; l < this.Count; l += 3)
				{
					GL.Vertex(this[l]);
					GL.Vertex(this[l + 1]);
					GL.Vertex(this[l + 2]);
				}
			}
		}
	}

	static List<Line> lines = new List<Line>();
	static List<Triangle> triangles = new List<Triangle>();
}
