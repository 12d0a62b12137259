/*
 * Tests that each way a farm load can fail ends with the same no-connection message window and an
 * unloaded profile. The failures are an unknown player, a deleted entities file, most files
 * deleted, and a stopped server. AssertNotConnectedMessage holds the shared checks, and the cases
 * differ in whether Game.ErrorWhileLoading is set. The last test checks that the message window's
 * button gives control back and moves the camera to the window's target.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LoadErrorTests : FarmTest
{
	/// <summary>
	/// Shared checks for the failed-load outcome: the window is shown with its title, text and
	/// button label, and Profile.Loaded stays false.
	/// </summary>
	void AssertNotConnectedMessage()
	{
		MessageWindow window = GUID.instance.messageWindow;
		Assert.True(window.visible);
		Assert.Equal("Internet", window.nameLabel.text);
		Assert.Equal("No connection to the game server. Please try again later.", window.message.text);
		Assert.Equal("Close", window.buttonName.text);
		Assert.False(Profile.Loaded);
	}

	[Fact]
	public void UnknownPlayerShowsTheMessageAndStopsLoading()
	{
		Start("nobody");
		AssertNotConnectedMessage();
		// Unlike the deleted-file and stopped-server cases, an unknown player is not flagged as a
		// loading error, and the preloader is hidden so the message can be seen.
		Assert.False(Game.ErrorWhileLoading);
		Assert.False(preloader.instance.gameObject.activeSelf);
		// The HUD's home button tries again.
		FarmScene.Copy(Path.Combine(folder, "friend1"), Path.Combine(folder, "nobody"));
		new Host(TextWriter.Null).Execute("click DragButton");
		Run(2);
		Assert.True(Profile.Loaded);
	}

	[Fact]
	public void MissingEntitiesFileStopsLoading()
	{
		File.Delete(Path.Combine(folder, "player1", "user_entities.txt"));
		Start();
		AssertNotConnectedMessage();
		Assert.True(Game.ErrorWhileLoading);
		Assert.False(NetworkProfile.Loading);
	}

	[Fact]
	public void MoreThanTenMissingFilesStopLoading()
	{
		// Keeps only the entities and items files, so unlike the previous case the entities file
		// is present and the failure comes from the other absent files.
		foreach (string file in Directory.GetFiles(Path.Combine(folder, "player1")))
		{
			if (!file.EndsWith("user_entities.txt") && !file.EndsWith("user_items.txt"))
				File.Delete(file);
		}
		Start();
		AssertNotConnectedMessage();
		Assert.True(Game.ErrorWhileLoading);
	}

	[Fact]
	public void FailedRequestIsAnError()
	{
		// Builds the scene by hand rather than through Start so the server can be stopped between
		// Build and WaitLoaded.
		NewRun();
		scene = new FarmScene();
		scene.Build(folder, "player1");
		scene.server.Stop();
		scene.WaitLoaded();
		AssertNotConnectedMessage();
		Assert.True(Game.ErrorWhileLoading);
	}

	[Fact]
	public void MessageClosesThroughItsButtonAndMovesTheCameraToItsTarget()
	{
		Start();
		GameObject target = PlayerEntities.getEnteties("Throne")[0].gameObject;
		// Control stays disabled while the window is visible.
		GUID.instance.messageWindow.init("INTERNET", "NOT_CONNECTED", "OK", target);
		GUID.instance.messageWindow.visible = true;
		Assert.Equal("OK", GUID.instance.messageWindow.buttonName.text);
		Assert.False(Control.enableControl);
		new Host(TextWriter.Null).Execute("click CloseButton");
		Run(2f);
		Assert.False(GUID.instance.messageWindow.visible);
		Assert.True(Control.enableControl);
		// After closing, the camera sits at the Throne's x and z, 10 and 12, the position
		// ProfileTests asserts for the seeded farm.
		Assert.Equal(10f, Camera.main.transform.position.x, 3);
		Assert.Equal(12f, Camera.main.transform.position.z, 3);
	}
}
