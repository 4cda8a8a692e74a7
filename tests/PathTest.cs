/*
 * Moves ships and a missile on the server map and checks the pathfinding. Each leg of a ship's
 * path and each step of the move stay at or below altitude 0, and the move ends near the
 * destination. A destination on land gives no path, and updating from a position on land keeps the
 * old path. A missile path ends with an approach waypoint and a homing waypoint, and it is rebuilt
 * when the target moves.
 */
using Xunit;

public class PathTest {
	private static float altitude(Vertex meters) {
		return GameController.altitudeAt(Converter.metersToGameCoo(meters));
	}

	[Fact]
	public void shipGoesAroundTheIslandAndStopsAtTheEnd() {
		if (Game.isolate(this)) return;
		Game.start("server");
		DeployedUnit ship = Game.unit("Arleigh Burke");
		Vertex destination = new Vertex(550000, -850000, 0);

		Requests.moveUnit(ship, destination);
		Vertex from = ship.getPosition();
		foreach (Waypoint waypoint in ship.getPath().toList()) {
			// Samples 51 points per leg, at fractions 0, 0.02 and so on up to 1, so a leg that
			// crosses land between waypoints fails.
			for (int i = 0; i <= 50; i++) {
				Assert.True(altitude(from + (waypoint.getVertex() - from) * (i / 50f)) <= 0);
			}
			from = waypoint.getVertex();
		}
		// The ship moves by 5 per step until its path is cleared on arrival; the cap of 100000
		// steps ends the loop if it never arrives.
		for (int step = 0; step < 100000 && ship.getPath() != null; step++) {
			ship.move(5);
			Assert.True(altitude(ship.getPosition()) <= 0);
		}
		Assert.Null(ship.getPath());
		Assert.True(ship.getPosition().distance(destination) < 1000);
	}

	[Fact]
	public void destinationOnTheIslandGivesNoPath() {
		if (Game.isolate(this)) return;
		Game.start("server");
		DeployedUnit ship = Game.unit("Arleigh Burke");

		Requests.moveUnit(ship, new Vertex(500000, -500000, 0));
		Assert.Null(ship.getPath());
		Requests.moveUnit(ship, new Vertex(3000000, -500000, 0));
		Assert.Null(ship.getPath());

		Requests.moveUnit(ship, new Vertex(550000, -850000, 0));
		Path path = ship.getPath();
		// Updating from a position on land keeps the same path object instead of giving null or a
		// new one.
		ship.setPosition(new Vertex(500000, -500000, 0));
		Requests.updatePath(ship);
		Assert.Same(path, ship.getPath());
	}

	[Fact]
	public void missileApproachesThenHomesAndIsRenewedWhenTheTargetMoves() {
		if (Game.isolate(this)) return;
		Game.start("server");
		DeployedUnit ship = Game.unit("Arleigh Burke");
		DeployedUnit target = Game.unit("Luyang");
		Requests.changeTarget(ship, target);
		Requests.unitOrder(ship, "fire 1 harpoon");
		Assert.True(Game.runUntil(() => Game.unit("Harpoon") != null, 10));
		DeployedUnit missile = Game.unit("Harpoon");

		Path path = missile.getPath();
		Waypoint[] waypoints = path.toList().ToArray();
		TargetWaypoint approach = (TargetWaypoint)waypoints[waypoints.Length - 2];
		UnitWaypoint homing = (UnitWaypoint)waypoints[waypoints.Length - 1];
		Assert.Same(target, homing.getTarget());
		// The approach waypoint lies 1000 from the target's x and y, measured at its own altitude
		// and checked to one decimal place.
		Assert.Equal(1000, approach.getVertex().distance(new Vertex(target.getPosition().x(), target.getPosition().y(), approach.getAltitude())), 1);
		Assert.False(path.isOutdated());

		target.setPosition(new Vertex(520000, -800000, 0));
		// One frame lets the missile notice the move, so its path is replaced and ends at the
		// target's new position.
		Game.runUntil(() => false, 1);
		Assert.NotSame(path, missile.getPath());
		Assert.Equal(target.getPosition(), missile.getPath().toList()[missile.getPath().size() - 1].getVertex());
		Assert.False(missile.getPath().isOutdated());
	}
}
