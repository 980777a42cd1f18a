/*
 * Names of the physics layers used across the game, kept in one place so that lookups by name stay
 * consistent.
 */
using UnityEngine;

public static class LayerManagers
{
    public static readonly string GroundLayer = "Ground";
    public static readonly string PlatformLayer = "Platform";
    public static readonly string EnemyLayer = "Enemy";
    public static readonly string PlayerLayer = "Player";
    public static readonly string WallCameraLayer = "WallCamera";
    public static readonly string ObstacleLayer = "Obstacle";
}
