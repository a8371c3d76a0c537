/*
 * Acts as the persistent audio hub: at start it finds the sound script components under its
 * object, then plays and stops sounds and music through AudioController. When the game is online
 * and this instance owns an assigned network view, each play or stop request is also sent to the
 * other peers as an RPC. Crowd reactions go into a queue that Update releases one at a time,
 * spaced by a short delay, and each caller gets an AudioIds handle that can cancel the sound while
 * queued or stop it once it plays. Category volumes can be set at once, faded over a fixed time by
 * a coroutine, or reduced for the crowd while the user has paused. After the view ID changes, a
 * multiplayer barrier must complete before sending for the audio network group is turned back on.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


namespace Game
{


/// <summary>
/// Singleton component that other code reaches through AudioScripts.Instance; its public sound
/// fields stay null until Init has run.
/// </summary>
public class AudioScripts : ManagerSingleton<AudioScripts>
{
	//===============================	
	//Game-Script
	//===============================
    public const float kInMenuCrowdAttenuation = 0.5f;
    /// <summary>
    /// Length in seconds of a FadeCategoryVolume fade, measured on the audio DSP clock.
    /// </summary>
    public const float kTimeToFadeCategory = 1.5f;

    /// <summary>
    /// Category names passed straight to AudioController; SetCategoryVolume maps each
    /// VolumeCategory onto one or more of them.
    /// </summary>
    public const string kMusicCategoryName = "Music";
	public const string kUICategoryName = "UI";
	public const string kCrowdCategoryName = "Crowd";
	public const string kGameplayCategoryName = "Gameplay";
	public const string kVOCategoryName = "VO";
    /// <summary>
    /// Always gets the same volume as the Crowd category, in both the SFX and the Crowd branches of
    /// SetCategoryVolume.
    /// </summary>
    public const string kRallyCategoryName = "Music_Rally";

    /// <summary>
    /// Init puts the network view in this group, and OnSetNetworkViewIDBarrier turns sending for
    /// the same group back on, so both must use this value.
    /// </summary>
    private const int kAudioNetworkGroup = 3;

	//===============================
	//Unity-Script instanciate
	//===============================
	
	//Crowd-Script instanciate
	[HideInInspector] public AudioScript_Crowd_Ball CrowdBallSound;
	/// <summary>
	/// Every field in these blocks is filled by one GetComponentInChildren lookup in the
	/// Instanciate methods, and it stays null when no matching component exists on the object or
	/// its children.
	/// </summary>
	[HideInInspector] public AudioScript_Crowd_Strike CrowdStrikeSound;
	[HideInInspector] public AudioScript_Crowd_Strikeout CrowdStrikeOutSound;
	[HideInInspector] public AudioScript_Crowd_Walk CrowdWalkSound;
	[HideInInspector] public AudioScript_Crowd_HitByPitch CrowdHitByPitchSound;
	[HideInInspector] public AudioScript_Crowd_CatchSuccess CrowdCatchSuccessSound;
	[HideInInspector] public AudioScript_Crowd_CatchSuccessSpecial CrowdCatchSuccessSpecialSound;
	[HideInInspector] public AudioScript_Crowd_DefaultLow CrowdDefaultLowSound;
	[HideInInspector] public AudioScript_Crowd_DefaultMedium CrowdDefaultMediumSound;
	[HideInInspector] public AudioScript_Crowd_DefaultStrong CrowdDefaultStrongSound;
	[HideInInspector] public AudioScript_Crowd_CaughtStealing CrowdCaughtStealingSound;
	[HideInInspector] public AudioScript_Crowd_CatchFail CrowdCatchFailSound;
	[HideInInspector] public AudioScript_Crowd_BatterSuperstar CrowdBatterSuperstarSound;
	[HideInInspector] public AudioScript_Crowd_Double CrowdDoubleSound;
	[HideInInspector] public AudioScript_Crowd_DoublePlay CrowdDoublePlaySound;
	[HideInInspector] public AudioScript_Crowd_Triple CrowdTripleSound;
	[HideInInspector] public AudioScript_Crowd_TriplePlay CrowdTriplePlaySound;
	[HideInInspector] public AudioScript_Crowd_Error CrowdErrorSound;
	[HideInInspector] public AudioScript_Crowd_FoulBunt2Strikes CrowdFoulBunt2StrikeOutSound;
	[HideInInspector] public AudioScript_Crowd_GrandSlam CrowdGrandSlamSound;
	[HideInInspector] public AudioScript_Crowd_GroundRuleDouble CrowdGroundRuleDoubleSound;
	[HideInInspector] public AudioScript_Crowd_HomeRun CrowdHomeRunSound;
	[HideInInspector] public AudioScript_Crowd_HomeRun_InsidePark CrowdHomeRunInsideParkSound;
	[HideInInspector] public AudioScript_Crowd_InfieldFly CrowdInfieldFlySound;
	[HideInInspector] public AudioScript_Crowd_Out CrowdOutSound;
	[HideInInspector] public AudioScript_Crowd_Third_Out CrowdThirdOutSound;
	[HideInInspector] public AudioScript_Crowd_PickoffAttempt CrowdPickoffAttemptSound;
	[HideInInspector] public AudioScript_Crowd_Rundown CrowdRundownSound;
	[HideInInspector] public AudioScript_Crowd_RundownFail CrowdRundownFailSound;
	[HideInInspector] public AudioScript_Crowd_Safe CrowdSafeSound;
	[HideInInspector] public AudioScript_Crowd_ScoreRun CrowdScoreRunSound;
	[HideInInspector] public AudioScript_Crowd_Single CrowdSingleSound;
	[HideInInspector] public AudioScript_Crowd_StealAttempt CrowdStealAttemptSound;
	[HideInInspector] public AudioScript_Crowd_StolenBase CrowdStolenBaseSound;
	[HideInInspector] public AudioScript_Crowd_StolenBaseHome CrowdStolenBaseHomeSound;
	[HideInInspector] public AudioScript_Crowd_PitcherSuperstar CrowdPitcherSuperstarSound;
	[HideInInspector] public AudioScript_Crowd_FoulBall CrowdFoulBallSound;
	[HideInInspector] public AudioScript_Crowd_StartGame CrowdStartGameSound;
	
	//Gameplay-Script instanciate
	[HideInInspector] public AudioScript_Gameplay_FielderCatch GameplayFielderCatchSound;
	[HideInInspector] public AudioScript_Gameplay_CatcherCatch GameplayCatcherCatchSound;
	[HideInInspector] public AudioScript_Gameplay_FielderThrow GameplayFielderThrowSound;
	[HideInInspector] public AudioScript_Gameplay_PitcherThrow GameplayPitcherThrowSound;
	[HideInInspector] public AudioScript_Gameplay_BatterSwingHit GameplayBatterSwingHitSound;
	[HideInInspector] public AudioScript_Gameplay_BatterBunt GameplayBatterBuntSound;
	[HideInInspector] public AudioScript_Gameplay_FlyBall GameplayFlyBall;
	[HideInInspector] public AudioScript_Gameplay_BallBounceGround GameplayBallBounceGround;
	[HideInInspector] public AudioScript_Gameplay_BallBounceFence GameplayBallBounceFence;

	//VO-Script instanciate
	[HideInInspector] public AudioScript_VO_UmpireStrikeout VoUmpireStrikeoutSound;
	[HideInInspector] public AudioScript_VO_UmpireWalk VoUmpireWalkSound;
	[HideInInspector] public AudioScript_VO_UmpirePlayBall VoUmpirePlayBallSound;
	[HideInInspector] public AudioScript_UI_Back UiBackSound;
	[HideInInspector] public AudioScript_UI_Error UiErrorSound;
	[HideInInspector] public AudioScript_UI_Highlight UiHighlightSound;
	[HideInInspector] public AudioScript_UI_Select UiSelectSound;
	[HideInInspector] public AudioScript_UI_AchievementReached UiAchievementReachedSound;

	//Music-Script instanciate
	[HideInInspector] public AudioScript_Music_Theme MusicTheme;
	[HideInInspector] public AudioScript_Music_Menus MusicMenus;
	[HideInInspector] public AudioScript_Music_Game_Intro MusicGameIntro;
	[HideInInspector] public AudioScript_Music_Game_Outro_Win MusicGameOutroWin;
	[HideInInspector] public AudioScript_Music_Half_Innings MusicHalfInnings;
	[HideInInspector] public AudioScript_Music_Home_Run MusicHomeRun;
	
	//SFX-Script-UI instanciate
	[HideInInspector] public AudioScript_Sfx_Ui_ScoreUpdate ScoreUpdate;
	[HideInInspector] public AudioScript_Sfx_Ui_Error Error;

    /// <summary>
    /// Remembers the pause state that SetCrowdAttenuation last acted on; it is true while the crowd
    /// volume is scaled by kInMenuCrowdAttenuation.
    /// </summary>
    private bool _inMenuCrowdAttenuated = false;

    /// <summary>
    /// True only when every condition holds. Between UnsetNetworkViewID and the next
    /// SetNetworkViewID the view ID is unassigned, so no audio RPC is sent in that window.
    /// </summary>
    private bool ShouldSendRPC
    {
        get
        {
            return (MultiplayerManager.IsOnlineGame
                    && MultiplayerManager.IsConnected
                    && networkView != null
                    && networkView.isMine
                    && networkView.viewID != NetworkViewID.unassigned);
        }
    }

    private bool IsNetworkObserver
    {
        get
        {
            return BallGameModel.Instance.IsNetworkObserver;
        }
    }

    /// <summary>
    /// Runs the base singleton setup first, then configures networking and persistence before
    /// gathering the sound components.
    /// </summary>
    protected override void Init()
	{
		base.Init();

        // Sets the group before any RPC can be sent, so all audio RPCs travel in the group that
        // the barrier callback re-enables.
        networkView.group = kAudioNetworkGroup;

        // Keeps the object and its child sound components alive across scene loads, so the
        // references gathered below stay valid.
        DontDestroyOnLoad(this.gameObject);

        InstanciateSounds();
	}

	void InstanciateSounds()
	{
		InstanciateCrowdSounds();
		InstanciateEventSounds();
		InstanciateGameplaySounds();
		InstanciateUISounds();
		InstanciateVOSounds();
		InstanciateMusic();
		InstanciateSfx();
	}

	void InstanciateCrowdSounds()
	{
		// GetComponentInChildren returns the first component of the type found on the object or
		// its children, so with two children of the same type only one is kept.
		CrowdBallSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_Ball>();
		CrowdStrikeSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_Strike>();
		CrowdStrikeOutSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_Strikeout>();
		CrowdWalkSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_Walk>();
		CrowdHitByPitchSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_HitByPitch>();
		CrowdCatchSuccessSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_CatchSuccess>();
		CrowdCatchSuccessSpecialSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_CatchSuccessSpecial>();
		CrowdDefaultLowSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_DefaultLow>();
		CrowdDefaultMediumSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_DefaultMedium>();
		CrowdDefaultStrongSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_DefaultStrong>();
		CrowdCaughtStealingSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_CaughtStealing>();
		CrowdCatchFailSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_CatchFail>();
		CrowdBatterSuperstarSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_BatterSuperstar>();
		CrowdDoubleSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_Double>();
		CrowdDoublePlaySound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_DoublePlay>();
		CrowdTripleSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_Triple>();
		CrowdTriplePlaySound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_TriplePlay>();
		CrowdErrorSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_Error>();
		CrowdFoulBunt2StrikeOutSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_FoulBunt2Strikes>();
		CrowdGrandSlamSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_GrandSlam>();
		CrowdGroundRuleDoubleSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_GroundRuleDouble>();
		CrowdHomeRunSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_HomeRun>();
		CrowdHomeRunInsideParkSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_HomeRun_InsidePark>();
		CrowdInfieldFlySound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_InfieldFly>();
		CrowdOutSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_Out>();
		CrowdThirdOutSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_Third_Out>();
		CrowdPickoffAttemptSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_PickoffAttempt>();
		CrowdRundownSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_Rundown>();
		CrowdRundownFailSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_RundownFail>();
		CrowdSafeSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_Safe>();
		CrowdScoreRunSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_ScoreRun>();
		CrowdSingleSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_Single>();
		CrowdStealAttemptSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_StealAttempt>();
		CrowdStolenBaseSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_StolenBase>();
		CrowdStolenBaseHomeSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_StolenBaseHome>();
		CrowdPitcherSuperstarSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_PitcherSuperstar>();
		CrowdFoulBallSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_FoulBall>();
		CrowdStartGameSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Crowd_StartGame>();


	}

	void InstanciateEventSounds()
	{
	}

	void InstanciateGameplaySounds()
	{
		GameplayFielderCatchSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Gameplay_FielderCatch>();
		GameplayCatcherCatchSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Gameplay_CatcherCatch>();
		GameplayFielderThrowSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Gameplay_FielderThrow>();
		GameplayPitcherThrowSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Gameplay_PitcherThrow>();
		GameplayBatterSwingHitSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Gameplay_BatterSwingHit>();
		GameplayBatterBuntSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Gameplay_BatterBunt>();
		GameplayFlyBall = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Gameplay_FlyBall>();
		GameplayBallBounceGround = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Gameplay_BallBounceGround>();
		GameplayBallBounceFence = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Gameplay_BallBounceFence>();
	}

	void InstanciateUISounds()
	{
		UiBackSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_UI_Back>();
		UiErrorSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_UI_Error>();
		UiHighlightSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_UI_Highlight>();
		UiSelectSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_UI_Select>();
		UiAchievementReachedSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_UI_AchievementReached>();
	}

	void InstanciateVOSounds()
	{
		VoUmpireStrikeoutSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_VO_UmpireStrikeout>();
		VoUmpireWalkSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_VO_UmpireWalk>();
		VoUmpirePlayBallSound = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_VO_UmpirePlayBall>();
	}

	void InstanciateMusic()
	{
		MusicTheme = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Music_Theme>();
		MusicMenus = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Music_Menus>();
		MusicGameIntro = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Music_Game_Intro>();
		MusicGameOutroWin = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Music_Game_Outro_Win>();
		MusicHalfInnings = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Music_Half_Innings>();
		MusicHomeRun = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Music_Home_Run>();


	}

	void InstanciateSfx()
	{
		ScoreUpdate = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Sfx_Ui_ScoreUpdate>();
		Error = AudioScripts.Instance.gameObject.GetComponentInChildren<AudioScript_Sfx_Ui_Error>();
	}

	//===============================	
	//Unity-Script
	//===============================

	void Update()
    {
        // The crowd queue moves forward only here, once per frame, so queued crowd sounds wait
        // while this component is disabled.
        UpdateCrowd(Time.deltaTime);
    }

    /// <summary>
    /// A crowd reaction waiting to play. Both audio IDs are stored, and the one that plays is
    /// picked only when the event leaves the queue.
    /// </summary>
    class CrowdEvent
    {
        public bool IsPositiveReaction;
        public string IdPositive;
        public string IdNegative;
        public string ScriptName;
        public float Delay;
        public AudioIds Ids;

        public CrowdEvent(bool isPositiveReaction, string audioIDPositive, string audioIDNegative, string scriptName)
        {
            IsPositiveReaction = isPositiveReaction;
            IdPositive = audioIDPositive;
            IdNegative = audioIDNegative;
            ScriptName = scriptName;
            Delay = _crowdSoundDelay;
            // Each event gets its own handle with a new LocalId; PlayCrowdScript returns it so the
            // caller can later cancel this exact event.
            Ids = new AudioIds();
        }
    }

    /// <summary>
    /// 4 × (1/60) ≈ 0.0667 s; at a steady 60 FPS the head of the queue plays on the fifth frame,
    /// because after four frames 0.00033 s is still left.
    /// </summary>
    private const float _crowdSoundDelay = 0.067f; // 4 frames of a 60 FPS game

    /// <summary>
    /// Kept in FIFO order: new events are added at the end, and only index 0 can play.
    /// </summary>
    List<CrowdEvent> _soundQueue = new List<CrowdEvent>();

    /// <summary>
    /// Handle given to crowd callers: LocalId identifies the queued event, and Obj is filled with
    /// the playing AudioObject once it starts.
    /// </summary>
    public class AudioIds
    {
        /// <summary>
        /// The static counter starts at 0 and grows by one with each handle made, so handles made
        /// during one run get distinct IDs.
        /// </summary>
        public AudioIds() { LocalId = _nextAudioIds++; Obj = null; }
        public long LocalId;
        public AudioObject Obj;
        static long _nextAudioIds = 0;
    }

    /// <summary>
    /// Returns null, and queues nothing, when the ID chosen by isPositiveReaction is
    /// "sfx_crowd_empty". If only the other ID is that value, the event is still queued. For
    /// example, a positive reaction whose negative ID is "sfx_crowd_empty" is queued as usual.
    /// </summary>
    public AudioIds PlayCrowdScript(bool isPositiveReaction, string audioIDPositive, string audioIDNegative, string scriptName)
    {
        if ((audioIDPositive == "sfx_crowd_empty" && isPositiveReaction)
        || (audioIDNegative == "sfx_crowd_empty" && !isPositiveReaction))
            return null;

        CrowdEvent e = new CrowdEvent(isPositiveReaction, audioIDPositive, audioIDNegative, scriptName);
        _soundQueue.Add(e);
        return e.Ids;
    }

    /// <summary>
    /// All delays tick down, but at most one event plays per frame, and only the head. The next
    /// head is then reset to the full delay, so two events queued in the same frame play at least
    /// 0.067 s apart, not together.
    /// </summary>
    void UpdateCrowd(float deltaTime)
    {
        for (int i = 0; i < _soundQueue.Count; ++i)
        {
            _soundQueue[i].Delay -= deltaTime;
        }

        if (_soundQueue.Count > 0)
        {
            if (_soundQueue[0].Delay <= 0.0f)
            {
                CrowdEvent e = _soundQueue[0];
                // Storing the object lets StopDelayedAudioScript stop the sound after it has left
                // the queue; it stays null if playback returned null.
                e.Ids.Obj = _PlayCrowdScript(e.IsPositiveReaction, e.IdPositive, e.IdNegative, e.ScriptName);
                _soundQueue.RemoveAt(0);
                if(_soundQueue.Count > 0)
                {
                    // Time already spent waiting by the new head is thrown away, which keeps the
                    // spacing between crowd sounds.
                    _soundQueue[0].Delay = _crowdSoundDelay;
                }
            }
        }
    }

    /// <summary>
    /// A null handle is ignored, and PlayCrowdScript returns one for the empty reaction. If the
    /// event is still queued it is only removed, since nothing plays yet. Otherwise the played
    /// sound is stopped by its audio ID, and that stop is also sent to peers. Nothing happens if
    /// playback never produced an object.
    /// </summary>
    public void StopDelayedAudioScript(AudioIds ids, string scriptName)
    {
        if (ids == null)
            return;

        if(_soundQueue.RemoveAll(x => x.Ids.LocalId == ids.LocalId) == 0)
        {
            if (ids.Obj != null)
                StopAudioScript(ids.Obj.audioID, scriptName);
        }
    }

    /// <summary>
    /// Picks the positive or the negative ID, then plays it without position at full volume, synced
    /// to peers through the default overload.
    /// </summary>
    AudioObject _PlayCrowdScript(bool _isPositiveReaction, string _audioIDPositive, string _audioIDNegative, string _scriptName)
	{
		string _audioIDToPlay;
		
		if(_isPositiveReaction == true)
		{
			_audioIDToPlay = _audioIDPositive;	
		}
		else
		{
			_audioIDToPlay = _audioIDNegative;	
		}

        return PlayAudioScript(_audioIDToPlay, _scriptName, Vector3.zero, 1.0f);
	}

	//Do not pass an MyAudioScript_ function here that has a "volume modulation" aspect to it (PlayCrowdScript). 
	//Only Audioscripts that have a fixed volume, or no volume at all should go in here!
    public AudioObject PlayAudioScript(string audioID, string scriptName)
    {
        // Defaults to syncing the sound with peers.
        return PlayAudioScript(audioID, scriptName, true);
    }

    public AudioObject PlayAudioScript(string audioID, string scriptName, bool syncSound)
    {
        return PlayAudioScript(audioID, scriptName, Vector3.zero, 1.0f, syncSound);
    }

    /// <summary>
    /// Plays at full volume at the transform's current position; the position is read once here and
    /// not followed afterwards.
    /// </summary>
    public AudioObject Play3DAudioScript(string audioID, string scriptName, Transform transform)
    {
        return Play3DAudioScript(audioID, scriptName, transform, 1.0f);
    }

    public AudioObject Play3DAudioScript(string _audioID, string _scriptName, Transform _transform, float volume)
	{
        // A null transform plays the sound at the world origin instead of throwing.
        Vector3 _position = (_transform != null) ? _transform.position : Vector3.zero;
        return PlayAudioScript(_audioID, _scriptName, _position, volume);
	}

    /// <summary>
    /// Runs on peers. The fly ball is replayed through its local script component, picked by
    /// comparing the sent scriptName with that component's type name. Any other sound is played by
    /// ID with an empty scriptName.
    /// </summary>
    [RPC]
    private void RPC_PlayAudioScript(string audioID, Vector3 position, float volume, string scriptName)
    {
        if (scriptName == GameplayFlyBall.GetType().Name)
            ManagerSingleton<AudioScripts>.Instance.GameplayFlyBall.Play();
        else
            PlayAudioScript(audioID, string.Empty, position, volume);
    }

	public AudioObject PlayAudioScript(string audioID, string scriptName, Vector3 position, float volume)
	{
        return PlayAudioScript(audioID, scriptName, position, volume, true);
	}

    /// <summary>
    /// Null or empty IDs, and any request while a video is playing, return null and send nothing.
    /// Otherwise the RPC goes out first, when sending is allowed and syncSound is set, and the
    /// sound then plays locally. The return value is whatever AudioController.Play gives back.
    /// </summary>
    public AudioObject PlayAudioScript(string audioID, string scriptName, Vector3 position, float volume, bool syncSound)
	{
		AudioObject output = null;
		if(String.IsNullOrEmpty(audioID) == false)
		{
            if (ManagerSingleton<GlobalData>.Instance.IsVideoPlaying == false)
            {
                if (ShouldSendRPC && syncSound)
                {
                    SendRPC("RPC_PlayAudioScript", RPCMode.Others, audioID, position, volume, scriptName);
                }

                output = AudioController.Play(audioID, position, volume);
            }

			return output;
		}
		
		return output;
	}

	/// <summary>
	/// Forwards -1.0 as the fade length both to AudioController.Stop and to peers.
	/// </summary>
	public void StopAudioScript(string _audioID, string _scriptName)
	{
        StopAudioScript(_audioID, _scriptName, -1.0f);
	}

    /// <summary>
    /// On peers the fly ball is stopped through its own script with no fade; other sounds are
    /// stopped by ID with the fade length that was sent.
    /// </summary>
    [RPC]
    private void RPC_StopAudioScript(string audioID, float fadeOutLenght, string scriptName)
    {
        if (scriptName == GameplayFlyBall.GetType().Name)
            ManagerSingleton<AudioScripts>.Instance.GameplayFlyBall.Stop(0.0f);
        else
            StopAudioScript(audioID, string.Empty, fadeOutLenght);
    }

    /// <summary>
    /// Unlike playback, stopping skips the video check and has no sync flag, so a stop is sent
    /// whenever ShouldSendRPC holds and the ID is not empty.
    /// </summary>
    public void StopAudioScript(string _audioID, string _scriptName, float fadeOutLenght)
    {
        if (String.IsNullOrEmpty(_audioID) == false)
        {
            if (ShouldSendRPC)
            {
                SendRPC("RPC_StopAudioScript", RPCMode.Others, _audioID, fadeOutLenght, _scriptName);
            }

            AudioController.Stop(_audioID, fadeOutLenght);
        }
    }
	
    //===============================	
	//Music-Script
	//===============================
    [RPC]
    private void RPC_PlayMusicScript(string audioID)
    {
        PlayMusicScript(audioID, string.Empty);
    }

    public void PlayMusicScript(string _audioID, string _scriptName)
	{
		// Any current music stops at once, before the ID is checked, so passing an empty ID just
		// silences the music. Online, this also sends a stop RPC ahead of the play RPC.
		StopMusicScript(0.0f);

		if(String.IsNullOrEmpty(_audioID) == false)
		{
            if (ShouldSendRPC)
            {
                SendRPC("RPC_PlayMusicScript", RPCMode.Others, _audioID);
            }

            AudioController.PlayMusic(_audioID);
		}
	}
	
	/// <summary>
	/// Peers stop whatever music they are playing, because the RPC carries no audio ID.
	/// </summary>
	[RPC]
    private void RPC_StopMusicScript(float fadeTime)
    {
        StopMusicScript(fadeTime);
    }

    /// <summary>
    /// The empty ID makes the overload below stop any current music without checking what it is.
    /// </summary>
    public void StopMusicScript(float fadeTime)
    {
        StopMusicScript(string.Empty, fadeTime);
    }

    /// <summary>
    /// Stops only when the ID is empty or IsMusicPlaying is true for it. Because the RPC sends just
    /// the fade time, peers stop their music unconditionally once this check passes locally.
    /// </summary>
    public void StopMusicScript(string audioID, float fadeTime)
    {
        if (audioID == string.Empty || IsMusicPlaying(audioID) == true)
        {
            if (ShouldSendRPC)
            {
                SendRPC("RPC_StopMusicScript", RPCMode.Others, fadeTime);
            }

            AudioController.StopMusic(fadeTime);
        }
    }

    public bool IsMusicPlaying(string audioID)
    {
        bool output = false;
        // Both conditions are needed: the ID must be playing and some music must be current. The
        // check does not compare the current music with the ID.
        output = AudioController.IsPlaying(audioID) && (AudioController.GetCurrentMusic() != null);
        return output;
    }

	//===============================	
	//Event-Script
	//===============================
    public bool IsAudioPlaying(string audioID)
    {
        bool output = false;
        output = AudioController.IsPlaying(audioID);
        return output;
    }

    public bool IsAudioFadingOut(string audioID)
    {
        bool output = false;
        output = AudioController.IsFadingOut(audioID);
        return output;
    }

    /// <summary>
    /// Player-facing volume groups. SFX covers four AudioController categories, and Crowd covers
    /// two.
    /// </summary>
    public enum VolumeCategory
    {
        Music,
        SFX,
        VO,
        Crowd
    }

    /// <summary>
    /// Acts only when the pause state has changed since the last call, so calling it every frame is
    /// harmless. The crowd volume is halved on pause and doubled on resume, for example 0.8 → 0.4 →
    /// 0.8, and SetCategoryVolume applies it to Crowd and Music_Rally.
    /// </summary>
    public void SetCrowdAttenuation()
    {
        if (_inMenuCrowdAttenuated != ManagerSingleton<SimulationManager>.Instance.IsPausedFromUser)
        {
            _inMenuCrowdAttenuated = ManagerSingleton<SimulationManager>.Instance.IsPausedFromUser;
            //Final values must be calculated from untampered category volume
            float crowdVolumeCategory = AudioController.GetCategoryVolume(kCrowdCategoryName);
            // Multiplying by 0.5 when paused and dividing by 0.5 when resuming undo each other, so
            // a pause and resume pair brings back the volume that was there before.
            crowdVolumeCategory = ManagerSingleton<SimulationManager>.Instance.IsPausedFromUser ? crowdVolumeCategory * kInMenuCrowdAttenuation : crowdVolumeCategory / kInMenuCrowdAttenuation;
            SetCategoryVolume(VolumeCategory.Crowd, crowdVolumeCategory);
        }
    }

    /// <summary>
    /// Reads the category's current volume as the fade start, and starts a fade only when the
    /// target differs from it. For SFX the Gameplay category is taken as the current value.
    /// </summary>
    public void LoadCategoryVolume(VolumeCategory category, float volumeTarget)
    {
        float volume = 0.0f;
        switch (category)
        {
            case VolumeCategory.Music:
            volume = AudioController.GetCategoryVolume(kMusicCategoryName);
            break;
            case VolumeCategory.SFX:
            volume = AudioController.GetCategoryVolume(kGameplayCategoryName);
            break;
            case VolumeCategory.VO:
            volume = AudioController.GetCategoryVolume(kVOCategoryName);
            break;
            //Crowd not implemented
        }
        // Exact float comparison: only a target equal to the current volume skips the fade.
        if (volumeTarget != volume)
        {
            StartCoroutine(FadeCategoryVolume(category, volume, volumeTarget));
        }
    }

    /// <summary>
    /// Uses AudioSettings.dspTime, the audio clock, rather than scaled game time, so the fade still
    /// runs when Time.timeScale is 0. For example, fading 0.2 → 1.0 sets 0.6 once 0.75 s of the 1.5
    /// s have passed.
    /// </summary>
    IEnumerator FadeCategoryVolume(VolumeCategory category, float volumeCurrent, float volumeTarget)
    {
        float startTime = (float)AudioSettings.dspTime;
        float elapsedTime = 0.0f;
        while (elapsedTime < kTimeToFadeCategory)
        {
            // The value is applied before elapsed time is updated, so the first frame sets exactly
            // volumeCurrent; the last value applied comes from the frame before elapsed reached
            // kTimeToFadeCategory.
            SetCategoryVolume(category, Mathf.Lerp(volumeCurrent, volumeTarget, elapsedTime / kTimeToFadeCategory));
            elapsedTime = (float)AudioSettings.dspTime - startTime;
            yield return null;
        }
    }

    /// <summary>
    /// For SFX, UI and Gameplay get the volume as given, while Crowd and Music_Rally get half of it
    /// during a pause, so the menu attenuation holds when the SFX volume changes while paused. For
    /// example, 0.8 while paused gives 0.4 to both crowd categories.
    /// </summary>
    public void SetCategoryVolume(VolumeCategory category, float volume)
    {
        switch (category)
        {
            case VolumeCategory.Music:
            ApplyCategoryVolume(kMusicCategoryName, volume);
            break;
            case VolumeCategory.SFX:
            float uiVolume = _inMenuCrowdAttenuated ? volume * kInMenuCrowdAttenuation : volume;
            ApplyCategoryVolume(kUICategoryName, volume);
            ApplyCategoryVolume(kGameplayCategoryName, volume);
            ApplyCategoryVolume(kCrowdCategoryName, uiVolume);
            ApplyCategoryVolume(kRallyCategoryName, uiVolume);
            break;
            case VolumeCategory.VO:
            ApplyCategoryVolume(kVOCategoryName, volume);
            break;
            case VolumeCategory.Crowd:
            ApplyCategoryVolume(kCrowdCategoryName, volume);
            ApplyCategoryVolume(kRallyCategoryName, volume);
            break;
        }
    }

    /// <summary>
    /// Every category change in this class goes through this one call to AudioController.
    /// </summary>
    public void ApplyCategoryVolume(string categoryName, float volume)
    {
        AudioController.SetCategoryVolume(categoryName, volume);
    }

    /// <summary>
    /// Assigning a real view ID makes ShouldSendRPC able to become true. The barrier callback then
    /// turns on sending for the audio group.
    /// </summary>
    public void SetNetworkViewID(NetworkViewID viewID)
    {
        networkView.viewID = viewID;

        MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.SetAudioViewID,
                                      OnSetNetworkViewIDBarrier);
    }

    /// <summary>
    /// Clearing the ID stops ShouldSendRPC from passing. The same callback still turns group
    /// sending on when this barrier completes.
    /// </summary>
    public void UnsetNetworkViewID()
    {
        networkView.viewID = NetworkViewID.unassigned;

        MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.UnsetAudioViewID,
                                      OnSetNetworkViewIDBarrier);
    }

    /// <summary>
    /// The barrier's data argument is not used; the callback only turns on sending for
    /// kAudioNetworkGroup.
    /// </summary>
    void OnSetNetworkViewIDBarrier(object data)
    {
        Network.SetSendingEnabled(kAudioNetworkGroup, true);
    }

    /// <summary>
    /// Evaluates the curve at x as given, with no clamping.
    /// </summary>
    public float ApplyCurve(AnimationCurve curve, float x)
    {
        return ApplyCurve(curve, x, false);
    }

    public float ApplyCurve(AnimationCurve curve, float x, bool clamp)
    {
        return ApplyCurve(curve, x, clamp, 1.0f);
    }

    /// <summary>
    /// Scale is used only when clamping: x is divided by it, then kept within 0..1 before
    /// evaluating. For example, x = 30 with scale 60 evaluates the curve at 0.5, and x = 90
    /// evaluates it at 1.
    /// </summary>
    public float ApplyCurve(AnimationCurve curve, float x, bool clamp, float scale)
    {
        if (clamp == true)
        {
            x = Mathf.Clamp(x / scale, 0.0f, 1.0f);
        }

        return curve.Evaluate(x);
    }

    //===============================
    //RPCs
    //===============================
    void SendRPC(string name, RPCMode mode, params object[] args)
    {
        // Every audio RPC goes through RPCManager with this component's network view and tagged as
        // eRPCType.Audio, and the arguments are passed along in order.
        ManagerSingleton<RPCManager>.Instance.SendRPC(networkView, eRPCType.Audio, name, mode, args);
    }
}  // AudioScripts

}  // namespace
