using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the example host's scenes for a test, with a fixed random seed and the game's log off.
/// </summary>
public static class TestScene
{
    /// <summary>Loads the Game scene with the human at seat playerId (-1 for none) and lets it start.</summary>
    public static void Game(int playerId, int seed = 1)
    {
        Prepare(seed);
        PlayerController.PLAYER_ID = playerId;
        Host.Start("Game");
    }

    public static void Menu(int seed = 1)
    {
        Prepare(seed);
        Host.Start("Menu");
    }

    static void Prepare(int seed)
    {
        UnityEngine.Random.InitState(seed);
        Debug.unityLogger.logEnabled = false;
        Engine.exceptions.Clear();
        DraggableObject.currentDraging = null;
    }

    /// <summary>Runs a host command and fails the test if the game threw.</summary>
    public static string Run(string command)
    {
        string screen = Host.Run(command);
        Assert.True(Engine.exceptions.Count == 0, string.Join("\n", Engine.exceptions));
        return screen;
    }

    public static CardData Data(string cardName)
    {
        return Array.Find(Scenes.data.cards, c => c.cardName == cardName);
    }

    public static ItemData Item(string itemName)
    {
        return Array.Find(Scenes.data.items, i => i.itemName == itemName);
    }

    /// <summary>The human seat of the running game.</summary>
    public static Player Human => Scenes.playerController.players.Find(p => p.ID == PlayerController.PLAYER_ID);
}
