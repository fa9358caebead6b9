/*
 * Merges several meshes into one mesh drawn by a SkinnedMeshRenderer added to this object. Regist
 * first sizes the combined arrays from the totals of all meshes. It then copies triangles,
 * vertices, normals and UVs into them. Each source transform becomes a bone, so each part follows
 * its own transform.
 */
using UnityEngine;

public class MeshMerger : MonoBehaviour
{
	//同じテクスチャーの同じメッシュを登録して呼び出す感じで...

	public MeshFilter[]	meshFilters;

	public Material	material;

	public void Regist ( Component[] comps )
	{
		// comps is read only when meshFilters is empty; casting a component that is not a
		// MeshFilter throws InvalidCastException.
		if ( meshFilters.Length == 0 ) {
			meshFilters = new MeshFilter[comps.Length];
			int		count = 0;
			foreach ( Component _comp in comps ) {
				meshFilters[count ++] = ( MeshFilter )_comp;
			}
		}

		//配列の準備
		int	count_Vertices		= 0;
		int	count_Normals		= 0;
		int	count_Triangles		= 0;
		int	count_Uvs			= 0;
		foreach ( MeshFilter _meshFilter in meshFilters ) {
			count_Vertices		+= _meshFilter.mesh.vertices.Length;
			count_Normals		+= _meshFilter.mesh.normals.Length;
			count_Triangles		+= _meshFilter.mesh.triangles.Length;
			count_Uvs			+= _meshFilter.mesh.uv.Length;

			//ﾏﾃﾘｱﾙの取得
			if ( material == null ) {
				// Only the first Renderer's material is taken, and only when none was assigned;
				// the materials of later meshes are not read.
				material = _meshFilter.gameObject.GetComponent<Renderer>().material as Material;
			}
		}

		// のせるメッシュ用の配列
		Vector3[] combinedVertices = new Vector3[count_Vertices];
		Vector3[] combinedNormals = new Vector3[count_Normals];
		Transform[] combinedTransforms = new Transform[meshFilters.Length];
		Matrix4x4[] bindposes = new Matrix4x4[meshFilters.Length];
		BoneWeight[] combinedBoneWeights = new BoneWeight[count_Vertices];
		int[] combinedTriangles = new int[count_Triangles];
		Vector2[] combinedUvs = new Vector2[count_Uvs];

		//配列に格納
		count_Vertices		= 0;
		count_Normals		= 0;
		count_Triangles		= 0;
		count_Uvs			= 0;
		int count_Transforms = 0;
		foreach ( MeshFilter _meshFilter in meshFilters ) {
			// 三角形
			foreach ( int _int in _meshFilter.mesh.triangles ) {
				// Triangles are copied before this mesh's vertices, so count_Vertices still counts
				// only earlier meshes. If the first mesh has 4 vertices, index 0 of the second
				// mesh becomes 4.
				combinedTriangles[count_Triangles ++] = _int + count_Vertices;
			}

			// バインド？
			combinedTransforms[count_Transforms]	= _meshFilter.transform;
			// Identity bind poses and a weight of 1 on each vertex's own bone place each part in
			// its source transform's space.
			bindposes[count_Transforms]				= Matrix4x4.identity;	// 行列の初期化.

			// 頂点.
			foreach ( Vector3 _vec3 in _meshFilter.mesh.vertices ) {
				combinedBoneWeights[count_Vertices].weight0		= 1;
				combinedBoneWeights[count_Vertices].boneIndex0	= count_Transforms;
				combinedVertices[ count_Vertices ++]			= _vec3;
			}

			// 法線.
			foreach ( Vector3 _vec3 in _meshFilter.mesh.normals ) {
				combinedNormals[ count_Normals ++]				= _vec3;
			}

			// UV座標.
			foreach ( Vector2 _vec2 in _meshFilter.mesh.uv ) {
				combinedUvs[ count_Uvs ++ ]						= _vec2;
			}

			count_Transforms ++;
		}

		Mesh combinedMesh	= new Mesh ();
		combinedMesh.name	= this.gameObject.name;
		combinedMesh.vertices = combinedVertices;
		combinedMesh.normals = combinedNormals;
		combinedMesh.boneWeights = combinedBoneWeights;
		combinedMesh.uv = combinedUvs;
		combinedMesh.triangles = combinedTriangles;
		combinedMesh.bindposes = bindposes;

		SkinnedMeshRenderer smr = this.gameObject.AddComponent ( typeof ( SkinnedMeshRenderer ) )
									as SkinnedMeshRenderer;
		smr.sharedMesh = combinedMesh;
		smr.bones = combinedTransforms;

		// ﾏﾃﾘｱﾙ設定.
		this.GetComponent<Renderer>().material = material;
	}
}
