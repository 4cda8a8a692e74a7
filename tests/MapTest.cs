/*
 * Checks the map that a server game loads: the altitude and terrain colour at fixed points given
 * in metres, and how overlapping polygons are cut.
 */
using Xunit;

public class MapTest {
	/// <summary>
	/// Points are written in metres and converted to game coordinates, which is what the map
	/// queries take.
	/// </summary>
	private static GameVertex at(float x, float y) {
		return Converter.metersToGameCoo(new Vertex(x, y, 0));
	}

	[Fact]
	public void shippedMapGivesEachTerrainWhereItLies() {
		if (Game.isolate(this)) return;
		Game.start("server");

		Assert.Equal(200, GameController.altitudeAt(at(500000, -500000)));
		Assert.Equal(100, GameController.altitudeAt(at(380000, -500000)));
		Assert.Equal(0, GameController.altitudeAt(at(330000, -500000)));
		Assert.Equal(-100, GameController.altitudeAt(at(100000, -100000)));
		Assert.Equal("#35a481", GameController.getTerrainAt(at(500000, -500000)).getColor());
		Assert.Equal("#b7b42d", GameController.getTerrainAt(at(330000, -500000)).getColor());
		Assert.Equal("#3b498b", GameController.getTerrainAt(at(100000, -100000)).getColor());
	}

	[Fact]
	public void polygonCutByLaterOneLosesTheOverlap() {
		if (Game.isolate(this)) return;
		Game.start("server");

		// The sea has no hold on the grass point, and the grass has none on the 200 m point, so
		// each of these polygons has lost the area that a later one covers.
		MapPolygon sea = GameController.getMap()[0];
		MapPolygon grass = GameController.getMap()[2];
		Assert.True(sea.isPointInside(at(100000, -100000)));
		Assert.False(sea.isPointInside(at(380000, -500000)));
		Assert.True(grass.isPointInside(at(380000, -500000)));
		Assert.False(grass.isPointInside(at(500000, -500000)));
	}
}
