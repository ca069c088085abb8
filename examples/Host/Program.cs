/*
 * The start: does the engine's part for a single-player match. It builds the objects kept across
 * scenes, loads Grid, turns the player's head by a fixed pattern (no headset, so the camera
 * rotator that MovePlayer reads) and runs frames until the match has ended in GridWin and its
 * results board is done. What it prints besides the game's own log starts with "host:".
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRStandardAssets.Utils;

public static class Program
{
	public static int Main()
	{
		Scenes.Register();
		Scenes.Kept();
		SceneManager.LoadScene("Grid");

		Scene scene = SceneManager.GetActiveScene();
		int round = 0;
		bool swiped = false;
		bool boardShown = false;
		while (Time.unscaledTime < 1800f)
		{
			GameObject rotator = GameObject.Find("CameraRotator");
			if (rotator)
			{
				// Weave left and right around the starting heading.
				float yaw = 40f * (float)Math.Sin(Time.timeSinceLevelLoad * Math.PI / 3.0);
				rotator.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
				if (!swiped && Time.timeSinceLevelLoad > 6f)
				{
					swiped = true;
					GameObject.Find("Player1").GetComponent<VRInput>().Swipe(VRInput.SwipeDirection.LEFT);
				}
			}

			Engine.Frame();

			if (SceneManager.GetActiveScene() != scene)
			{
				if (scene.name == "Grid")
					Console.WriteLine("host: round " + round + " over, round wins of players 1 to 4: " + string.Join(" ", MatchController.matchController.roundWins));
				scene = SceneManager.GetActiveScene();
				swiped = false;
				if (scene.name == "Grid")
					Console.WriteLine("host: round " + (++round));
				else
					Console.WriteLine("host: " + scene.name + ", match winner is player " + (MatchController.matchController.matchWinner + 1));
			}
			// The board's last line is revealed before experience and credits count up.
			if (scene.name == "GridWin" && !boardShown && GameObject.Find("Row7"))
			{
				boardShown = true;
				string[] parts = { "level", "match", "trail", "cut-off", "shield", "disc", "bomb", "total" };
				for (int i = 0; i < parts.Length; i++)
					Console.WriteLine("host: credits " + parts[i] + " " + GameObject.Find("Row" + i).GetComponentsInChildren<UnityEngine.UI.Text>()[0].text);
			}
			if (scene.name == "GridWin" && GameObject.Find("MainMenuButton") && MySceneManager.mySceneManager.acceptInput)
			{
				Console.WriteLine("host: results done; credits " + GameManager.gameManager.credits + ", level " + GameManager.gameManager.level);
				return 0;
			}
		}
		Console.Error.WriteLine("host: the match did not finish");
		return 1;
	}
}
