/*
 * Drives the aging-blocks setup applet against the in-memory database. Each fact opens one or more
 * applets, sets the four blocks on the component found by ID, runs the default save rule, and
 * checks the view commands, message boxes and state it leaves. Save asserts success even for
 * rejected saves, so rejections are expected as message boxes.
 */
using System.Linq;
using Welririx.Billing;
using Welririx.Core;
using Welririx.Core.Business;
using Xunit;

public class AgingBlocksSetupTests
{
	public AgingBlocksSetupTests()
	{
		// xUnit builds a new instance for each fact, so every fact starts with an empty store.
		ServerApplication.Database = new Database();
	}

	private static AgingBlocksSetupApplet Open()
	{
		AgingBlocksSetupApplet applet = new AgingBlocksSetupApplet();
		Assert.True(applet.Open().IsSuccess);
		return applet;
	}

	// Saves block1, 60, 90, block4 and gives the component as it stands after the save.
	private static AgingBlocksSetup Save(AgingBlocksSetupApplet applet, int block1, int block4)
	{
		AgingBlocksSetup blocks = (AgingBlocksSetup)applet.CompList.GetByID("AgingBlocksSetup");
		blocks.AgingBlock1 = block1;
		blocks.AgingBlock2 = 60;
		blocks.AgingBlock3 = 90;
		blocks.AgingBlock4 = block4;
		Assert.True(applet.DefaultSaveRule().IsSuccess);
		return blocks;
	}

	private static bool SaveDisabled(AgingBlocksSetupApplet applet)
	{
		// Checks only the last queued command, so later toggles of the save button win.
		var command = applet.Page.Commands.Last();
		Assert.Equal("NavBar.btnSave", command.BarID + "." + command.ButtonID);
		return command.Disabled;
	}

	[Fact]
	public void OpenShowsThePageWithSaveDisabled()
	{
		AgingBlocksSetupApplet applet = Open();
		Assert.Equal("~/AgingBlocksSetupPage.aspx", applet.Page.Url);
		Assert.Equal("Aging Blocks Setup", applet.Page.TabTitle);
		Assert.True(SaveDisabled(applet));
		Assert.Equal("false", applet.GetStateValue("ToModify"));
	}

	[Fact]
	public void SaveChecksTheOrderThenAddsThenUpdates()
	{
		AgingBlocksSetupApplet applet = Open();
		// 30, 60, 90, 80 fails at 90 < 80 and gives the one order message; 120 then adds the row
		// and 150 updates it.
		Save(applet, 30, 80);
		Save(applet, 30, 120);
		Save(applet, 30, 150);
		Assert.True(applet.IsClean && SaveDisabled(applet));
		Assert.Equal(new[] { ServerApplication.Strings.LoadLocalString("AgeBlockOrderErr") }, applet.Page.MessageBoxes);
		AgingBlocksSetupApplet reopened = Open();
		Assert.Equal(150, ((AgingBlocksSetup)reopened.CompList.GetByID("AgingBlocksSetup")).AgingBlock4);
		Assert.Equal("true", reopened.GetStateValue("ToModify"));
	}

	[Fact]
	public void ConcurrentAddOrUpdateShowsRecordChangedAndReloads()
	{
		AgingBlocksSetupApplet first = Open();
		AgingBlocksSetupApplet second = Open();
		Save(first, 30, 120);
		// Both applets read no row, so this insert conflicts with the first's; the test expects a
		// reload of the 120 row.
		Assert.Equal(120, Save(second, 10, 100).AgingBlock4);
		Save(first, 30, 180);
		// The update from the stale 120 row conflicts with the stored 180 row and is expected to
		// reload 180.
		Assert.Equal(180, Save(second, 10, 100).AgingBlock4);
		string recordChanged = ServerApplication.Strings.LoadLocalString("RecordChanged");
		Assert.Equal(new[] { recordChanged, recordChanged }, second.Page.MessageBoxes);
		// The reloaded row now matches the stored one, so the save goes through with no third
		// message.
		Save(second, 10, 100);
		Assert.Equal(2, second.Page.MessageBoxes.Count);
	}

	[Fact]
	public void EnableSaveButtonTurnsSaveOn()
	{
		AgingBlocksSetupApplet applet = Open();
		applet.EnableSaveButton();
		Assert.False(SaveDisabled(applet));
	}

	[Fact]
	public void CloseClearsTheModifyFlag()
	{
		AgingBlocksSetupApplet applet = Open();
		applet.Close();
		Assert.Null(applet.GetStateValue("ToModify"));
	}
}
