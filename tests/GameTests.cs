using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine and the scripts keep static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>Starts the program anew and types the commands; the log is what it printed.</summary>
    static StringWriter Play(params string[] commands)
    {
        GameManager.balls.Clear();
        TransformBlocks.blocks.Clear();
        var log = new StringWriter();
        Console.SetOut(log);
        Game.Start();
        foreach (string command in commands) Game.Do(command);
        return log;
    }

    static GameObject Find(string name) => Game.Find(name);

    [Fact]
    public void LaunchJoinsRoomOneAndLoadsThePrototypeRefusingAThirdPlayer()
    {
        string log = Play("connect", "join", "join").ToString();
        Assert.Contains("Room joined!", log);
        Assert.Contains("New Player Joined.", log);
        Assert.Contains("Join refused: Room 1 is full.", log);
        Assert.Equal("Room 1", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(2, PhotonNetwork.CurrentRoom.Players.Count);
        Assert.True(PhotonNetwork.IsMasterClient);
        Assert.Equal("PrototypeRT", SceneManager.GetActiveScene().name);
    }
}
