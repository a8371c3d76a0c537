/*
 * Routes each UI sound category to one of four audio players on the AudioScripts singleton,
 * forwarding play, stop and playing-state requests along with the sound event.
 */
namespace Game {
	/// <summary>
	/// UI Sound Manager
	/// </summary>
	public class UISound
	{
		/// <summary>
		/// Each value selects one player: select, back, highlight or error.
		/// </summary>
		public enum SoundType {
			eSelect	= 0,
			eBack	= 1,
			eHighlight = 2,
			eError = 3,
		};
		
		/// <summary>
		/// Values are passed through unchanged to the chosen player's Play, Stop and IsPlaying.
		/// </summary>
		public enum SoundEvent {
			eGeneric	= 0,
			eStartMenu	= 1,
			eStartGame	= 2,
			ePause		= 3,
			eUnpause	= 4,
			eIncrease	= 5,
			eDecrease	= 6,
			eSwapHome	= 7,
			eReady		= 8,
			eUnready	= 9,
			eRandom		= 10,
			eVolume		= 11,
			eOpen		= 12,
			eNone		= 13,
		};
		
		/// <summary>
		/// Defaults to the generic event with syncSound true; an unknown sound type does nothing.
		/// </summary>
		public static void Play(SoundType soundType, SoundEvent soundEvent = SoundEvent.eGeneric, bool syncSound = true) {
			switch (soundType) {
			case SoundType.eSelect:
				ManagerSingleton<AudioScripts>.Instance.UiSelectSound.Play(soundEvent, syncSound);
				break;
			case SoundType.eBack:
				ManagerSingleton<AudioScripts>.Instance.UiBackSound.Play(soundEvent, syncSound);
				break;
			case SoundType.eHighlight:
				ManagerSingleton<AudioScripts>.Instance.UiHighlightSound.Play(soundEvent, syncSound);
				break;
			case SoundType.eError:
				ManagerSingleton<AudioScripts>.Instance.UiErrorSound.Play(soundEvent, syncSound);
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Same routing as Play, but the event has no default here.
		/// </summary>
		public static void Stop(SoundType soundType, SoundEvent soundEvent) {
			switch (soundType) {
			case SoundType.eSelect:
				ManagerSingleton<AudioScripts>.Instance.UiSelectSound.Stop(soundEvent);
				break;
			case SoundType.eBack:
				ManagerSingleton<AudioScripts>.Instance.UiBackSound.Stop(soundEvent);
				break;
			case SoundType.eHighlight:
				ManagerSingleton<AudioScripts>.Instance.UiHighlightSound.Stop(soundEvent);
				break;
			case SoundType.eError:
				ManagerSingleton<AudioScripts>.Instance.UiErrorSound.Stop(soundEvent);
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Returns false for any sound type outside the four cases, without asking a player.
		/// </summary>
		public static bool IsPlaying(SoundType soundType, SoundEvent soundEvent) {
			switch (soundType) {
			case SoundType.eSelect:
				return ManagerSingleton<AudioScripts>.Instance.UiSelectSound.IsPlaying(soundEvent);
			case SoundType.eBack:
				return ManagerSingleton<AudioScripts>.Instance.UiBackSound.IsPlaying(soundEvent);
			case SoundType.eHighlight:
				return ManagerSingleton<AudioScripts>.Instance.UiHighlightSound.IsPlaying(soundEvent);
			case SoundType.eError:
				return ManagerSingleton<AudioScripts>.Instance.UiErrorSound.IsPlaying(soundEvent);
			default:
				return false;
			}
		}
	}
}
