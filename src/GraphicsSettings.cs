using UnityEngine;

/// <summary>
/// This class is responsible for notifying all listeners when the player changes graphical settings and allows them to react to the new setting.
/// </summary>
public class GraphicsSettings : MonoBehaviour
{
	/// <summary>
	/// Order matters: AreShadersUsingNormalMaps, AreShadersUsingReflections, IsDegradationEnabled
	/// and ConvertTextureBias compare levels with &lt; and &lt;=, so new members must be inserted
	/// in ascending quality order.
	/// </summary>
	public enum ShaderQualityLevel
	{
		Minimum = 0,
		Low,
		Medium,
		MediumExtended,
		High,
		Extreme,
		/// <summary>
		/// Max has no LOD constant of its own; ConvertShaderQualityToLOD sends it through the
		/// default branch to int.MaxValue, so no shader is cut by LOD.
		/// </summary>
		Max
	};

	/// <summary>
	/// Default leaves MSAA to QualitySettings.antiAliasing and is the only value for which
	/// IsChangingMsaa returns false. The FXAA members count as no MSAA in GetMsaaValueForQuality.
	/// </summary>
	public enum AntiAliasingQualityLevel
	{
		Default = 0,
		Off,
		MSAAx2,
		MSAAx4,
		MSAAx8,
		FXAA_Color,
		FXAA_Depth
	};

	public enum PostProcessingQualityLevel
	{
		Off = 0,
		Low,
		Medium,
		High
	};

	public enum ReflectionQualityLevel
	{
		Off = 0,
		Minimum,
		QuarterResolution,
		HalfResolution,
		Full
	};

	public enum FieldDegradationQualityLevel
	{
		Off = 0,
		QuarterResolution,
		HalfResolution,
		Full
	};

	/// <summary>
	/// Not ordered by cost: the Default members come first and Accurate last. Only Accurate is
	/// checked by UseDeferredRendering, so compare these by equality, not by range.
	/// </summary>
	public enum ShadowQualityLevel
	{
		DefaultLow = 0,
		DefaultMedium,
		DefaultHigh,
		ForceUnity,
		Off,
		Blob,
		Directional,
		Projected,
		Accurate
	};

	public enum ParticlesQualityLevel
	{
		Off = 0,
		WeatherOnly,
		Full
	};

	/// <summary>
	/// Low also turns off degradation and particles and limits unique heads to one, through
	/// IsDegradationEnabled, AreParticlesEnabled and GetMaximumUniqueHeads.
	/// </summary>
	public enum PlayerAssetsQualityLevel
	{
		Low = 0,
		Medium,
		High
	};

	public enum PlayerAccessoriesQualityLevel
	{
		Off = 0,
		HeadOnly,
		Limited,
		Full
	};
	
	public enum PlayerHeadQualityLevel
	{
		BaseOnly = 0,
		BaseWithTones,
		Full
	};

	/// <summary>
	/// Each LOD ends in 1, so it sits one above a round threshold. At High (801), a shader whose
	/// LOD is exactly 800 is kept, and one at 1000 is dropped.
	/// </summary>
	public const int ShaderQualityLODMinimum			= 201;
	public const int ShaderQualityLODLow				= 401;
	public const int ShaderQualityLODMedium				= 601;
	public const int ShaderQualityLODMediumExtended		= 651;
	public const int ShaderQualityLODHigh				= 801;
	public const int ShaderQualityLODExtreme			= 1001;
	public const int ShaderQualityLODMax				= int.MaxValue;
	
	/// <summary>
	/// Minimum reflections always use this fixed size and ignore the target size passed in.
	/// </summary>
	private const int ReflectionMinimumTextureSize		= 16;
	
	/// <summary>
	/// The shader level which decides how to render shaders.
	/// </summary>
	public ShaderQualityLevel ShaderLevel = ShaderQualityLevel.High;
	
	/// <summary>
	/// The anti aliasing level which decides the overall anti-aliasing level.
	/// </summary>
	public AntiAliasingQualityLevel AntiAliasingLevel;
	
	/// <summary>
	/// The post processing level which decides the overall post-processing level.
	/// </summary>
	public PostProcessingQualityLevel PostProcessingLevel = PostProcessingQualityLevel.High;
	
	/// <summary>
	/// The reflection level which decides the overall quality of reflection textures.
	/// </summary>
	public ReflectionQualityLevel ReflectionLevel = ReflectionQualityLevel.Full;
	
	/// <summary>
	/// The field degradation level which decides the overall quality of the field degradation effect.
	/// </summary>
	public FieldDegradationQualityLevel FieldDegradationLevel = FieldDegradationQualityLevel.Full;

	/// <summary>
	/// The shadow quality level which decides the overall amount of shadow processing to use.
	/// </summary>
	public ShadowQualityLevel ShadowLevel = ShadowQualityLevel.DefaultHigh;
	
	/// <summary>
	/// The particles level which decides whether or not to display particles in the scene.
	/// </summary>
	public ParticlesQualityLevel ParticlesLevel = ParticlesQualityLevel.Full;

	/// <summary>
	/// The player assets level which controls the types of assets that will be used.
	/// Since decreasing player asset quality decreases triangle and texture counts for the player model.
	/// </summary>
	public PlayerAssetsQualityLevel PlayerAssetsLevel = PlayerAssetsQualityLevel.High;
	
	/// <summary>
	/// The player accessories level which decides whether to load accessories or just the base player.
	/// </summary>
	public PlayerAccessoriesQualityLevel PlayerAccessoriesLevel = PlayerAccessoriesQualityLevel.Full;
	
	/// <summary>
	/// The player head level which decides whether to load random players heads or the default.
	/// </summary>
	public PlayerHeadQualityLevel PlayerHeadLevel = PlayerHeadQualityLevel.Full;
	
	/// <summary>
	/// Used for testing of graphical features, do not use in released game.
	/// </summary>
	public bool AllowDebugFeatures = true;

	/// <summary>
	/// Specifies whether or not the platform default setting for graphics should be ignored.
	/// </summary>
	public bool OverridePlatformDefaults;

	/// <summary>
	/// Used to know whether the inverted texture problem is taken care of.
	/// </summary>
	public bool ForceInverted;
	
	/// <summary>
	/// Specifies whether or not this object has been enabled for the first time yet.
	/// </summary>
	private bool dirtyFrame;

	/// <summary>
	/// Global shared shader quality level.
	/// </summary>
	private static ShaderQualityLevel globalShaderLevel = ShaderQualityLevel.Max;
	
	/// <summary>
	/// Global shared anti aliasing level.
	/// </summary>
	private static AntiAliasingQualityLevel globalAntiAliasingLevel = AntiAliasingQualityLevel.Default;
	
	/// <summary>
	/// Global shared particles quality.
	/// </summary>
	private static ParticlesQualityLevel globalParticlesLevel = ParticlesQualityLevel.Full;
	
	/// <summary>
	/// Global shared post processing quality.
	/// </summary>
	private static PostProcessingQualityLevel globalPostProcessingLevel = PostProcessingQualityLevel.High;
	
	/// <summary>
	/// Global shared reflection texture quality.
	/// </summary>
	private static ReflectionQualityLevel globalReflectionLevel = ReflectionQualityLevel.Full;
	
	/// <summary>
	/// Global shared field degradation quality.
	/// </summary>
	private static FieldDegradationQualityLevel globalFieldDegradationLevel = FieldDegradationQualityLevel.Full;

	/// <summary>
	/// Global shared shadow quality.
	/// </summary>
	private static ShadowQualityLevel globalShadowLevel = ShadowQualityLevel.DefaultHigh;
	
	/// <summary>
	/// Global shared player asset quality.
	/// </summary>
	private static PlayerAssetsQualityLevel globalPlayerAssetsLevel = PlayerAssetsQualityLevel.High;
	
	/// <summary>
	/// Global shared player accessories quality.
	/// </summary>
	private static PlayerAccessoriesQualityLevel globalPlayerAccessoriesLevel = PlayerAccessoriesQualityLevel.Full;
	
	/// <summary>
	/// Global shared player head quality.
	/// </summary>
	private static PlayerHeadQualityLevel globalPlayerHeadLevel = PlayerHeadQualityLevel.Full;

	/// <summary>
	/// Global shared state for allowing debug features.
	/// </summary>
	private static bool globalAllowDebugFeatures = true;
	
	/// <summary>
	/// Global shared state for whether or not the game should be forced to render upside down.
	/// </summary>
	private static bool globalForceInverted = false;
	
	/// <summary>
	/// Global shared dirty frame flag.
	/// </summary>
	private static bool globalDirtyFrame;

	/// <summary>
	/// Convert the shader quality into a LOD value.
	/// </summary>
	/// <returns>The shader quality as an int.</returns>
	/// <param name="quality">Quality.</param>
	public static int ConvertShaderQualityToLOD(ShaderQualityLevel quality)
	{
		// Any value not listed, such as Max or an out-of-range cast, returns ShaderQualityLODMax.
		switch(quality)
		{
		case ShaderQualityLevel.Minimum:
			return ShaderQualityLODMinimum;
		case ShaderQualityLevel.Low:
			return ShaderQualityLODLow;
		case ShaderQualityLevel.Medium:
			return ShaderQualityLODMedium;
		case ShaderQualityLevel.MediumExtended:
			return ShaderQualityLODMediumExtended;
		case ShaderQualityLevel.High:
			return ShaderQualityLODHigh;
		case ShaderQualityLevel.Extreme:
			return ShaderQualityLODExtreme;
		default:
			return ShaderQualityLODMax;
		}
	}

	/// <summary>
	/// Gets the shader LOD for the global shader quality.
	/// </summary>
	/// <returns>The shader LOD.</returns>
	public static int GetShaderLOD()
	{
		// This reads the shared static level, which changes only through UpdateShaderQuality. The
		// instance field ShaderLevel set in Awake is not applied here by itself.
		return ConvertShaderQualityToLOD(globalShaderLevel);
	}

	/// <summary>
	/// Is compositing supported?
	/// </summary>
	/// <returns><c>true</c>, if compositing is supported, <c>false</c> otherwise.</returns>
	public static bool IsCompositeSupported()
	{
		return false;
	}

	/// <summary>
	/// Is composite copying supported?
	/// </summary>
	/// <returns><c>true</c>, if composite copying is supported, <c>false</c> otherwise.</returns>
	public static bool IsCompositeCopySupported()
	{
		return false;
	}

	/// <summary>
	/// Is composite compression supported?
	/// </summary>
	/// <returns><c>true</c>, if composite compression is supported, <c>false</c> otherwise.</returns>
	public static bool IsCompositeCompressionSupported()
	{
		return false;
	}

	/// <summary>
	/// Are the level shaders using normal maps?
	/// </summary>
	/// <returns><c>true</c>, if the level shaders are using normal maps, <c>false</c> otherwise.</returns>
	public static bool AreShadersUsingNormalMaps()
	{
		// using at least medium
		if(globalShaderLevel <= ShaderQualityLevel.Low)
		{
			return false;
		}
		
		// we are using medium or higher, normal maps allowed
		return true;
	}

	/// <summary>
	/// Are the level shaders using reflections?
	/// </summary>
	/// <returns><c>true</c>, if the level shaders are using reflections, <c>false</c> otherwise.</returns>
	public static bool AreShadersUsingReflections()
	{
		// using at least high
		if(globalShaderLevel < ShaderQualityLevel.High)
		{
			return false;
		}
		
		// we are using high or higher, so reflections are allowed
		return true;
	}

	/// <summary>
	/// Are we using reflection textures at all?
	/// </summary>
	/// <returns><c>true</c>, if textures are being generated, <c>false</c> otherwise.</returns>
	public static bool UsingReflectionTextures()
	{
		// The shader level is checked before the reflection level, so at Medium shaders this stays
		// false even when ReflectionLevel is Full.
		if(!AreShadersUsingReflections())
		{
			return false;
		}
		
		if(globalReflectionLevel == ReflectionQualityLevel.Off)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Gets the reflection texture size by the world's reflection level.
	/// </summary>
	/// <returns>The reflection texture size for the target size and shader level.</returns>
	/// <param name="targetSize">Target size.</param>
	public static int GetReflectionTextureSize(int targetSize)
	{
		// Returns 0 when reflections are off, so callers must handle a zero size. Integer division
		// rounds down: a target of 6 gives 3 at half and 1 at quarter, and a target below 4 gives
		// 0 at quarter.
		if(!AreShadersUsingReflections())
		{
			return 0;
		}
		
		// lets see at what level we are using before we know what we will be giving back
		switch(globalReflectionLevel)
		{
		case ReflectionQualityLevel.Full:
			return targetSize;
			
		case ReflectionQualityLevel.HalfResolution:
			return targetSize/2;
			
		case ReflectionQualityLevel.QuarterResolution:
			return targetSize/4;
			
		case ReflectionQualityLevel.Minimum:
			// Fixed at 16 whatever the target, so a target smaller than 16 gets a larger texture
			// than at Full.
			return ReflectionMinimumTextureSize;
			
		default:
			return 0;
		}
	}

	/// <summary>
	/// Gets the field degradation quality level.
	/// </summary>
	/// <returns>The field degradation quality.</returns>
	public static FieldDegradationQualityLevel GetFieldDegradationQualityLevel()
	{
		return globalFieldDegradationLevel;
	}

	/// <summary>
	/// Is the level using degradation at all?
	/// </summary>
	/// <returns><c>true</c>, if the level has degradation enabled, <c>false</c> otherwise.</returns>
	public static bool IsDegradationEnabled()
	{
		// we are turning off degradation overall
		if(globalFieldDegradationLevel == FieldDegradationQualityLevel.Off)
		{
			return false;
		}

		// we are saving memory by turning off the degradation at the lowest texture quality
		if(globalPlayerAssetsLevel == PlayerAssetsQualityLevel.Low)
		{
			return false;
		}
		
		// we are using at least medium extended shader
		if(globalShaderLevel < ShaderQualityLevel.MediumExtended)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Gets the degradation texture size by the current degradation quality.
	/// </summary>
	/// <returns>The degradation quality level size.</returns>
	/// <param name="targetSize">Target size.</param>
	public static int GetDegradationTextureSize(int targetSize)
	{
		// lets see at what level we are using before we know what we will be giving back
		switch(globalFieldDegradationLevel)
		{
		// This does not check IsDegradationEnabled. It can return a nonzero size while degradation
		// is disabled by player assets or shader level.
		case FieldDegradationQualityLevel.Full:
			return targetSize;
			
		case FieldDegradationQualityLevel.HalfResolution:
			return targetSize/2;
			
		case FieldDegradationQualityLevel.QuarterResolution:
			return targetSize/4;
			
		default:
			return 0;
		}
	}

	/// <summary>
	/// Gets the MSAA value for quality. [2 = 2x, 4 = 4x, 8 = 8x, default = quality settings value, off = no anti-aliasing]
	/// </summary>
	/// <returns>The value for anti-aliasing quality.</returns>
	public static int GetMsaaValueForQuality()
	{
		// Returns 0 for Off and also for both FXAA levels, so FXAA always runs without MSAA.
		switch(globalAntiAliasingLevel)
		{
		// QualitySettings.antiAliasing is read on every call, so this follows any later change to
		// the project quality settings.
		case AntiAliasingQualityLevel.Default:
			// return default setting
			return QualitySettings.antiAliasing;
		case AntiAliasingQualityLevel.MSAAx8:
			// 8x
			return 8;
		case AntiAliasingQualityLevel.MSAAx4:
			// 4x
			return 4;
		case AntiAliasingQualityLevel.MSAAx2:
			// 2x
			return 2;
		default:
			// off
			return 0;
		}
	}
	
	/// <summary>
	/// Gets the anti aliasing quality level.
	/// </summary>
	/// <returns>The anti aliasing quality.</returns>
	public static AntiAliasingQualityLevel GetAntiAliasingQualityLevel()
	{
		return globalAntiAliasingLevel;
	}
	
	/// <summary>
	/// Gets the MSAA antiAliasingQualityLevel for value.
	/// </summary>
	/// <returns>The MSAA quality for value.</returns>
	/// <param name="value">Value.</param>
	public static AntiAliasingQualityLevel GetMsaaQualityForValue(int value)
	{
		// Only 2, 4 and 8 map back to MSAA levels. Any other count, including 0 or 16, gives Off
		// and never Default.
		switch(value)
		{
		case 8:
			return AntiAliasingQualityLevel.MSAAx8;
		case 4:
			return AntiAliasingQualityLevel.MSAAx4;
		case 2:
			return AntiAliasingQualityLevel.MSAAx2;
		default:
			return AntiAliasingQualityLevel.Off;
		}
	}

	/// <summary>
	/// Is the anti-aliasing changing?
	/// </summary>
	/// <returns><c>true</c>, if the user will change anti aliasing is changing, <c>false</c> otherwise.</returns>
	public static bool IsChangingMsaa()
	{
		if(globalAntiAliasingLevel == AntiAliasingQualityLevel.Default)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Is the game using FXAA at all?
	/// </summary>
	/// <returns><c>true</c>, if using FXAA, <c>false</c> otherwise.</returns>
	public static bool IsUsingFXAA()
	{
		switch(globalAntiAliasingLevel)
		{
		case AntiAliasingQualityLevel.FXAA_Color:
		case AntiAliasingQualityLevel.FXAA_Depth:
			return true;
			
		default:
			return false;
		}
	}

	/// <summary>
	/// Does the FXAA level use the depth texture?
	/// </summary>
	/// <returns><c>true</c>, if FXAA uses depth texture, <c>false</c> otherwise.</returns>
	public static bool FXAAUsesDepthTexture()
	{
		switch(globalAntiAliasingLevel)
		{
		case AntiAliasingQualityLevel.FXAA_Depth:
			return true;
			
		default:
			return false;
		}
	}

	/// <summary>
	/// Gets the post processing quality level.
	/// </summary>
	/// <returns>The post processing quality level.</returns>
	public static PostProcessingQualityLevel GetPostProcessingQualityLevel()
	{
		return globalPostProcessingLevel;
	}
	
	/// <summary>
	/// Is post-processing enabled at all?
	/// </summary>
	/// <returns><c>true</c>, if post processing is enabled, <c>false</c> otherwise.</returns>
	public static bool IsPostProcessingEnabled()
	{
		// Any level above Off counts as enabled, including Low, even though neither
		// UseHighPostProcessing nor UseMediumPostProcessing is true at Low.
		return globalPostProcessingLevel > PostProcessingQualityLevel.Off;
	}
	
	/// <summary>
	/// Should we use high post processing effects?
	/// </summary>
	/// <returns><c>true</c>, if we're using high post processing, <c>false</c> otherwise.</returns>
	public static bool UseHighPostProcessing()
	{
		if(globalPostProcessingLevel == PostProcessingQualityLevel.High)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Should we use medium post processing effects?
	/// </summary>
	/// <returns><c>true</c>, if we're using medium post processing, <c>false</c> otherwise.</returns>
	public static bool UseMediumPostProcessing()
	{
		if(globalPostProcessingLevel == PostProcessingQualityLevel.Medium)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Are we using deferred rendering for the level?
	/// </summary>
	/// <returns><c>true</c>, if deferred rendering is used, <c>false</c> otherwise.</returns>
	public static bool UseDeferredRendering()
	{
		// Deferred rendering depends only on the shadow level, not on any setting named for the
		// renderer.
		if(globalShadowLevel == ShadowQualityLevel.Accurate)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Gets the shadow quality for the level.
	/// </summary>
	/// <returns>The shadow quality.</returns>
	public static ShadowQualityLevel GetShadowQuality()
	{
		return globalShadowLevel;
	}

	/// <summary>
	/// Are particles enabled?
	/// </summary>
	/// <returns><c>true</c>, if particles are enabled, <c>false</c> otherwise.</returns>
	public static bool AreParticlesEnabled()
	{
		// for particle effects to be active, we must have our particles level on, and we must be using better than low quality player graphics
		if(globalParticlesLevel == ParticlesQualityLevel.Full &&
		   globalPlayerAssetsLevel > PlayerAssetsQualityLevel.Low)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Is weather enabled at all?
	/// </summary>
	/// <returns><c>true</c>, if weather is enabled, <c>false</c> otherwise.</returns>
	public static bool IsWeatherEnabled()
	{
		// if the particle level is set to weather only, then we don't want any particles other than weather
		if(globalParticlesLevel == ParticlesQualityLevel.Full ||
		   globalParticlesLevel == ParticlesQualityLevel.WeatherOnly)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Are we using low quality player models at this level?
	/// </summary>
	/// <returns><c>true</c>, the player model is at low quality, <c>false</c> otherwise.</returns>
	public static bool UseLowQualityPlayerModel()
	{
		if(globalPlayerAssetsLevel == PlayerAssetsQualityLevel.Low)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Are we using medium quality player models at this level?
	/// </summary>
	/// <returns><c>true</c>, if the player model is medium quality, <c>false</c> otherwise.</returns>
	public static bool UseMediumQualityPlayerModel()
	{
		if(globalPlayerAssetsLevel == PlayerAssetsQualityLevel.Medium)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Are we using high quality player models at this level?
	/// </summary>
	/// <returns><c>true</c>, if the player model is high quality, <c>false</c> otherwise.</returns>
	public static bool UseHighQualityPlayerModel()
	{
		if(globalPlayerAssetsLevel == PlayerAssetsQualityLevel.High)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Gets the player asset quality.
	/// </summary>
	/// <returns>The player asset quality.</returns>
	public static PlayerAssetsQualityLevel GetPlayerAssetQuality()
	{
		return globalPlayerAssetsLevel;
	}
	
	/// <summary>
	/// Gets the player texture quality reduction.
	/// </summary>
	/// <returns>The player texture reduction amount.</returns>
	public static int GetPlayerTextureReduction()
	{
		return 1;
	}
	
	/// <summary>
	/// Gets the amount of accessories allowed for each player.
	/// </summary>
	/// <returns>The player accessory count.</returns>
	public static int GetPlayerAccessoryCount()
	{
		// Full returns 99 as an effectively unlimited cap. Off and any unknown value return 0.
		switch(globalPlayerAccessoriesLevel)
		{
		case PlayerAccessoriesQualityLevel.Full:
			return 99;
		case PlayerAccessoriesQualityLevel.Limited:
			return 2;
		case PlayerAccessoriesQualityLevel.HeadOnly:
			return 1;
		default:
			return 0;
		}
	}
	
	/// <summary>
	/// Gets the maximum amount of unique head models that can be loaded at once.
	/// </summary>
	/// <returns>The maximum unique heads.</returns>
	public static int GetMaximumUniqueHeads()
	{
		// 999 means unlimited. Low player assets force a single head even when the head level is
		// Full.
		return globalPlayerHeadLevel == PlayerHeadQualityLevel.Full && globalPlayerAssetsLevel > PlayerAssetsQualityLevel.Low ? 999 : 1;
	}
	
	/// <summary>
	/// Gets the maximum skin tones that can be loaded.
	/// </summary>
	/// <returns>The global maximum skin tones.</returns>
	public static int GetMaximumSkinTones()
	{
		// Unlike GetMaximumUniqueHeads, this ignores the player asset level.
		switch(globalPlayerHeadLevel)
		{
		case PlayerHeadQualityLevel.BaseWithTones:
		case PlayerHeadQualityLevel.Full:
			return 999;
			
		default:
			return 1;
		}
	}
	
	/// <summary>
	/// Gets whether to use low detail environments at this level.
	/// </summary>
	/// <returns><c>true</c>, if this is the lowest quality level, <c>false</c> otherwise.</returns>
	public static bool UseLowDetailEnvironments()
	{
		return false;
	}

	/// <summary>
	/// Is the mesh optimized?
	/// </summary>
	/// <returns><c>true</c>, if the mesh is optimized, <c>false</c> otherwise.</returns>
	public static bool IsMeshOptimized()
	{
		return true;
	}

	/// <summary>
	/// Should we destroy unused accessories on the player?
	/// </summary>
	/// <returns><c>true</c>, if unused accessories should be destroyed, <c>false</c> otherwise.</returns>
	public static bool DestroyUnusedAccessories()
	{
		return true;
	}
	
	
	/// <summary>
	/// Is rendering inverted on this platform?
	/// </summary>
	/// <returns><c>true</c>, if textures should be inverted, <c>false</c> otherwise.</returns>
	public static bool TextureCoordinatesAreInverted()
	{
		return false;
	}

	/// <summary>
	/// Checks to see if we need to offset textures based on shader level.
	/// </summary>
	/// <returns>The texture bias based on shader level.</returns>
	/// <param name="desiredBias">Desired bias.</param>
	public static float ConvertTextureBias(float desiredBias)
	{
		// Below Medium, any requested bias becomes 0, so MipMapBias has no effect at Minimum or
		// Low.
		if(globalShaderLevel < ShaderQualityLevel.Medium)
		{
			return 0.0f;
		}
		
		return desiredBias;
	}

	/// <summary>
	/// Are debug features of the game enabled? These should get pulled out for a full release build.
	/// </summary>
	/// <returns><c>true</c>, if debug features are enabled, <c>false</c> otherwise.</returns>
	public static bool AreDebugFeaturesEnabled()
	{
		return false;
	}
	
	/// <summary>
	/// Finds out if we should force textures to be inverted.
	/// </summary>
	/// <returns><c>true</c>, if textures should be inverted, <c>false</c> otherwise.</returns>
	public static bool ShouldForceInverted()
	{
		// if the platform's texture coordinates are inverted, reverse the forced state
		if(TextureCoordinatesAreInverted())
		{
			// With the current platform check this always returns the forced flag unchanged; the
			// XOR matters only if TextureCoordinatesAreInverted can return true.
			return !globalForceInverted;
		}
		
		// check for currently forced state
		return globalForceInverted;
	}

	/// <summary>
	/// Checks to see if the settings are 'dirty' meaning a frame has run before already.
	/// </summary>
	/// <returns><c>true</c>, if we've already run once, <c>false</c> otherwise.</returns>
	public static bool AreSettingsDirty()
	{
		return globalDirtyFrame;
	}
	
	/// <summary>
	/// Updates the shader quality and makes sure that the LOD for shaders will match our used level.
	/// </summary>
	public void UpdateShaderQuality()
	{
		// The static level must be set together with Shader.globalMaximumLOD so that GetShaderLOD
		// and the engine agree.
		globalShaderLevel = ShaderLevel;
		Shader.globalMaximumLOD	= ConvertShaderQualityToLOD(ShaderLevel);
	}
	
	/// <summary>
	/// Updates the reflection quality globally.
	/// </summary>
	public void UpdateReflectionQuality()
	{
		globalReflectionLevel = ReflectionLevel;
	}
	
	/// <summary>
	/// Updates the field degradation quality.
	/// </summary>
	public void UpdateFieldDegradationQuality()
	{
		globalFieldDegradationLevel = FieldDegradationLevel;
	}

	/// <summary>
	/// Updates the shadow quality globally.
	/// </summary>
	public void UpdateShadowQuality()
	{
		globalShadowLevel = ShadowLevel;
	}
	
	/// <summary>
	/// Updates the particle level.
	/// </summary>
	public void UpdateParticlesQuality()
	{
		globalParticlesLevel = ParticlesLevel;
	}

	/// <summary>
	/// Update other player assets.
	/// </summary>
	public void UpdatePlayerAssetsQuality()
	{
		globalPlayerAssetsLevel = PlayerAssetsLevel;
	}
	
	/// <summary>
	/// Updates the player accessories.
	/// </summary>
	public void UpdatePlayerAccessoriesQuality()
	{
		globalPlayerAccessoriesLevel = PlayerAccessoriesLevel;
	}
	
	/// <summary>
	/// Updates the player head quality.
	/// </summary>
	public void UpdatePlayerHeadQuality()
	{
		globalPlayerHeadLevel = PlayerHeadLevel;
	}
	
	/// <summary>
	/// Updates the anti aliasing quality.
	/// </summary>
	public void UpdateAntiAliasingQuality()
	{
		globalAntiAliasingLevel = AntiAliasingLevel;
	}
	
	/// <summary>
	/// Updates the post processing quality.
	/// </summary>
	public void UpdatePostProcessingQuality()
	{
		globalPostProcessingLevel = PostProcessingLevel;
	}
	
	/// <summary>
	/// Updates the static states of variables.  Used for forcing values to update.
	/// </summary>
	public void UpdateStaticStates()
	{
		// This publishes the instance's dirtyFrame. Nothing shown here sets that field, so the
		// shared flag stays at whatever dirtyFrame holds.
		globalAllowDebugFeatures = AllowDebugFeatures;
		globalForceInverted = ForceInverted;
		
		// update our dirty frame state
		globalDirtyFrame = dirtyFrame;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// do we overriding the platform's default settings?
		if(!OverridePlatformDefaults)
		{
			// Awake only rewrites the instance fields. The shared statics keep their defaults
			// until the matching Update* methods are called.
			switch(Application.platform)
			{
			case RuntimePlatform.XBOX360:
				ShaderLevel = ShaderQualityLevel.MediumExtended;
				AntiAliasingLevel = AntiAliasingQualityLevel.Off;
				PostProcessingLevel = PostProcessingQualityLevel.Medium;
				ReflectionLevel = ReflectionQualityLevel.Off;
				FieldDegradationLevel = FieldDegradationQualityLevel.Full;
				ShadowLevel = ShadowQualityLevel.DefaultHigh;
				ParticlesLevel = ParticlesQualityLevel.Full;
				PlayerAssetsLevel = PlayerAssetsQualityLevel.Medium;
				PlayerAccessoriesLevel = PlayerAccessoriesQualityLevel.Full;
				PlayerHeadLevel = PlayerHeadQualityLevel.Full;
				break;
				
			case RuntimePlatform.PS3:
				ShaderLevel = ShaderQualityLevel.Medium;
				AntiAliasingLevel = AntiAliasingQualityLevel.Off;
				PostProcessingLevel = PostProcessingQualityLevel.Off;
				ReflectionLevel = ReflectionQualityLevel.Off;
				FieldDegradationLevel = FieldDegradationQualityLevel.Off;
				ShadowLevel = ShadowQualityLevel.Blob;
				ParticlesLevel = ParticlesQualityLevel.WeatherOnly;
				PlayerAssetsLevel = PlayerAssetsQualityLevel.Low;
				PlayerAccessoriesLevel = PlayerAccessoriesQualityLevel.HeadOnly;
				PlayerHeadLevel = PlayerHeadQualityLevel.BaseWithTones;
				break;
				
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.WindowsPlayer:
				break;
				
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		// Destroying any GraphicsSettings instance clears the shared flag, even if another
		// instance is still alive.
		globalDirtyFrame = false;
	}
}
