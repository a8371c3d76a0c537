/*
 * Practice swing choices, with AiDecision at 0 as the default value.
 */
namespace Game
{
    public enum eBattingPracticeAISwingDecision
    {
        AiDecision,
        AlwaysSwing,
        OnlyBunt,
        LetBallPass
    }
}
