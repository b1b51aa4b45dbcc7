/// <summary>
/// Groups a shot's type, a danger flag and its RegisterTrajectory.
/// </summary>
public struct PredictedShotInfo
{
    public ShotType shotType;
    public bool isDangerous;
    public RegisterTrajectory registerTrajectory;
}
