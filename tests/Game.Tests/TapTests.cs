using UnityEngine;
using Xunit;

// How a tap travels, as on the device: it is a touch, and what lies on top under it takes it.
public class TapTests
{
	[Fact]
	public void TheQuestButtonTappedOpensTheQuestDialog()
	{
		try
		{
			Play.Start();
			// The welcome dialog's OK, then the first quest's button in the left column, which reads touches only.
			Play.Tap(861, 566);
			Play.Wait(10);
			Play.Tap(57, 172);
			Play.Wait(10);
			Assert.IsType<UITaskDialog>(DialogController.TopDialog());
			Assert.Equal("addStation", TaskController.GetTaskName());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			DialogController.Reset();
			Play.Stop();
		}
	}

	[Fact]
	public void ADialogsOkOverTheCityClosesTheDialogAndOpensNothingBeneath()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			// The map pulled so that the city lies under the OK of the player-info dialog.
			Play.Drag(400, 300, 648, 408);
			Play.Wait(10);
			Play.Tap(600, 20);
			Play.Wait(30);
			Assert.IsType<UIPlayerInfoDialog>(DialogController.TopDialog());
			Play.Tap(760, 592);
			Play.Wait(30);
			Assert.Equal(0, DialogController.GetDialogCount());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			DialogController.Reset();
			Play.Stop();
		}
	}
}
