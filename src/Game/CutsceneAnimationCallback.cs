/*
 * Plays the integer clip, cast to the home-run animation list, on the HRS2D controller of the
 * home-run sequence view.
 */
using UnityEngine;

namespace Game
{
public class CutsceneAnimationCallback : MonoBehaviour
{

	public void OnCutsceneAnimation(int clip)
	{
		UIScreenFactory.HomeRunSequenceViewInstance.PlayAnim(HomeRunSequenceVariables.eAnimationControllers.HRS2D, (HomeRunSequenceVariables.eAnimationList)clip);
	}

	void Awake()
	{

	}

}
}
