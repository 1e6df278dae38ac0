/*
 * Builds each scene in code and then starts the game: Main registers one builder per scene name
 * with Engine, then hands control to ConsolePlayer on "Home". BuildHome creates the home scene's
 * objects. BuildMatch creates the match objects, fills ThemeLevelData with its prefabs and lays
 * out the board's slots. Both builders use Create, which makes a named GameObject with the given
 * components.
 */
using System;
using UnityEngine;

/// <summary>
///   The start: registers the builders of the scenes that the engine would load from its scene files, and runs the
///   console player on "Home".
/// </summary>
public static class Program
{
    #region Methods

    public static int Main()
    {
        // Registration comes first so the builders are in place when Run starts on "Home".
        RegisterScenes();
        return ConsolePlayer.Run("Home");
    }

    /// <summary>
    ///   Registers "Home" and the match scenes under the theme names that LoadLevel uses.
    /// </summary>
    public static void RegisterScenes()
    {
        Engine.RegisterScene("Home", BuildHome);
        // "Default" and "Soccer" both map to BuildMatch, so either theme builds the same match
        // scene.
        Engine.RegisterScene("Default", BuildMatch);
        Engine.RegisterScene("Soccer", BuildMatch);
    }

    private static void BuildHome()
    {
        Create("HomeCore", typeof(HomeCore), typeof(AudioSource));
        Create("AudioCore", typeof(AudioCore), typeof(AudioSource));
        Create("ThemeManager", typeof(ThemeManager));
        Create("NetworkHome", typeof(OfflineNetworkingHome), typeof(NetworkView));
        // The network object is kept across scene loads, so a later Home scene finds the one it made before.
        if (GameObject.FindGameObjectWithTag("NetObject") == null)
        {
            Create("NetObject", typeof(NetCore), typeof(NetworkView), typeof(PhotonView)).tag = "NetObject";
        }
    }

    private static void BuildMatch()
    {
        Create("MatchCore", typeof(MatchCore), typeof(AudioSource));
        Create("NodeSystem", typeof(NodeSystem), typeof(NetworkView), typeof(PhotonView));

        var theme = Create("ThemeLevelData", typeof(ThemeLevelData)).GetComponent<ThemeLevelData>();
        theme.BasePrefab = Engine.Prefab("BasePrefab", "Untagged");
        theme.NodePlayer1Object = Engine.Prefab("NodePlayer1Object", "NodeObject", typeof(Animator));
        theme.NodePlayer2Object = Engine.Prefab("NodePlayer2Object", "NodeObject", typeof(Animator));
        theme.NodePlayerAIObject = Engine.Prefab("NodePlayerAIObject", "NodeObject", typeof(Animator));
        theme.Effect_Placement_Player1 = Engine.Prefab("Effect_Placement_Player1", "Untagged");
        theme.Effect_Placement_Player2 = Engine.Prefab("Effect_Placement_Player2", "Untagged");
        theme.Effect_Placement_AI = Engine.Prefab("Effect_Placement_AI", "Untagged");

        Create("Main Camera", typeof(Camera), typeof(CameraSystem)).tag = "MainCamera";
        Create("Network", typeof(NetworkingCore), typeof(OfflineNetworking), typeof(OnlineNetworking), typeof(NetworkView), typeof(PhotonView));

        // Creates 27 slots, one for each cell of the 3x3x3 board, and gives each slot its X, Y and
        // Z indices into NodeSystem.Nodes.
        for (var x = 0; x < 3; x++)
        {
            for (var y = 0; y < 3; y++)
            {
                for (var z = 0; z < 3; z++)
                {
                    var slot = Create(string.Format("Slot {0} {1} {2}", x, y, z), typeof(NodeSlot));
                    // Centres the grid on the origin. X and z run from -1 to 1, while y runs from
                    // -2 to 2 in steps of 2. For example, slot (0, 2, 1) sits at (-1, 2, 0).
                    slot.transform.position = new Vector3(x - 1, (y - 1) * 2, z - 1);
                    var nodeSlot = slot.GetComponent<NodeSlot>();
                    nodeSlot.X = x;
                    nodeSlot.Y = y;
                    nodeSlot.Z = z;
                }
            }
        }
    }

    /// <summary>
    /// Adds the components in argument order and returns the object, so callers can set its tag or
    /// fetch one of its components.
    /// </summary>
    private static GameObject Create(string name, params Type[] components)
    {
        var gameObject = new GameObject(name);
        foreach (var component in components)
        {
            gameObject.AddComponent(component);
        }
        return gameObject;
    }

    #endregion Methods
}
