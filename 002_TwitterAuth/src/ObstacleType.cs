/// <summary>
/// Obstacle kinds numbered 0 to 2, with noObstacle set apart at 10000.
/// </summary>
public enum ObstacleType
{
    fallenTree,
    bandit,
    troll,
    noObstacle=10000,
}
