/*
 * Starts a server game and checks that the three units each show a sprite and a two-point
 * direction line. It then box-selects Luyang and right-clicks, so only Luyang gets a path.
 */
using UnityEngine;
using Xunit;

public class PlayerTest {
	[Fact]
	public void serverGameShowsTheFleetsAndMovesTheSelectedShip() {
		if (Game.isolate(this)) return;
		Player player = Game.start("server");
		player.execute("wait 5");

		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<UnitBehavior>(false).Length);
		foreach (UnitBehavior unit in UnityEngine.Object.FindObjectsOfType<UnitBehavior>(false)) {
			Assert.NotNull(unit.GetComponentsInChildren<SpriteRenderer>()[0].sprite);
			LineRenderer direction = unit.GetComponentsInChildren<LineRenderer>()[0];
			Assert.Equal(2, direction.numPositions);
			// The direction line starts at the unit's own y.
			Assert.Equal(unit.transform.position.y, direction.GetPosition(0).y);
		}
		Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(player.show(), "sprite shown").Count);

		player.execute("select 490000 -790000 510000 -810000");
		Assert.Contains("Luyang at (500000, -800000, 0) speed 0 sprite shown selected", player.show());
		// The right-click orders only the selected Luyang, so Arleigh Burke keeps no path.
		player.execute("rightclick 800000 -900000");
		Assert.NotNull(Game.unit("Luyang").getPath());
		Assert.Null(Game.unit("Arleigh Burke").getPath());
	}
}
