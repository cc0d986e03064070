/*
 * Merges every SkinnedMeshRenderer under this object into one SkinnedMeshRenderer on this object,
 * once, in Start. Each child's bone weights, bones and materials are appended in renderer order.
 * Its mesh is queued for combining in this object's local space, and its GameObject is destroyed.
 * Bind poses are then rebuilt from the bones' current pose, so the merged mesh binds to whatever
 * pose the skeleton holds at that moment.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinCombine : MonoBehaviour
{
	void Start()
	{
		SkinnedMeshRenderer[] smrs = this.GetComponentsInChildren<SkinnedMeshRenderer>();
		List<Transform> bones = new List<Transform>();
		List<BoneWeight> weights = new List<BoneWeight>();
		List<CombineInstance> combineInstances = new List<CombineInstance>();
		List<Material> materials = new List<Material>();
		int offset = 0;
		for(int i = 0; i < smrs.Length; i++)
		{
			SkinnedMeshRenderer smr = smrs[i];
			BoneWeight[] smrWeights = smr.sharedMesh.boneWeights;
			foreach(BoneWeight weight in smrWeights)
			{
				BoneWeight bw = weight;
				// The bone lists are concatenated, so each renderer's indices shift by the bone
				// count of the renderers before it: if the first has 20 bones, the second's index
				// 3 becomes 23.
				bw.boneIndex0 += offset;
				bw.boneIndex1 += offset;
				bw.boneIndex2 += offset;
				bw.boneIndex3 += offset;
				weights.Add(bw);
			}
			offset += smr.bones.Length;
			Transform[] smrBones = smr.bones;
			foreach(Transform bone in smrBones)
			{
				bones.Add(bone);
			}
			Material[] smrMaterials = smr.materials;
			foreach(Material smrmaterial in smrMaterials)
			{
				materials.Add(smrmaterial);
			}
			CombineInstance ci = new CombineInstance();
			ci.mesh = smr.sharedMesh;
			// Maps the part from its own local space into this object's local space, so the merged
			// mesh sits where the parts were.
			ci.transform = transform.worldToLocalMatrix * smr.transform.localToWorldMatrix;
			combineInstances.Add(ci);
			Destroy(smr.gameObject);
		}
		List<Matrix4x4> bindposes = new List<Matrix4x4>();
		for(int i = 0;i < bones.Count; i ++)
		{
			bindposes.Add(bones[i].worldToLocalMatrix * transform.localToWorldMatrix);
		}
		SkinnedMeshRenderer skinMergeRender = gameObject.AddComponent<SkinnedMeshRenderer>();
		skinMergeRender.sharedMesh = new Mesh();
		// mergeSubMeshes false keeps one submesh per source submesh, in the same order as the
		// appended materials list; useMatrices true applies each ci.transform.
		skinMergeRender.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, true );
		skinMergeRender.bones = bones.ToArray();
		skinMergeRender.sharedMesh.boneWeights = weights.ToArray();
		skinMergeRender.sharedMesh.bindposes = bindposes.ToArray();
		skinMergeRender.materials = materials.ToArray();
		skinMergeRender.sharedMesh.RecalculateBounds();
	}
}
