/// <summary>
/// A polygon of the scene, kept as Clipper contours in game coordinates.
/// </summary>
public class GamePolygon {
	protected SlicedPolygon polygon;

	public GamePolygon(SlicedPolygon polygon) {
		this.polygon = polygon;
	}

	public SlicedPolygon getSlicedPolygon() {
		return polygon;
	}
}
