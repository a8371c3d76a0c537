/*
 * Debug-menu actions that switch rendering features at runtime: screen resolution, the tagged
 * crowd, hair and render-cull objects, the Player camera layer, field logos, color correction,
 * shadows and fog. Init caches the tagged objects and looks for a FieldLogos instance. Most
 * actions flip an inspectable flag and then apply it to scene objects.
 */
using System;
using GameFramework.debug;
using UnityEngine;

namespace Game.debug
{
public class MetricsManager: ManagerSingleton<MetricsManager>
{
    [DebugMenuInspect]
    private bool                        mDDCrowd = true;
	[DebugMenuInspect]
	private bool 						dof;
	[DebugMenuInspect]
	private bool 						halfRes;
	[DebugMenuInspect]
	private bool 						shadows  			= true;
	[DebugMenuInspect]
	private bool 						fog  				= true;
	[DebugMenuInspect]
	private bool 						FXAA 				= true;
	[DebugMenuInspect]
	private bool 						FSCC 				= true;
	[DebugMenuInspect]
	private bool 						optimizations  		= true;

	[DebugMenuInspect]
	private bool 						crowdShown  		= true;
    [DebugMenuInspect]
	private bool 						hairShown  			= true;

    [DebugMenuInspect]
	private bool 						renderCullShown  	= true;

	[DebugMenuInspect]
	private bool 						playerShown  		= true;

	private GameObject[]				crowd;
	private GameObject[]				hair;
	private GameObject[]				players;
	private GameObject[]				renderCull;
    
    private GameObject                  DDDcrowd;

	private Camera 						mainCam;

	private FieldLogos					fieldLogo;
	private bool						_useLogos;

	private float						updateRate  		= 4.0f;
	private float						displayRate 		= 1.0f;

	private uint						frameCount 			= 0;
	private float 						dt					= 0.0f;
	private float						fps 				= 0.0f;

	public MetricsManager()
	{
	}

	protected override void Init()
	{
		// These are cached once, so objects given these tags later are not touched by the crowd
		// and render-cull toggles.
		crowd = GameObject.FindGameObjectsWithTag("Crowd");
		hair = GameObject.FindGameObjectsWithTag("Hair");
		renderCull = GameObject.FindGameObjectsWithTag("RenderCull");

		fieldLogo = FindObjectOfType(typeof(FieldLogos)) as FieldLogos;

		// The logo toggles do nothing unless a FieldLogos object existed when Init ran.
		if(fieldLogo == null)
		{
			return;
		}
		else
		{
			_useLogos = true;
		}
	}

	private void OnDestroy()
	{
	}

	[DebugMenuInvoke("Test")]
	private void ToggleTest()
	{
		Debug.Log("test");
		
	}

	[DebugMenuInvoke("Toggle Resolution")]
	public void toggleRes()
	{
		int targetX = Screen.width;
		int targetY = Screen.height;

		// Halving and doubling use integers. For example, 1920x1080 goes to 960x540 and back, but
		// an odd height of 1081 becomes 540 and then 1080.
		targetY = halfRes ? targetY * 2 : targetY / 2;
		targetX = halfRes ? targetX * 2 : targetX / 2;

		halfRes = halfRes ? false : true;

		Screen.SetResolution (targetX, targetY, true);

		Debug.Log("[*] MetricsManager.toggleRes() ::: targetRes( x: "+targetX+", y: "+targetY+" )");
	}

	[DebugMenuInvoke("Toggle crowd")]
	public void toggleCrowd()
	{
		crowdShown = crowdShown ? false : true;

		foreach(var item in crowd)
		{
			item.SetActive(crowdShown);
		}

		Debug.Log("[*] MetricsManager.toggleCrowd() ::: crowdShown("+crowdShown+")");
	}

	[DebugMenuInvoke("Toggle hair")]
	public void toggleHair()
	{
        // Hair has to be found while it is still active, because a tag lookup skips inactive
        // objects. The array is therefore refreshed only before hiding, and kept so the same
        // objects can be shown again.
        if(hairShown)
        {
            hair = GameObject.FindGameObjectsWithTag("Hair");
        }

        hairShown = hairShown ? false : true;

        // store local
        bool state = hairShown;

        foreach(var item in hair)
        {
            if(item != null)
            {
                item.SetActive(hairShown);
            }
        }

        // After hair is shown again, the entries are set to null while the array keeps its length.
        // The null check above skips them, and the next hide queries the tag again.
        if(state)
        {
            Debug.Log("[*] MetricsManager.toggleHair() ::: clearing hair cache");
            Array.Clear(hair, 0, hair.Length);
        }

        Debug.Log("[*] MetricsManager.toggleHair() ::: hairShown("+hairShown+")");
	}

	[DebugMenuInvoke("Toggle players")]
	public void togglePlayers()
	{
		var cams = ManagerSingleton<CameraManager>.Instance.GetAllCameras();

		// Clears or sets the Player layer's bit in every camera's culling mask. For example, for
		// layer 9 that bit is 512.
		if(playerShown)
		{
			foreach(var item in cams)
			{
                item.cullingMask &= (~(1 << LayerMask.NameToLayer("Player")));
			}
		}
		else
		{
			foreach(var item in cams)
			{
                item.cullingMask |= 1 << LayerMask.NameToLayer("Player");
			}
		}

		playerShown = playerShown ? false : true;

		Debug.Log("[*] MetricsManager.togglePlayers() ::: playerShown("+playerShown+")");
	}

	[DebugMenuInvoke("Toggle Render Cull")]
	public void toggleRenderCull()
	{
		renderCullShown = renderCullShown ? false : true;

		foreach(var item in renderCull)
		{
			item.SetActive(renderCullShown);
		}

		Debug.Log("[*] MetricsManager.toggleRenderCull() ::: renderCullShown("+renderCullShown+")");
	}

	[DebugMenuInvoke("Toggle All Star Logo")]
	public void toggleFieldLogo_AllStar()
	{
		if(_useLogos)
		{
			fieldLogo.ToggleActive(FieldLogos.LogoType.ALL_STAR_GAME);
		}
	}

	[DebugMenuInvoke("Toggle Opening Day Logo")]
	public void toggleFieldLogo_OpeningDay()
	{
		if(_useLogos)
		{
			fieldLogo.ToggleActive(FieldLogos.LogoType.OPENING_DAY);
		}
	}

	[DebugMenuInvoke("Toggle World Series Logo")]
	public void toggleFieldLogo_WorldSeries()
	{
		if(_useLogos)
		{
			fieldLogo.ToggleActive(FieldLogos.LogoType.WORLD_SERIES);
		}
	}

	[DebugMenuInvoke("Toggle Post Season Logo")]
	public void toggleFieldLogo_PostSeason()
	{
		if(_useLogos)
		{
			fieldLogo.ToggleActive(FieldLogos.LogoType.POST_SEASON);
		}
	}

	[DebugMenuInvoke("Toggle PiP alternate")]
	private void ToggleFXAA()
	{
		// Asks CameraManager to switch its picture-in-picture alternate.
		ManagerSingleton<CameraManager>.Instance.togglePiPAlernate();
	}
	
	[DebugMenuInvoke("Toggle FSCC effect")]
	private void ToggleFSCC()
	{
		FSCC = !FSCC;
		
		// Camera.main and its ColorCorrectionEffect are looked up again on every call.
		mainCam = Camera.main;
		var fscc = mainCam.GetComponent<ColorCorrectionEffect>();
		
		fscc.enabled = FSCC;
	}
	
	[DebugMenuInvoke("Toggle shadows")]
	private void ToggleShadows()
	{
		var lights = FindObjectsOfType(typeof(Light)) as Light[];
		// The shadow type is chosen from the flag before it flips: shadows that were shown become
		// None, and hidden ones become Hard. The result is applied to every Light found, whatever
		// its earlier setting.
		var shd    = shadows ? LightShadows.None : LightShadows.Hard;
		
		shadows = !shadows;
		
		foreach (Light l in lights)
			l.shadows = shd;
	}
	
	[DebugMenuInvoke("Toggle fog")]
	private void ToggleFog()
	{
		var renderSettings = FindObjectsOfType(typeof(SceneRenderSettings)) as SceneRenderSettings[];
		
		foreach (SceneRenderSettings rs in renderSettings)
		{
			rs.ToggleFog();
			// When there are several render settings objects, fog ends up matching the last one
			// toggled.
			fog = rs.IsFogEnabled();
		}
	}
}
}
