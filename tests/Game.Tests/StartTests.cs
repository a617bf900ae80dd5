/*
 * Starts a new player through Play.Start with no data folder of its own, then checks that the
 * train scene is set up, that the money, gold and level in the stub server's newplayer.json reach
 * Core and the HUD labels, and that the tutorial state is still 0 with the welcome dialog on top;
 * Play.Stop in finally stops the server left in Program.Server.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The start program, started as its README command does, reaches the running train scene of a new player.
public class StartTests
{
	// The text of one of the HUD's labels.
	static string Hud(string label)
	{
		// Reads the label by name from a non-public instance field of PanelObjects.Instance; an
		// unset field gives null.
		object l = typeof(PanelObjects).GetField(label, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PanelObjects.Instance);
		return l == null ? null : ((UITextInstance)l).text;
	}

	[Fact]
	public void TheStartReachesTheTrainSceneWithTheSaveOnTheHudAndTheWelcomeDialog()
	{
		try
		{
			Play.Start();
			Assert.NotNull(Program.Server);
			Assert.Equal("train", Engine.CurrentScene);
			Assert.True(Initializer.isSceneInited);

			JsonNode user = JsonNode.Parse(File.ReadAllText(Path.Combine(Play.Root, "stubs", "GameServer", "data", "newplayer.json")))["user"];
			long money = long.Parse((string)user["money"]);
			int gold = int.Parse((string)user["votes"]), level = int.Parse((string)user["level"]);
			Assert.Equal(money, Core.getMoney());
			Assert.Equal(gold, (int)Core.getGold());
			Assert.Equal(level, Core.getLevel());
			Assert.Equal(Functions.SplitNumber(money), Hud("silverLabel"));
			// Gold is shown scaled by Core.deflatio and truncated to an int.
			Assert.Equal(((int)(Core.deflatio * gold)).ToString(), Hud("goldLabel"));
			Assert.Equal(level.ToString(), Hud("expLabel"));

			Assert.Equal(0, TaskController.ControllerState);
			Assert.IsType<UIWelcomeDialog>(DialogController.TopDialog());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}
}
