/*
 * A coroutine builds resource paths from the team abbreviation, loads the team's home-run mesh and
 * logo material from Resources, and assigns them to the mesh filter and renderer. The material is
 * unloaded on destroy.
 */
using UnityEngine;
using System.Collections;
using Game;

namespace Game
{
	public class HomeRunSetPiece : MonoBehaviour
	{
		private static readonly string kMeshSuffix = "_HomeRunGeo";
		private static readonly string kMatSuffix = "_HomerunLogo_MAT";

		[SerializeField] private MeshRenderer mMeshRenderer;
		[SerializeField] private MeshFilter mMeshFilter;
		private readonly string kTeamGeoPath = "TeamSpecific/";
		private readonly string kTeamMaterials = "Materials/";


		public IEnumerator LoadGeoAssets( eTeam team )
		{
			MLBTeamInfo teamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo( team );
		
			// The path is the folder, the abbreviation and the suffix joined in that order. The
			// material request starts only after this mesh request finishes.
			ResourceRequest requestMesh = Resources.LoadAsync( kTeamGeoPath + teamInfo.Abbreviation + kMeshSuffix, typeof( Mesh ) );
			yield return requestMesh;
			if( requestMesh != null )
			{
				Mesh teamMesh = ( Mesh )requestMesh.asset;
				mMeshFilter.mesh = teamMesh;
				yield return null;
			}

			ResourceRequest requestMaterial = Resources.LoadAsync( kTeamMaterials + teamInfo.Abbreviation + kMatSuffix, typeof( Material ) );
			yield return requestMaterial;
			if( requestMaterial != null )
			{
				Material teamMat = ( Material )requestMaterial.asset;
				mMeshRenderer.sharedMaterial = teamMat;
				yield return null;
			}
		}
		private void OnDestroy()
		{
			// The material is captured before the renderer's reference is cleared, so it can still
			// be handed to UnloadAsset afterwards.
			Material loadedMat = mMeshRenderer.sharedMaterial;
			mMeshFilter.mesh = null;
			mMeshRenderer.sharedMaterial = null;
			Resources.UnloadAsset( loadedMat );
			Resources.UnloadUnusedAssets();
		}
	}
}
