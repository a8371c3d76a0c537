/*
 * Lists action kinds, with Undefined at 0 so a default value reads as Undefined. The values run to
 * VeerAroundBase at 22.
 */
namespace Game
{
    public enum eActionType
    {
        Undefined,
        FielderAction,
        EmptyAction,
        CatchBall,
        CatchPitch,
        Cover,
        Cutoff,
        Idle,
        Pitch,
        RunDownCover,
        RunningToPosition,
        RunTask,
        ScriptedEvent,
        Support,
        TagIncomingRunner,
        TagRunner,
        ThrowBall,
        ApproachBase,
        RunToBase,
        RunToTarget,
        StealBase,
        UpToBat,
        VeerAroundBase
    }
}
