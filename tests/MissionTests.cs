/*
 * Checks how MapManager turns a mission's text asset into scene objects. The first test boots into
 * mission 1 and asserts on the spawned player, the UI labels, the obstacle, the wall sorting and
 * the enemies held back until the camera arrives; the second feeds LoadData a missing, a broken
 * and an empty asset and checks what is logged, so unlike the other tests it expects Host.Errors
 * to be filled.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests
{
    static T[] All<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>();
    }

    [Fact]
    public void MissionOneLoadsItsDataAndStartsPlay()
    {
        GameScene scene = Boot.StartMission();

        Transform player = GameManager.Instance.playerTranform;
        Assert.Equal("Soldier(Clone)", player.name);
        Assert.True(player.gameObject.activeSelf);
        Assert.Equal(GAME_STATE.GAMESTART, StateManager.Instance.gameState);
        Assert.Equal(-6f, player.position.x, 3);
        Assert.Equal("Mission 01", scene.ui.missionText.text);
        Assert.Equal("x3", scene.ui.textLive.text);
        Assert.Equal("AvatarSoldier", scene.ui.avatar.sprite.name);
        // Obstacles and walls come from the data by prefab name, walls layered back to front.
        GroupObstacles barrel = Assert.Single(All<GroupObstacles>());
        Assert.Equal(new Vector3(9f, -0.5f, 0f), barrel.transform.position);
        int[] wallOrders = All<SpriteRenderer>().Where(r => r.name == "Sprite").OrderBy(r => r.transform.position.x).Select(r => r.sortingOrder).ToArray();
        // Sorted by x, the nearer wall is expected at order -5 and the farther at -10.
        Assert.Equal(new[] { -5, -10 }, wallOrders);
        // The empty Platform tag is skipped; enemies wait for the camera.
        MapManager map = Object.FindObjectOfType<MapManager>();
        Assert.Null(map.GetListObject("Platform"));
        Assert.Equal(2, map.GetListObject(TagManagers.EnemyTag).Count);
        // The two enemies are listed by the map but no EnemyGun exists yet, since the player is
        // still far from them.
        Assert.Empty(All<EnemyGun>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MissionDataErrorsAreLogged()
    {
        GameScene scene = Boot.StartMission();
        MapManager map = Object.FindObjectOfType<MapManager>();

        // No text asset exists for index 4 yet, so loading it only logs the error.
        map.LoadData(4);
        Assert.Contains("Can not load asset data!", Host.Errors);

        // This asset names a Tank prefab that no resource provides: LoadData accepts it, but
        // activating the map throws and logs the error.
        map.missionTextAssets.Add(new TextAsset("{\"listTagsJson\":[\"{\\\"listObjJsons\\\":[\\\"{\\\\\\\"name\\\\\\\":\\\\\\\"Tank\\\\\\\",\\\\\\\"postion\\\\\\\":{\\\\\\\"x\\\\\\\":1,\\\\\\\"y\\\\\\\":0,\\\\\\\"z\\\\\\\":0}}\\\"],\\\"tag\\\":\\\"Obstacle\\\"}\"]}"));
        map.LoadData(4);
        Assert.ThrowsAny<System.Exception>(() => map.ActiveMissionMap());
        Assert.Contains("Tank gameobject can not exit to load from resource", Host.Errors);

        // An asset with an empty tag list loads and activates without throwing and only writes a
        // warning to Debug.Logs, not to Host.Errors.
        map.missionTextAssets.Add(new TextAsset("{\"listTagsJson\":[]}"));
        map.LoadData(5);
        map.ActiveMissionMap();
        Assert.Contains("Warning: Data not load anything!", Debug.Logs);
    }
}
