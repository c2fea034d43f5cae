/*
 * Builds a strategy guide screen inside the host by adding components and filling their private
 * fields through EngineHost.SetField, then loads it and drives it with clicks. The chapter list
 * must show two titles in order. A title opens a page whose counter runs across both chapters. The
 * arrows move one page and stop at either end with that arrow disabled, and a picture grows to
 * full scale on one click and shrinks on the next.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StrategyGuideTests
{
	[Fact]
	public void ChaptersFromTheGuideOpenPagesThatTurnWithTheArrowsAndPicturesEnlargeOnClick()
	{
		// Declared outside the builder so the lambda can assign them and the assertions can read
		// them once the screen has been loaded.
		StrategyGuideScreen screen = null;
		SGChapters chapters = null;
		Button home = null, left = null, right = null;
		TextMesh pageNumber = null;
		Host.Boot(("strategy_guide", () =>
		{
			GameObject root = new GameObject("strategy_guide");
			screen = root.AddComponent<StrategyGuideScreen>();
			home = UI.Button("home", root.transform, 100, 700);
			GameObject go = new GameObject("chapters");
			go.transform.parent = root.transform;
			go.transform.localPosition = new Vector3(512, 384, -10);
			chapters = go.AddComponent<SGChapters>();
			// The same home button goes to both the chapters and the screen, and the test clicks
			// it before choosing the second chapter.
			EngineHost.SetField(chapters, "m_btnHome", home);
			EngineHost.SetField(chapters, "m_logo", Host.Sprite<Sprite>("logo", go.transform, 0, 250, 0));
			go = new GameObject("arrows");
			go.transform.parent = root.transform;
			ArrowsSwitcher arrows = go.AddComponent<ArrowsSwitcher>();
			EngineHost.SetField(arrows, "m_btnLeft", left = UI.Button("left", go.transform, 300, 100));
			EngineHost.SetField(arrows, "m_btnRight", right = UI.Button("right", go.transform, 700, 100));
			EngineHost.SetField(screen, "m_arrowsSwitcher", arrows);
			EngineHost.SetField(screen, "m_pageIndexText", pageNumber = UI.Text("page_number", root.transform));
			EngineHost.SetField(screen, "m_fade", UI.Fade(root.transform));
			EngineHost.SetField(screen, "m_btnHome", home);
			EngineHost.SetField(screen, "m_btnClose", UI.Button("close", root.transform, 900, 700));
			EngineHost.SetField(screen, "m_chapters", chapters);
		}));
		App.LoadScreen("strategy_guide");
		Host.Step(2);
		List<TextMesh> titles = chapters.GetObjects<TextMesh>();
		Assert.Equal(new[] { "The shore", "The stairway" }, titles.ConvertAll((t) => t.text));

		Host.Click(titles[0]);
		// The counter spans chapters: the first chapter opens at 1/3 and the second at 3/3.
		Assert.Equal("1/3", pageNumber.text);
		SGPageView page = screen.GetObject<SGPageView>();
		Assert.Contains("Take the stone near the water.", page.GetObject<TextMesh>().text);
		// The first page has nothing before it, and the shown page keeps its arrow disabled.
		Host.Click(left);
		Assert.Equal("1/3", pageNumber.text);
		Assert.False(left.enabled);
		// Clicking the disabled arrow must also raise nothing in the host.
		Assert.Empty(EngineHost.exceptions);
		Host.Click(right);
		Assert.Equal("2/3", pageNumber.text);
		Host.Click(left);
		Assert.Equal("1/3", pageNumber.text);

		Sprite picture = page.GetObject<Sprite>("shore_boat");
		Host.Click(picture);
		Host.Wait(0.3f);
		Assert.Equal(Vector2.one, picture.scale);
		Host.Click(picture);
		Host.Wait(0.3f);
		// The second click brings the x scale back to 0.27, compared to three decimal places.
		Assert.Equal(0.27f, picture.scale.x, 3);

		Host.Click(home);
		Host.Click(titles[1]);
		Assert.Equal("3/3", pageNumber.text);
		Host.Click(right);
		Assert.Equal("3/3", pageNumber.text);
		Assert.False(right.enabled);
	}
}
