/*
 * Swaps the stadium crowd's texture and mask between sitting, clapping and cheering poses as ball
 * game events arrive, and tints the crowd with the home team's color. Awake hooks Execute into the
 * simulation's logic tick, subscribes to the model's events, and then runs Init to set up the
 * material. Some handlers change the mood at once. Ball hits and play resets only raise flags,
 * which Execute resolves on a later tick, where it reads runner bases and the no-doubter check.
 * OnDestroy unsubscribes only from singletons that are still valid.
 */
using UnityEngine;

namespace Game
{
public class CrowdManager : ManagerSingleton<CrowdManager>
{
	[SerializeField] private Texture SittingTexture;
	[SerializeField] private Texture SittingTextureMask;
	[SerializeField] private Texture ClappingTexture;
	[SerializeField] private Texture ClappingTextureMask;
	[SerializeField] private Texture CheeringTexture;
	[SerializeField] private Texture CheeringTextureMask;

    /// <summary>
    /// Shader property names for the team tint and the team mask texture.
    /// </summary>
    private readonly string TeamColor				= "_Color";
	private readonly string TeamColorMask			= "_TeamTex";

	public enum CrowdState
	{
		Sitting,
		Clapping,
		Cheering
	}
	
	private GameObject			CrowdObject;
	private MeshRenderer		CrowdMeshRenderer;
	private Material			CrowdMeshRendererMaterial;

	/// <summary>
	/// Set by any non-default mood change and by any play reset. Execute's reset handling waits for
	/// it.
	/// </summary>
	private bool				defaultStateChanged				= false;
	/// <summary>
	/// Flags raised by event handlers and consumed in Execute.
	/// </summary>
	private bool				OnBallHitNextFrame				= false;
	private bool				OnPlayResetNextFrame			= false;

	private CrowdState			currentState;
    private BallGameModel       ballGameModel;

	public void Awake()
	{
		ManagerSingleton<SimulationManager>.Instance.OnLogic += Execute;

		ballGameModel = ManagerSingleton<BallGameModel>.Instance;
		ballGameModel.OnBallHit 				+= OnBallHit;
		ballGameModel.OnOut						+= OnOut;
		ballGameModel.OnOffenseEvent			+= OnOffenseEvent;
		ballGameModel.OnRunScored				+= OnRunScored;
		ballGameModel.OnPlayReset				+= OnPlayReset;
		ballGameModel.OnRestoreInProgressGame	+= OnRestoreInProgressGame;

		Init();
	}

	override protected void Init()
	{
		GameSetup SetupData = ManagerSingleton<GlobalData>.Instance.GameSetup;
		eTeam homeTeam = SetupData.GetTeam(TeamSide.Home);

		MLBTeamInfo team = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(homeTeam);
		Color homeColor = team.Color;

		// The textures are set here directly because currentState starts as Sitting, the enum's
		// first value. The ChangeCrowdMood call below therefore returns without touching the
		// material, and because it passes true, defaultStateChanged stays false.
		CacheCrowdMeshRendererMaterial();
		SetCrowdTexture(GetCrowdTexture(CrowdState.Sitting));
		SetCrowdTextureMask(GetCrowdTextureMask(CrowdState.Sitting));
		SetCrowdTextureColor(homeColor);

		ChangeCrowdMood(CrowdState.Sitting, true);
	}

	private void OnDestroy()
	{
		if (ManagerSingleton<BallGameModel>.IsValid())
		{
			ballGameModel = ManagerSingleton<BallGameModel>.Instance;
			ballGameModel.OnBallHit -= OnBallHit;
			ballGameModel.OnOut -= OnOut;
			ballGameModel.OnOffenseEvent -= OnOffenseEvent;
			ballGameModel.OnRunScored -= OnRunScored;
			ballGameModel.OnPlayReset -= OnPlayReset;
			ballGameModel.OnRestoreInProgressGame -= OnRestoreInProgressGame;
		}

		if (ManagerSingleton<SimulationManager>.IsValid())
		{
			ManagerSingleton<SimulationManager>.Instance.OnLogic -= Execute;
		}
	}

	public void Execute(float deltaTime)
	{
		// A pending play reset picks the resting mood from the first runner in
		// ActiveRunnersWithoutBatter. If that runner started from second or third base, the crowd
		// claps. Any other base, or a runner that cannot be read, leaves the crowd sitting.
		if (OnPlayResetNextFrame && defaultStateChanged)
		{
            if (ballGameModel.RunnerCollection != null && 
                ballGameModel.RunnerCollection.ActiveRunnersWithoutBatter != null &&
                ballGameModel.RunnerCollection.ActiveRunnersWithoutBatter.First() != null && 
                ballGameModel.RunnerCollection.ActiveRunnersWithoutBatter.First().StartBase != null)
            {
                switch (ballGameModel.RunnerCollection.ActiveRunnersWithoutBatter.First().StartBase.BaseType)
                {
                    case eBaseType.ke_SecondBase:
                    case eBaseType.ke_ThirdBase:
                        ChangeCrowdMood(CrowdState.Clapping);
                        break;
                    default:
                        ChangeCrowdMood(CrowdState.Sitting);
                        break;
                }
            }
            else
            {
				ChangeCrowdMood(CrowdState.Sitting);
            }

			OnPlayResetNextFrame = false;
		}

        // A pending hit is acted on only once IsNoDoubter is true, so the flag can stay set across
        // ticks until then, or until OnPlayReset clears it. The crowd claps when the home side is
        // pitching and cheers when the home side is batting.
        if(OnBallHitNextFrame && ballGameModel.IsNoDoubter)
		{
            if (ballGameModel.IsHomeTeamPitching())
            {
				ChangeCrowdMood(CrowdState.Clapping);
			}
			else
			{
				ChangeCrowdMood(CrowdState.Cheering);
			}

			OnBallHitNextFrame = false;
		}
	}

    private void OnBallHit(eHitType hitType, CatchInfo catchInfo, eDefensePosition bestCatcher)
	{
		OnBallHitNextFrame = true;

		// Rolling should not change crowd mood
		if (hitType == eHitType.FlyBall || hitType == eHitType.LineDrive)
		{
			ChangeCrowdMood(CrowdState.Clapping);
		}
	}

    private void OnOffenseEvent(eOffenseEvent offenseEvent, Runner runner, uint runnersOnBase)
	{
        // A home run only makes the crowd cheer while the home team is batting.
        if (!ballGameModel.IsHomeTeamPitching() && offenseEvent == eOffenseEvent.HomeRun)
		{
			ChangeCrowdMood(CrowdState.Cheering);
		}
	}

	private void OnRunScored(int quantity)
	{
        if (quantity > 0 && !ballGameModel.IsHomeTeamPitching())
		{
			ChangeCrowdMood(CrowdState.Cheering);
		}
	}

	private void OnOut(Runner runner, eOutType outType, int playOutCount)
	{
        // The crowd claps when the home team, while pitching, records the third out.
        if (ballGameModel.IsHomeTeamPitching() && ballGameModel.Outs == 3)
		{
			ChangeCrowdMood(CrowdState.Clapping);
		}
	}

	/// <summary>
	/// Clears any pending hit so that a late no-doubter check cannot fire after the play has ended.
	/// </summary>
	private void OnPlayReset(bool newHalfInning, bool newBatter)
	{
		OnPlayResetNextFrame = true;

		if(defaultStateChanged == false)
		{
			defaultStateChanged = true;
		}

		OnBallHitNextFrame = false;
	}

	private void OnRestoreInProgressGame()
	{
		// A restored game is treated like a fresh play, so Execute recomputes the resting mood on
		// its next tick.
		OnPlayReset(false, false);
	}

	/// <summary>
	/// Swaps only the texture and the mask; the team color set in Init is left alone. When the
	/// requested state is already current, the call does nothing beyond the defaultStateChanged
	/// update.
	/// </summary>
	public void ChangeCrowdMood(CrowdState crowdState, bool defaultState = false)
	{
		if (defaultState == false && defaultStateChanged == false)
		{
			defaultStateChanged = true;
		}

		if (currentState == crowdState)
		{
			return; // nothing to update here
		}

		SetCrowdTexture(GetCrowdTexture(crowdState));
		SetCrowdTextureMask(GetCrowdTextureMask(crowdState));
		currentState = crowdState;
	}

	/// <summary>
	/// Finds the object tagged Crowd once and keeps its renderer's material. If any piece is
	/// missing, it logs an error and leaves the material null, so the setters below retry the
	/// lookup on their next call.
	/// </summary>
	private void CacheCrowdMeshRendererMaterial()
	{
		if (CrowdObject == null)
		{
			CrowdObject = GameObject.FindGameObjectWithTag("Crowd");
		}

		if (CrowdObject == null)
		{
			Debug.LogError("Cannot find Crowd Tag Object");
			return;
		}

		CrowdMeshRenderer = CrowdObject.GetComponent<MeshRenderer>();
		if (CrowdMeshRenderer == null)
		{
			Debug.LogError("Cannot find Mesh Renderer in the Crowd Tag Object");
			return;
		}

		CrowdMeshRendererMaterial = CrowdMeshRenderer.material;
		if (CrowdMeshRendererMaterial == null)
		{
			Debug.LogError("Cannot find Mesh Renderer Material in the Crowd Tag Object");
		}
	}
	
	private void SetCrowdTexture(Texture texture)
	{
		// If the material is still missing after the retry, the change is dropped without any
		// message.
		if (CrowdMeshRendererMaterial == null)
		{
			CacheCrowdMeshRendererMaterial();
			if (CrowdMeshRendererMaterial == null)
			{
				return;
			}
		}

		CrowdMeshRendererMaterial.mainTexture = texture;
	}

	private void SetCrowdTextureMask(Texture texture)
	{
		if (CrowdMeshRendererMaterial == null)
		{
			CacheCrowdMeshRendererMaterial();
			if (CrowdMeshRendererMaterial == null)
			{
				return;
			}
		}

		CrowdMeshRendererMaterial.SetTexture(TeamColorMask, texture);
	}

	private void SetCrowdTextureColor(Color teamColor)
	{
		if (CrowdMeshRendererMaterial == null)
		{
			CacheCrowdMeshRendererMaterial();
			if (CrowdMeshRendererMaterial == null)
			{
				return;
			}
		}

		CrowdMeshRendererMaterial.SetColor(TeamColor, teamColor);
	}

	private Texture GetCrowdTexture(CrowdState crowdState)
	{
		switch (crowdState)
		{
		case CrowdState.Sitting:
			return SittingTexture;

		case CrowdState.Clapping:
			return ClappingTexture;

		case CrowdState.Cheering:
			return CheeringTexture;

		default:
			return SittingTexture;
		}
	}

	private Texture GetCrowdTextureMask(CrowdState crowdState)
	{
		switch (crowdState)
		{
		case CrowdState.Sitting:
			return SittingTextureMask;
			
		case CrowdState.Clapping:
			return ClappingTextureMask;
			
		case CrowdState.Cheering:
			return CheeringTextureMask;
			
		default:
			return SittingTextureMask;
		}
	}
}
}
