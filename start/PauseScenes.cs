// The start's part of the in-game pause screens' prefabs: the animators and parts that the pause menu
// and substitution prefabs would have held (scenes and prefabs are engine data, not shipped), added to the blank UI prefabs
// that Scene.Prefabs makes.
using Game;
using UnityEngine;

public static class PauseScenes
{
    /// <summary>Adds the game's parts to the pause screens' prefabs. For the Bootstrap scene's builder, after Scene.Prefabs.</summary>
    public static void Prefabs()
    {
        // The pause menu's front panel (PauseMenuVariables.eAnimationControllerType.FrontPanel).
        Scene.Animator(Scene.Variables<PauseMenuVariables>("UIPauseMenuPrefab"), "_animationController", "PauseMenu");
        // The substitution screen: a player's entry holds the alpha that dims a used player.
        PlayerSubstitutionVariables substitution = Scene.Variables<PlayerSubstitutionVariables>("UIPlayerSubstitutionPrefab");
        Scene.Animator(substitution, "_animationController", "PlayerSubstitution");
        Scene.Part<UIObjectAlpha>((GameObject)Scene.Field(substitution.RendererPrefab.GetComponent<UIPlayerSubstitutionRenderer>(), "_alphaObjects"));
        // A tapped entry highlights its player (its OnClick); the selection button under the lists
        // confirms the highlighted player.
        substitution.SelectionButton.name = "SelectionButton";
        EventDelegate.Add(Scene.Part<UIButton>(substitution.SelectionButton).onClick, () => UIScreenFactory.PlayerSubstitutionViewInstance.PlayerSelected());
    }
}
