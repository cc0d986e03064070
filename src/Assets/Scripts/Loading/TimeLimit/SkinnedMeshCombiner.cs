/*
 * Merges all child SkinnedMeshRenderers into one renderer on this object, with a single material
 * and a single texture atlas. The first pass gathers bones, offset bone weights, one main texture
 * per renderer and the meshes, and it destroys the source objects. After CombineMeshes merges the
 * submeshes into one, PackTextures builds the atlas. The merged UVs are then rewritten so that
 * each source mesh's vertex range samples its own packed rectangle. Bones, weights and bind poses
 * from the current skeleton pose are assigned last.
 */
using UnityEngine;
using System.Collections.Generic;
public class SkinnedMeshCombiner : MonoBehaviour {

	void Start () {
		SkinnedMeshRenderer[] smrs = GetComponentsInChildren<SkinnedMeshRenderer>();
		List<Transform> bones = new List<Transform>();
		List<BoneWeight> weights = new List<BoneWeight>();
		List<CombineInstance> combineInstances = new List<CombineInstance>();
		List<Texture2D> textures = new List<Texture2D>();
		int cTotalVertCount = 0;
		foreach(SkinnedMeshRenderer smr in smrs) {
			cTotalVertCount += smr.sharedMesh.subMeshCount;
		}
		int[] aVertCountAy = new int[cTotalVertCount];
		int aOffset = 0;
		for (int i = 0; i < smrs.Length; i++) {
			SkinnedMeshRenderer smr = smrs[i];
			BoneWeight[] smrWeights = smr.sharedMesh.boneWeights;
			foreach (BoneWeight weight in smrWeights) {
				BoneWeight bw = weight;
				// Bones are concatenated in renderer order, so each renderer's indices shift by
				// the bones appended before it.
				bw.boneIndex0 += aOffset;
				bw.boneIndex1 += aOffset;
				bw.boneIndex2 += aOffset;
				bw.boneIndex3 += aOffset;
				weights.Add(bw);
			}
			aOffset += smr.bones.Length;
			foreach(Transform bone in smr.bones) {
				bones.Add(bone);
			}
			if(smr.material.mainTexture != null) {
				textures.Add(smr.renderer.material.mainTexture as Texture2D);
			} else {
				// A 1x1 placeholder keeps textures aligned one-to-one with renderers, so rects[i]
				// still belongs to renderer i.
				textures.Add(new Texture2D(1, 1));
			}

			CombineInstance ci = new CombineInstance();
			ci.mesh = smr.sharedMesh;
			// One vertex count is stored per renderer; the UV loop below uses these counts to find
			// where each source mesh's vertices start in the merged mesh.
			aVertCountAy[i] = ci.mesh.vertexCount;
			ci.transform = transform.worldToLocalMatrix * smr.transform.localToWorldMatrix;
			combineInstances.Add(ci);
			Destroy(smr.gameObject);
		}
		List<Matrix4x4> bindposes = new List<Matrix4x4>();
		for(int i = 0;i < bones.Count; i ++) {
			bindposes.Add(bones[i].worldToLocalMatrix * transform.localToWorldMatrix);
		}
		SkinnedMeshRenderer skinMergeRender = gameObject.AddComponent<SkinnedMeshRenderer>();
		skinMergeRender.sharedMesh = new Mesh();
		// mergeSubMeshes true yields one submesh, which is why one material with the packed
		// texture is enough.
		skinMergeRender.sharedMesh.CombineMeshes(combineInstances.ToArray(), true, true );
		//------Texture Mixed -------
		Texture2D skinTexture = new Texture2D(128, 128);
		// The rects come back in the same order as the textures array, in 0..1 atlas coordinates,
		// with zero padding.
		Rect[] rects = skinTexture.PackTextures(textures.ToArray(), 0);
		Vector2[] oldUVs = skinMergeRender.sharedMesh.uv;
		Vector2[] updateUVs = new Vector2[oldUVs.Length];
		int aOldIndex = 0, aAddIndex = 0;
		for (int i = 0; i < updateUVs.Length; i++) {
			// Steps to the next source mesh once i passes the current range. With counts 100 and
			// 50, indices 0..99 use rects[0]; at i = 100, aAddIndex becomes 100 and aOldIndex
			// becomes 1.
			if(i >= (aVertCountAy[aOldIndex] + aAddIndex)) {
				aAddIndex += aVertCountAy[aOldIndex];
				aOldIndex++;
			}
			// Lerp scales a 0..1 UV into the mesh's rectangle: U 0.5 in a rect spanning x 0.5..1
			// becomes 0.75.
			updateUVs[i].x = Mathf.Lerp(rects[aOldIndex].xMin, rects[aOldIndex].xMax, oldUVs[i].x);
			updateUVs[i].y = Mathf.Lerp(rects[aOldIndex].yMin, rects[aOldIndex].yMax, oldUVs[i].y);
		}
		Material newMat = new Material(Shader.Find("Diffuse"));
		newMat.mainTexture = skinTexture;
		//------Texture Mixed -------
		skinMergeRender.sharedMesh.uv = updateUVs;
		skinMergeRender.sharedMaterial = newMat;

		skinMergeRender.bones = bones.ToArray();
		skinMergeRender.sharedMesh.boneWeights = weights.ToArray();
		skinMergeRender.sharedMesh.bindposes = bindposes.ToArray();
		skinMergeRender.sharedMesh.RecalculateBounds();
	}
}
