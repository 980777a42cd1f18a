/*
 * Tag strings compared against Collider2D.tag and used as keys for map data, kept in one place.
 */
using UnityEngine;

public static class TagManagers
{
	public static readonly string PlayerTag = "Player";
	public static readonly string EnemyTag = "Enemy";
	public static readonly string WallTag = "Wall";
	public static readonly string ObstacleTag = "Obstacle";
	public static readonly string PlatformTag = "Platform";
	public static readonly string GroundTag = "Ground";
}
