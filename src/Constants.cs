public abstract class Constants {
	// Size of the grid that module widgets are placed on
	public const int MODULE_GRID_WIDTH = 10;
	public const int MODULE_GRID_HEIGHT = 10;

	// Number of points on each side of the hidden volume terrain
	public const int GRID_SIZE = 50;

	// In m, how far a followed point may move before the path is found again
	public const float MIN_DISTANCE_WAYPOINTS_UPDATE = 1000;

	// A waypoint counts as reached within this many steps of travel
	public const float TOLERANCE_DISTANCE_FACTOR = 2;

	// In game units, the length of the heading line
	public const float DIRECTION_LENGTH = 300;

	// Share of the view size zoomed per unit of the zoom axis
	public const float ZOOM_SPEED = 0.1f;

	// In game units, the camera move per unit of the pan axes
	public const float CAMERA_SPEED = 100;

	// In game units, how far outside the selection box a unit is still selected
	public const float TOLERANCE_SELECTION = 100;
}
