/*
 * Checks that Localization.Init loads the folder's tables, and that a missing key comes back as a
 * marked string that names the key.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LocalizationTests
{
	[Fact]
	public void InitLoadsTheFolderTablesAndMarksMissingKeys()
	{
		EngineHost.Reset();
		Localization.Init("localization");

		Assert.Equal("Well done!", Localization.GetString("well_done"));
		Assert.Equal("$No str no_such_keykey. in #common", Localization.GetString("no_such_key"));
	}
}
