/*
 * Drives the game through the test host: Boot registers named builders for scenes and dialogs,
 * LoadLevel and DoShow open them, Step advances frames, Click presses at screen coordinates, and
 * the assertions read the screen stack and the cursor.
 */
using UnityEngine;
using Xunit;

public class AppTests
{
	/// <summary>
	/// Counts OnBecameTop calls so the test can check that the screen below was told exactly once
	/// when the dialog popped.
	/// </summary>
	class RecordingScreen : Screen
	{
		public int becameTop;

		public override void OnBecameTop()
		{
			becameTop++;
			base.OnBecameTop();
		}
	}

	[Fact]
	public void AScreenLoadedOnTopTakesTheClicksAndHandsTheTopBackWhenPopped()
	{
		RecordingScreen below = null;
		Host.Boot(
			("below", () => below = new GameObject("below").AddComponent<RecordingScreen>()),
			("message_dialog", () =>
			{
				GameObject root = new GameObject("message_dialog");
				MessageDialog dialog = root.AddComponent<MessageDialog>();
				dialog.m_btnOk = Host.Sprite<Button>("ok", root.transform, 512, 300, -10);
			}));
		App.LoadLevel("below");
		Host.Step(2);

		MessageDialog answered = null;
		MessageDialog.DoShow("message_dialog", "Saved.", (d) => { answered = d; });
		Host.Step(2);
		Assert.Equal("message_dialog", App.screenStack.Top().name);

		Host.Click(512, 300);
		Assert.NotNull(answered);
		Assert.Same(below, App.screenStack.Top());
		Assert.Equal(1, below.becameTop);

		// The callback set answered and nothing clears it, so this passes only if the engine's ==
		// reports the dialog as gone after a second.
		Host.Wait(1);
		Assert.True(answered == null);
	}

	[Fact]
	public void ACursorChangedUnderThePointerGoesWithThePointer()
	{
		Sprite item = null;
		Host.Boot(("level", () => { item = Host.Sprite<Sprite>("item", new GameObject("level").transform, 512, 384, -10); }));
		App.LoadLevel("level");
		Host.Step(2);
		item.cursor = Cursor.Type.HandAnimated;
		EngineHost.SetMousePosition(new Vector2(512, 384));
		Host.Step();
		Assert.Equal(Cursor.Type.HandAnimated, App.currentCursor);

		item.cursor = Cursor.Type.None;
		EngineHost.SetMousePosition(new Vector2(100, 100));
		Host.Step();
		Assert.Equal(Cursor.Type.Default, App.currentCursor);
	}
}
