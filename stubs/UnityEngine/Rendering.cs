// Stands in for Unity's rendering types: Camera, renderers, Material, Shader, textures, Mesh, TextMesh, Font.
// Nothing is drawn: they hold what the game sets, and the camera projects points with plain math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public bool orthographic;
		public float orthographicSize = 5;
		public float depth;
		public float nearClipPlane = 0.3f;
		public Rect rect = new Rect(0, 0, 1, 1);
		float mAspect;

		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		// set by the game, else the shape of the camera's part of the screen
		public float aspect { get { return mAspect > 0 ? mAspect : pixelRect.width / pixelRect.height; } set { mAspect = value; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

		// the first enabled camera tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (GameObject aGo in GameObject.sAll)
				{
					if (aGo == null || aGo.tag != "MainCamera" || !aGo.activeInHierarchy) continue;
					Camera aCam = aGo.GetComponent<Camera>();
					if (aCam != null && aCam.enabled) return aCam;
				}
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		// half the view's width and height at a depth
		Vector2 HalfSize(float iDepth)
		{
			float aH = orthographic ? orthographicSize : iDepth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(aH * aspect, aH);
		}

		public Vector3 WorldToScreenPoint(Vector3 iPos)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (iPos - transform.position);
			Vector2 aHalf = HalfSize(v.z);
			Rect aPix = pixelRect;
			return new Vector3(aPix.x + (v.x / aHalf.x + 1) * 0.5f * aPix.width, aPix.y + (v.y / aHalf.y + 1) * 0.5f * aPix.height, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 iPos)
		{
			Vector2 aHalf = HalfSize(iPos.z);
			Vector3 v = new Vector3((iPos.x * 2 - 1) * aHalf.x, (iPos.y * 2 - 1) * aHalf.y, iPos.z);
			return transform.position + transform.rotation * v;
		}

		public Vector3 ScreenToWorldPoint(Vector3 iPos)
		{
			Rect aPix = pixelRect;
			return ViewportToWorldPoint(new Vector3((iPos.x - aPix.x) / aPix.width, (iPos.y - aPix.y) / aPix.height, iPos.z));
		}

		public Ray ScreenPointToRay(Vector3 iPos)
		{
			Vector3 aNear = ScreenToWorldPoint(new Vector3(iPos.x, iPos.y, nearClipPlane));
			return new Ray(aNear, orthographic ? transform.rotation * Vector3.forward : aNear - transform.position);
		}
	}

	// a renderer always has at least one material, made on first use
	public abstract class Renderer : Component
	{
		public bool enabled = true;
		Material[] mMaterials;

		public Material[] materials
		{
			get { if (mMaterials == null || mMaterials.Length == 0) mMaterials = BlankMaterials(); return mMaterials; }
			set { mMaterials = value; }
		}
		public Material material
		{
			get { return materials[0]; }
			set { Material[] aAy = (Material[])materials.Clone(); aAy[0] = value; mMaterials = aAy; }
		}
		public Material sharedMaterial { get { return material; } set { material = value; } }

		// Missing art: a blank model's renderer has as many blank material slots as this game's models have at most
		// (the gacha machine's has 21); another renderer has one.
		Material[] BlankMaterials()
		{
			Material[] aAy = new Material[gameObject.mPlaceholder ? 32 : 1];
			for (int i = 0; i < aAy.Length; i++) aAy[i] = new Material();
			return aAy;
		}
	}

	public class MeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		Mesh mMesh;
		// missing art has a blank mesh
		public Mesh sharedMesh { get { return mMesh ?? (mMesh = new Mesh()); } set { mMesh = value; } }
	}

	public class Shader : Object
	{
		public static Shader Find(string iName) { return new Shader { name = iName }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		Dictionary<string, Color> mColors = new Dictionary<string, Color>();

		public Material() : this(Shader.Find("Diffuse")) { }
		public Material(Shader iShader) { shader = iShader; }
		public Material(Material iSource)
		{
			name = iSource.name;
			shader = iSource.shader;
			mainTexture = iSource.mainTexture;
			mColors = new Dictionary<string, Color>(iSource.mColors);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string iProp, Color iColor) { mColors[iProp] = iColor; }
		public Color GetColor(string iProp) { Color c; return mColors.TryGetValue(iProp, out c) ? c : Color.white; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int iWidth, int iHeight) { width = iWidth; height = iHeight; }

		// lays the textures side by side in this one; returns each one's place in UV (0..1) units
		public Rect[] PackTextures(Texture2D[] iTextures, int iPadding, int iMaxSize = 2048)
		{
			int aW = 0, aH = 0;
			foreach (Texture2D t in iTextures) { aW += t.width + iPadding; aH = Math.Max(aH, t.height); }
			width = Math.Max(1, aW - iPadding);
			height = Math.Max(1, aH);
			Rect[] aRects = new Rect[iTextures.Length];
			for (int i = 0, x = 0; i < iTextures.Length; x += iTextures[i].width + iPadding, i++)
				aRects[i] = new Rect(x / (float)width, 0, iTextures[i].width / (float)width, iTextures[i].height / (float)height);
			return aRects;
		}
	}

	public struct BoneWeight
	{
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public BoneWeight[] boneWeights = new BoneWeight[0];
		public Matrix4x4[] bindposes = new Matrix4x4[0];
		public int subMeshCount = 1;
		public int vertexCount { get { return vertices.Length; } }

		// appends the meshes' vertices (moved by their matrices), uvs and bone weights
		public void CombineMeshes(CombineInstance[] iCombine, bool iMergeSubMeshes = true, bool iUseMatrices = true)
		{
			List<Vector3> aVerts = new List<Vector3>();
			List<Vector2> aUV = new List<Vector2>();
			List<BoneWeight> aWeights = new List<BoneWeight>();
			foreach (CombineInstance ci in iCombine)
			{
				foreach (Vector3 v in ci.mesh.vertices) aVerts.Add(iUseMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
				aUV.AddRange(ci.mesh.uv);
				aWeights.AddRange(ci.mesh.boneWeights);
			}
			vertices = aVerts.ToArray();
			uv = aUV.ToArray();
			boneWeights = aWeights.ToArray();
			subMeshCount = iMergeSubMeshes ? 1 : iCombine.Length;
		}

		// nothing draws, so no bounds are kept
		public void RecalculateBounds() { }
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

	// the `screen` host line reads `text`
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public TextAnchor anchor;
		public TextAlignment alignment;
		public float characterSize = 1;
		public int fontSize;
		public FontStyle fontStyle;
		public Font font;
		public Color color = Color.white;
	}

	public class Font : Object
	{
		public delegate void FontTextureRebuildCallback();
		public FontTextureRebuildCallback textureRebuildCallback;
		Material mMaterial;
		HashSet<(char, int, FontStyle)> mChars = new HashSet<(char, int, FontStyle)>();

		public Material material { get { return mMaterial ?? (mMaterial = new Material()); } set { mMaterial = value; } }

		// puts the characters in the font's texture; new ones change it, which is told to textureRebuildCallback
		public void RequestCharactersInTexture(string iChars, int iSize = 0, FontStyle iStyle = FontStyle.Normal)
		{
			bool aNew = false;
			foreach (char c in iChars) aNew |= mChars.Add((c, iSize, iStyle));
			if (aNew && textureRebuildCallback != null) textureRebuildCallback();
		}
	}
}
