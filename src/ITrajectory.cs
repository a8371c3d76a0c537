using UnityEngine;

/// <summary>
/// Out parameters must be assigned on every path, including when the bool methods return false. The
/// two Solve overloads differ by parameter count, so passing a single out argument selects the
/// distance version.
/// </summary>
public interface ITrajectory
{
    eTrajectoryType GetTrajectoryType{get;}

    #region Horizontal Functions
    Vector2 HorizontalAcceleration{get;}
    Vector2 HorizontalVelocity{get; }
    #endregion

    #region Position functions
    float GetDistance(float time);

    Vector2 GetPosition2D(float time);

    Vector3 GetPosition(float time);
    #endregion

    #region Velocity Functions
    Vector3 GetTangentialVelocity(float time);
    #endregion

    #region Height functions
    float GetMaxHeight();
    #endregion

    #region Fair or Foul Functions
    bool IsBallFairOnFoulPole(float firstBaseFoulPoleDistance, float thirdBaseFoulBaseDistance);
    #endregion

    #region Position Computations
    bool GetZPositionForAGivenX(float xPos, out float zPos);

    bool GetXPositionForAGivenZ(float zPos, out float xPos);

    float GetTimeForReachingDistanceX(float distanceX);

    float GetTimeForReachingDistanceZ(float distanceZ);
    #endregion

    #region Solvers
    // Finds the times of intersection for a given height. Can find zero, one, or two answers
    uint Solve(float height, out float solution1, out float solution2);

    // Finds the time for a distance. The distance is based on the XZ plane. Only one solution can be found
    bool Solve(float distance, out float solution);
    #endregion


    #region Debug Draw
    void DebugDraw(uint resolution);

    void DebugDraw(float startTime, float endTime, uint resolution);
    #endregion

    #region Deceleration
    bool IsDecelerating { get; }

    float TimeAtVelocityZero { get; }
    #endregion
}
