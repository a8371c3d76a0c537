/*
 * Shows a team's emblem by setting a material, logo, normal map and outline texture on two
 * UITextures, all indexed by the team value from the stored data. SetData stores the data and
 * calls SetVisual, which clears both textures, assigns the team material and copies the parent's
 * layer. SetTeamTexture then fills in the textures, so it must run after SetData.
 */
using UnityEngine;

namespace Game
{
	public class TeamSelectRenderer : UIRenderer<TeamData>
	{
		[SerializeField] private UITexture _teamTexture;
		[SerializeField] private UITexture _teamOutline;

		public TeamData Data { get; protected set; }
		public UITexture TeamTexture { get { return _teamTexture; } }
		public UITexture TeamOutline { get { return _teamOutline; } }

		public override void SetData(TeamData obj)
		{
			Data = obj;
			SetVisual();
		}

		private void SetVisual()
		{
			// Clearing both textures makes the next SetTeamTexture call find null and reload them.
			_teamTexture.mainTexture = null;
			_teamOutline.mainTexture = null;

			// The Team value, cast to int, indexes the manager's arrays here and below, so it must
			// be within their bounds.
			_teamTexture.material = ManagerSingleton<UITextureManager>.Instance.TeamMaterials[(int)Data.Team];
			gameObject.layer = gameObject.transform.parent.gameObject.layer;
			
			_teamTexture.gameObject.layer = gameObject.transform.parent.gameObject.layer;
			_teamOutline.gameObject.layer = gameObject.transform.parent.gameObject.layer;
		}

		public void SetTeamTexture()
		{
			if(_teamTexture != null)
			{
				// Comparing names skips reassignment and MakePixelPerfect when the same logo is
				// already shown.
				if(_teamTexture.mainTexture == null || (_teamTexture.mainTexture != null && _teamTexture.mainTexture.name != ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[(int)Data.Team].name))
				{
					_teamTexture.mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[(int)Data.Team];
					_teamTexture.MakePixelPerfect();	
				}
				
				if(_teamTexture.material != null)
				{					
					_teamTexture.material.SetTexture("_BumpMap", ManagerSingleton<UITextureManager>.Instance.TeamNormalMaps[(int)Data.Team]);
				}

				if(_teamOutline.mainTexture == null || (_teamOutline.mainTexture != null && _teamOutline.mainTexture.name != ManagerSingleton<UITextureManager>.Instance.TeamOutlineTextures[(int)Data.Team].name))
				{
					_teamOutline.mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamOutlineTextures[(int)Data.Team];
					_teamOutline.MakePixelPerfect();
					SetTeamGlowState(false); // reset glow state whenever team outline changes
				}
			}			
		}

		public void SetTeamGlowState(bool state)
		{
			// Stopping first means true restarts the animation from rest, and false leaves it
			// stopped before the alpha is set to zero.
			_teamOutline.GetComponent<Animation>().Stop();
			if (state)
			{
				_teamOutline.GetComponent<Animation>().Play();
			}
			else
			{
				// Make the outline invisible
				_teamOutline.color = new Color(_teamOutline.color.r, _teamOutline.color.g, _teamOutline.color.b, 0f);
			}
		}
	}
}
