/*
 * Represents a unit placed on the map. It owns a Unity object with a sprite, an info panel and
 * three line renderers, and each tick it either follows a Path or flies a slow circle. Missile
 * fires and unit launches are queued here and carried out over later ticks by the UnitModules
 * inherited from Unit, which also supply speeds, turning, fuel, damage and detection. Visibility
 * is double-buffered: resetVisibility builds a fresh per-country table, setNewVisibility writes
 * into it, and switchVisibility makes it the one that updateVisibility, updateSprite and the line
 * methods read.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class DeployedUnit : Unit
{
    /// <summary>
    /// Cumulative zoom factor shared by all units. staticScale multiplies it and init applies it to
    /// each newly built unit, while units that already exist are rescaled one by one through
    /// scaleSprite; updateDirectionLine also uses it for the heading line's length.
    /// </summary>
    private static float currentScale = 1;

    /// <summary>
    /// selected gates the path and target lines and, together with isMouseOver, the info panel;
    /// visible caches the last result of updateVisibility.
    /// </summary>
    private bool selected, visible, isMouseOver;

    /// <summary>
    /// True from setPath until stop; updatePathLine only draws while it is set.
    /// </summary>
    private bool isMoving = false;

    /// <summary>
    /// Set by landOn; checkLanding only acts while it is true, setTarget(null) during a landing
    /// stops the unit, and setPath clears it unless keepIsLanding is passed.
    /// </summary>
    private bool isLanding = false;

    // In m/s
    // Used by fixed wings units
    // Should be considered as the speed of the air in the reference frame of the unit
    // So the ground speed is a combination of the currentSpeed and the wind speed
    // Should remain in in [minSpeed, maxSpeed]
    private float currentSpeed = 0;

    // In m/s
    // The speed the user has requested to go to in the unit
    // Should remain in [minSpeed, currentSpeed] if currentSpeed > 0
    // Should remain in [currentSpeed, maxSpeed] if currentSpeed > 0
    private float userTargetSpeed = 0;

    // In m/s
    // Obtained from the targeting computer when following other units
    // Should remain in [minSpeed, currentSpeed] if currentSpeed > 0
    // Should remain in [currentSpeed, maxSpeed] if currentSpeed > 0
    // Is 0 if the unit is moving by itself
    private float targetSpeed = 0;

    // In m
    // Altitude the unit will try to reach after take off
    // Defaults to the standard cruise altitude but can be changed
    private float userCruiseAltitude = 0;

    // True if the cruise altitude is userCruiseAltitude
    private bool isUserCruiseAltitudeSet = false;

    // In radians, the heading, 0 being East
    private float angle;

    // In radians, the Bank angle, positive values indicate the vehicle is pointing upwards, 0 mean it is parallel to the ground
    private float verticalAngle;

    // In m
    private Vertex position;

    /// <summary>
    /// Created in init and destroyed by destroy; updateVisibility deactivates it whenever the
    /// player's country cannot see the unit.
    /// </summary>
    private GameObject gameObject;

    /// <summary>
    /// The first SpriteRenderer found among the object's children.
    /// </summary>
    private SpriteRenderer unitSpriteRenderer;

    // Non static objects in the gameObject object
    private GameObject mapInfo;
    /// <summary>
    /// Picked in init by child order: the first LineRenderer is the heading line, the second the
    /// target line, the third the path line.
    /// </summary>
    private LineRenderer pathLineRenderer, directionLineRenderer, targetLineRenderer;

    // Explicit path objects, to be followed
    private Path path;

    // Explicit target objects, to be followed
    private DeployedUnit target;

    /// <summary>
    /// One entry per requested missile; an entry stays until modules.tryToFire succeeds or its
    /// target is no longer known to GameController.
    /// </summary>
    private List<Tuple<Class, DeployedUnit>> toBeFired;

    /// <summary>
    /// One entry per requested launch, kept until modules.prepareLoading returns a stored unit for
    /// it.
    /// </summary>
    private List<Tuple<Class, Loadout>> toBeLaunched;

    /// <summary>
    /// Stored units paired with the ammunition still to be loaded into them.
    /// </summary>
    private List<Tuple<StoredUnit, LoadoutData>> beingPrepared;

    /// <summary>
    /// Fully loaded units, retried each tick with modules.tryToLaunch until it succeeds.
    /// </summary>
    private List<StoredUnit> readyForLaunch;

    /// <summary>
    /// Units recorded through setTargeted and queried by hasAlreadyBeenTargeted.
    /// </summary>
    private Set<DeployedUnit> alreadyTargeted;

    /// <summary>
    /// visibility is the table read for display; newVisibility is the one being filled for the next
    /// switchVisibility.
    /// </summary>
    private Dictionary<Country, Visibility> visibility, newVisibility;


    /// <summary>
    /// Creates a brand-new unit at a position in meters; the Unit base gives it a fresh id and new
    /// modules.
    /// </summary>
    public DeployedUnit(Class unitClass, Vertex position) : base(unitClass)
    {
        this.position = position;

        init();
    }

    /// <summary>
    /// Puts a stored unit back on the map, keeping its id and its modules object through the Unit
    /// copy constructor.
    /// </summary>
    public DeployedUnit(StoredUnit stored, Vertex position) : base(stored)
    {
        this.position = position;

        init();
    }

    /// <summary>
    /// Builds a unit received over the network; it starts at -1e8 m on every axis until setPosition
    /// gives it a real position.
    /// </summary>
    public DeployedUnit(int id, string className) : base(id, className)
    {
        position = new Vertex(-1e8f, -1e8f, -1e8f);

        init();
    }

    /// <summary>
    /// Builds the Unity object from the default unit prefab and links it back to this unit, then
    /// prepares queues, scale and visibility. The lookups need a child named Info and at least
    /// three LineRenderers in the order the fields expect.
    /// </summary>
    private void init()
    {
        gameObject = MonoBehaviour.Instantiate(GameController.getDefaultUnit(), Converter.metersToGameCoo(position).getVector(-10f), Quaternion.identity);
        gameObject.GetComponent<UnitBehavior>().setUnit(this);
        unitSpriteRenderer = gameObject.GetComponentsInChildren<SpriteRenderer>()[0];
        mapInfo = gameObject.transform.FindChild("Info").gameObject;
        directionLineRenderer = gameObject.GetComponentsInChildren<LineRenderer>()[0];
        targetLineRenderer = gameObject.GetComponentsInChildren<LineRenderer>()[1];
        pathLineRenderer = gameObject.GetComponentsInChildren<LineRenderer>()[2];

        setSelected(false);

        toBeFired = new List<Tuple<Class, DeployedUnit>>();
        toBeLaunched = new List<Tuple<Class, Loadout>>();
        beingPrepared = new List<Tuple<StoredUnit, LoadoutData>>();
        readyForLaunch = new List<StoredUnit>();
        alreadyTargeted = new Set<DeployedUnit>();

        // currentScale multiplies the prefab's own scale, so after staticScale(2) and
        // staticScale(0.5) a new unit is built at factor 1.
        gameObject.transform.localScale *= currentScale;
        pathLineRenderer.widthMultiplier *= currentScale;
        directionLineRenderer.widthMultiplier *= currentScale;
        targetLineRenderer.widthMultiplier *= currentScale;

        // resetVisibility and switchVisibility must come first, because updateVisibility and
        // updateSprite index visibility, which has no table before the first switch.
        resetVisibility();
        switchVisibility();
        updateVisibility();
        updateSprite();
    }

    /// <summary>
    /// Only affects units built afterwards; existing units are not touched here.
    /// </summary>
    public static void staticScale(float amount)
    {
        currentScale *= amount;
    }

    /// <summary>
    /// Multiplies rather than sets, so calls compound: scaling by 2 and then by 0.5 restores the
    /// original size.
    /// </summary>
    public void scaleSprite(float amount)
    {
        gameObject.transform.localScale *= amount;
        pathLineRenderer.widthMultiplier *= amount;
        directionLineRenderer.widthMultiplier *= amount;
        targetLineRenderer.widthMultiplier *= amount;
    }

    // HELPER / GETTERS / SETTERS

    public Vertex getPosition()
    {
        return position;
    }

    public float getAngle()
    {
        return angle;
    }

    public float getVerticalAngle()
    {
        return verticalAngle;
    }

    public DeployedUnit getTarget()
    {
        return target;
    }

    public Path getPath()
    {
        return path;
    }

    public float getCurrentSpeed()
    {
        return currentSpeed;
    }

    public void setSelected(bool selected)
    {
        this.selected = selected;
    }


    // Stops the unit and deals with all the relevant variables
    private void stop()
    {
        path = null;
        isMoving = false;
        // Falls to the minimum speed rather than zero, so a unit that cannot stop keeps flying
        // and, with no path, circles in move.
        targetSpeed = getMinSpeed();
        isLanding = false;
    }

    public void setPosition(Vertex newPosition)
    {
        position = newPosition;
    }

    public void setAngle(float angle)
    {
        this.angle = angle;
    }

    public void setVerticalAngle(float angle)
    {
        verticalAngle = angle;
    }

    /// <summary>
    /// On the first path userTargetSpeed is still 0, so it becomes the maximum speed; later paths
    /// reuse whatever speed the user last set. keepIsLanding lets a landing approach replace its
    /// path without dropping the landing.
    /// </summary>
    public void setPath(Path newPath, bool keepIsLanding)
    {
        path = newPath;
        isMoving = true;

        if(!keepIsLanding) {
            isLanding = false;
        }

        if(userTargetSpeed == 0) {
            userTargetSpeed = getMaxSpeed();
        }

        targetSpeed = userTargetSpeed;
    }

    public void removePath()
    {
        stop();
    }

    public void setTarget(DeployedUnit target)
    {
        this.target = target;

        // Cannot move if the object we are moving towards doesn't exist
        if(isLanding && target == null) {
            stop();
        }
    }

    /// <summary>
    /// Sets both the remembered user speed and the active target speed, so the change applies now
    /// and to later paths.
    /// </summary>
    public void setTargetSpeed(float newSpeed)
    {
        userTargetSpeed = newSpeed;
        targetSpeed = newSpeed;
    }

    public void setCruiseAltitude(float newCruiseAltitude)
    {
        userCruiseAltitude = newCruiseAltitude;
        isUserCruiseAltitudeSet = true;
    }

    public float getCruiseAltitude()
    {
        // Until setCruiseAltitude has been called the class value from the modules is used; once
        // set, nothing here returns to it.
        if (!isUserCruiseAltitudeSet) {
            return modules.getCruiseAltitude();
        }
        return userCruiseAltitude;
    }

    public MissileTechnique getMissileTechnique()
    {
        return modules.getMissileTechnique();
    }

    public List<Tuple<float, float>> getLandingPattern()
    {
        return modules.getLandingPattern();
    }

    // VISUAL METHODS

    public void updateVisibility()
    {
        // Unknown still counts as visible; only Invisible hides the whole object, lines and info
        // included.
        visible = visibility[GameController.getPlayerCountry()] != Visibility.Invisible;
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Draws a short heading indicator from the unit's position. Its colour shows the owner's
    /// relation to the player only when the unit is fully Visible; any other level uses the Unknown
    /// relation material.
    /// </summary>
    public void updateDirectionLine()
    {
        directionLineRenderer.enabled = true;
        if(getVisibility(GameController.getPlayerCountry()) == Visibility.Visible) {
            directionLineRenderer.material = GameController.getRelationMaterial(getOwner().getRelation(GameController.getPlayerCountry()));
        } else {
            directionLineRenderer.material = GameController.getRelationMaterial(Relation.Unknown);
        }
        directionLineRenderer.numPositions = 2;
        directionLineRenderer.SetPosition(0, Converter.metersToGameCoo(position).getVector(-11f));
        // The end point lies along (cos angle, sin angle) at DIRECTION_LENGTH times currentScale,
        // so with angle 0 it points due east and it grows or shrinks with the zoom factor.
        directionLineRenderer.SetPosition(1, (Converter.metersToGameCoo(position) + new Vector(Mathf.Cos(angle), Mathf.Sin(angle), -2f) * Constants.DIRECTION_LENGTH * currentScale).getVector(-11f));
    }

    public void updateTargetLine()
    {
        // Shown only for a selected unit that has a target; the colour follows this unit owner's
        // relation to the target's owner.
        targetLineRenderer.enabled = selected && target != null;
        if (!targetLineRenderer.enabled)
        {
            return;
        }
        targetLineRenderer.material = GameController.getRelationMaterial(getOwner().getRelation(target.getOwner()));
        targetLineRenderer.numPositions = 2;
        targetLineRenderer.SetPosition(0, Converter.metersToGameCoo(position).getVector(-11f));
        targetLineRenderer.SetPosition(1, Converter.metersToGameCoo(target.position).getVector(-11f));
    }

    /// <summary>
    /// Rebuilds the whole polyline on each call: with waypoints A and B left, the line has three
    /// points, the current position, A and B.
    /// </summary>
    public void updatePathLine()
    {
        if (!selected || !isMoving) {
            pathLineRenderer.enabled = false;
            return;
        }

        pathLineRenderer.enabled = true;
        // The vertices to be represented with a line
        List<Vertex> vertices = new List<Vertex>();
        // The start of the line is itself
        vertices.Add(position);

        // Then comes the path, if there is one
        foreach (Waypoint waypoint in path.toList()) {
            vertices.Add(waypoint.getVertex());
        }

        // Finally, we translate the Vertices into Vectors, and set the line to be redrawn
        Vector3[] vectors = new Vector3[vertices.Count];
        for (int i = 0; i < vertices.Count; i++) {
            vectors[i] = Converter.metersToGameCoo(vertices[i]).getVector(-5f);
        }
        pathLineRenderer.numPositions = vertices.Count;
        pathLineRenderer.SetPositions(vectors);
    }

    public void updateSprite()
    {
        // The sprite is hidden exactly when the player's visibility is Invisible, and the info
        // panel only shows while the sprite does and the unit is selected or hovered.
        unitSpriteRenderer.enabled = visibility[GameController.getPlayerCountry()] != Visibility.Invisible;
        mapInfo.SetActive(unitSpriteRenderer.enabled && (selected || isMouseOver));

        Relation r = getOwner().getRelation(GameController.getPlayerCountry());
        gameObject.transform.position = Converter.metersToGameCoo(position).getVector(-10f);
        unitSpriteRenderer.transform.position = Converter.metersToGameCoo(position).getVector(-10f);
        // The sprite is chosen by the class from the player's visibility level and the owner's
        // relation to the player.
        unitSpriteRenderer.sprite = unitClass.getSprite(visibility[GameController.getPlayerCountry()], r, false, false);
    }

    /// <summary>
    /// Regenerates the info panel text from scratch; nothing is done while the panel is inactive.
    /// </summary>
    public void updateMapInfos()
    {
        if(!mapInfo.activeSelf) {
            return;
        }

        List<GameObject> toDestroy = new List<GameObject>();

        foreach(Transform child in mapInfo.transform.FindChild("Canvas")) {
            toDestroy.Add(child.gameObject);
        }

        // Only active children are removed, so the clones that addInfoText activates are cleared
        // while inactive children stay in place.
        foreach(GameObject child in toDestroy) {
            if(child.activeSelf == true) {
                MonoBehaviour.Destroy(child);
            }
        }

        // Name
        if(visibility[GameController.getPlayerCountry()] == Visibility.Unknown) {
            addInfoText("????");
        } else {
            addInfoText(unitClass.getName());
        }
        // Speed
        if(currentSpeed != 0){
            addInfoText("Speed : " + (int)currentSpeed + " m/s");
        }
        // Alt
        if(position.z() != 0) {
            addInfoText("Alt. : " + (int)position.z() + " m");
        }
    }

    private void addInfoText(string text)
    {
        // Clones Canvas/Text under Canvas; the clone is activated and given the text.
        GameObject child = MonoBehaviour.Instantiate(mapInfo.transform.FindChild("Canvas").FindChild("Text").gameObject, mapInfo.transform.FindChild("Canvas"));
        child.SetActive(true);
        child.GetComponent<UnityEngine.UI.Text>().text = text;
    }

    // TARGET-RELATED METHODS

    public bool canFire(Class missileClass, int number)
    {
        // The same modules check as canLaunch, with no loadout.
        return modules.canLaunch(missileClass, number, null);
    }

    public bool canLaunch(Class unitClass, int number, Loadout loadout = null)
    {
        return modules.canLaunch(unitClass, number, loadout);
    }

    public bool canBeLandedOn(DeployedUnit unit)
    {
        return modules.canBeLandedOn(unit);
    }

    /// <summary>
    /// Only queues: three missiles at one target give three entries, each fired on its own by
    /// updateFireMissiles.
    /// </summary>
    public void fire(Class missileClass, int number, DeployedUnit missileTarget)
    {
        for (int i = 0; i < number; i++) {
            toBeFired.Add(new Tuple<Class, DeployedUnit>(missileClass, missileTarget));
        }
    }

    /// <summary>
    /// Queues one entry per unit, all sharing the same loadout object; updateLaunches does the
    /// work.
    /// </summary>
    public void launch(Class unitClass, int number, Loadout loadout)
    {
        for(int i = 0; i < number; i++) {
            toBeLaunched.Add(new Tuple<Class, Loadout>(unitClass, loadout));
        }
    }

    public void landOn(DeployedUnit unit)
    {
        Requests.moveTowardsTarget(this, unit);
        // From here checkLanding compares the distance to target each tick and stores this unit
        // once it is close enough.
        isLanding = true;
    }

    public void deployUnit(int moduleDataID, int storedUnitID)
    {
        modules.deployUnit(moduleDataID, storedUnitID);
    }

    // AUTOMATIC METHODS

    public void destroy()
    {
        // Removes only the Unity object; queues and modules are left as they are.
        MonoBehaviour.Destroy(gameObject);
    }

    /// <summary>
    /// Advances the unit by delta seconds. With no path, a unit whose minimum speed is positive
    /// turns at a tenth of its angular speed and so circles, one with minimum speed 0 keeps its
    /// heading, and either moves horizontally at currentSpeed without burning fuel. With a path, it
    /// burns fuel, steers toward the next waypoint, climbs or dives within the vertical angle
    /// range, and then either snaps to the waypoint or moves along its heading.
    /// </summary>
    public void move(float delta)
    {
        if(path == null)
        {
            float minSpeed = getMinSpeed();
            if(minSpeed > 0) {
                angle += modules.getAngularSpeed() / 10 * delta;
            }

            updateSpeed(delta);

            // Horizontal move only; altitude is unchanged.
            position += new Vector(Mathf.Cos(angle), Mathf.Sin(angle), 0) * (currentSpeed) * delta;
        } else {
            modules.consumeFuel(delta);

            Vertex nextPos = path.getNextWaypoint().getVertex();
            Vector direction = nextPos - position;
            Vector normalDirection = new Vector(Mathf.Cos(angle), Mathf.Sin(angle), 0);
            float angleDirection;
            // Steering is skipped when the waypoint is straight above or below, since there is
            // then no horizontal bearing.
            if (direction.x() != 0 || direction.y() != 0)
            {
                angleDirection = direction.angle(normalDirection);
                float angularSpeed = modules.getAngularSpeed();
                // If the remaining turn fits in one step the heading snaps to the exact bearing,
                // otherwise it turns by angularSpeed*delta; a positive angleDirection lowers the
                // heading. With 1 rad/s and delta 0.1, a gap of 0.05 rad snaps and a gap of 0.3
                // rad turns by 0.1.
                if (Mathf.Abs(angleDirection) < angularSpeed * delta)
                {
                    angle = Mathf.Acos(direction.normalized().x()) * Mathf.Sign(direction.normalized().y());
                }
                else if (angleDirection > 0)
                {
                    angle -= angularSpeed * delta;
                }
                else
                {
                    angle += angularSpeed * delta;
                }
            }

            // Plan ficelle simple pour regarder en direction du point vers lequel on se dirige avant de l'atteindre

            // l va changer le mécanisme de réduction de vitesse

            float l = 1;

            if(direction.z() != 0) {
                // The slope is the asin of the vertical share of the distance: 50 m up over 100 m
                // gives π/6 before the clamp to ± getVerticalAngleRange.
                float vertAngle = Mathf.Asin(direction.z() / (nextPos - position).norm());
                verticalAngle = Mathf.Clamp(vertAngle, -modules.getVerticalAngleRange(), +modules.getVerticalAngleRange());

                l -= Mathf.Sin(verticalAngle) * Mathf.Sign(verticalAngle) / 2;
            } else {
                verticalAngle = 0;
            }

            updateSpeed(delta);

            ///
            //---------
            // MOUVEMENT
            //---------
            ///

            float distanceCurrentToNextSpeed = currentSpeed * delta * l;

            // When the step, widened by TOLERANCE_DISTANCE_FACTOR, reaches the waypoint, the unit
            // lands exactly on it and drops it instead of overshooting; dropping the last waypoint
            // stops the unit. At 200 m/s, delta 0.1 and l 1 the step is 20 m, so a factor of 2
            // would count any waypoint within 40 m as reached.
            if (distanceCurrentToNextSpeed * Constants.TOLERANCE_DISTANCE_FACTOR >= direction.norm()) {
                path.removeFirstWaypoint();
                position = nextPos;

                if(path.size() == 0) {
                    stop();
                }
            } else {
                // Unit vector built from heading and vertical angle, scaled by the shortened step.
                position += new Vector(
                    Mathf.Cos(angle) * Mathf.Cos(verticalAngle),
                    Mathf.Sin(angle) * Mathf.Cos(verticalAngle),
                    Mathf.Sin(verticalAngle)
                ) * (distanceCurrentToNextSpeed);
            }
        }
    }

    ///
    //------------
    // ACCELERATION
    //------------
    ///

    private void updateSpeed(float delta)
    {
        if (currentSpeed < targetSpeed) {
            float acceleration = modules.getAcceleration();
            if (Mathf.Abs(currentSpeed - targetSpeed) <= acceleration * delta)
            {
                currentSpeed = targetSpeed;
            } else {
                currentSpeed += acceleration * delta;
            }
        } else {
            float deceleration = modules.getDeceleration();
            if (Mathf.Abs(currentSpeed - targetSpeed) <= deceleration * delta)
            {
                currentSpeed = targetSpeed;
            } else {
                currentSpeed -= deceleration * delta;
            }
        }
    }

    public void updateFireMissiles()
    {
        // Removals are collected and applied after the loop because the list cannot change during
        // foreach; a shot is dropped once fired or once its target id is unknown.
        List<Tuple<Class, DeployedUnit>> toBeRemoved = new List<Tuple<Class, DeployedUnit>>();
        foreach (Tuple<Class, DeployedUnit> tuple in toBeFired) {
            if (GameController.fromID(tuple._2.getID()) == null || modules.tryToFire(tuple._1, tuple._2)) {
                toBeRemoved.Add(tuple);
            }
        }
        foreach (Tuple<Class, DeployedUnit> tuple in toBeRemoved) {
            toBeFired.Remove(tuple);
        }
    }

    /// <summary>
    /// Runs three stages each tick: queued launches become stored units when prepareLoading returns
    /// one, prepared units are loaded until their LoadoutData is empty, and ready units are retried
    /// with tryToLaunch. A unit can pass through every stage in one call; with a null loadout it is
    /// prepared, found empty and tried for launch at once.
    /// </summary>
    public void updateLaunches()
    {
        List<Tuple<Class, Loadout>> toBeRemoved = new List<Tuple<Class, Loadout>>();
        StoredUnit newStored;
        LoadoutData loadoutData;
        foreach (Tuple<Class, Loadout> tuple in toBeLaunched) {
            newStored = modules.prepareLoading(tuple._1);
            if(newStored != null) {
                toBeRemoved.Add(tuple);
                loadoutData = new LoadoutData(tuple._2);
                beingPrepared.Add(new Tuple<StoredUnit, LoadoutData>(newStored, loadoutData));
            }
        }

        foreach (Tuple<Class, Loadout> tuple in toBeRemoved) {
            toBeLaunched.Remove(tuple);
        }

        List<Tuple<StoredUnit, LoadoutData>> toBeRemovedLoadout = new List<Tuple<StoredUnit, LoadoutData>>();
        int loaded;
        foreach (Tuple<StoredUnit, LoadoutData> tuple in beingPrepared) {
            // Finished
            if (tuple._2.isEmpty()) {
                // Units not already in a launcher are registered with this unit's launchers
                // through addReadyToLaunch; both kinds then join readyForLaunch.
                if(!(tuple._1.getStore() is LauncherModuleData)) {
                    addReadyToLaunch(tuple._1);
                }
                toBeRemovedLoadout.Add(tuple);
                readyForLaunch.Add(tuple._1);
            } else {
                // Still needs to load some stuff
                foreach(KeyValuePair<Class, int> ammoToLoad in tuple._2.getAmmo()) {
                    if (ammoToLoad.Value > 0) {
                        // Whatever loadInto did not load stays in the LoadoutData and is tried
                        // again on the next tick.
                        loaded = modules.loadInto(tuple._1, ammoToLoad.Key, ammoToLoad.Value);

                        tuple._2.removeAmmo(ammoToLoad.Key, loaded);
                    }
                }
            }
        }

        foreach(Tuple<StoredUnit, LoadoutData> tuple in toBeRemovedLoadout) {
            beingPrepared.Remove(tuple);
        }

        List<StoredUnit> launched = new List<StoredUnit>();
        foreach(StoredUnit stored in readyForLaunch) {
            if (modules.tryToLaunch(stored)) {
                launched.Add(stored);
            }
        }
        foreach(StoredUnit stored in launched) {
            readyForLaunch.Remove(stored);
        }
    }

    public void checkPathOutdated()
    {
        if (path == null) {
            return;
        }
        // Only a unit that has a path can be outdated; a new one is requested through Requests.
        if (path.isOutdated()) {
            Requests.updatePath(this);
        }
    }

    /// <summary>
    /// Ends a missile's flight in one of three ways, checked in order: the target is gone, the
    /// target is reached and damaged, or the missile fails at random with the modules' probability
    /// for this step. Non-missiles are ignored.
    /// </summary>
    public void checkMissile(float delta)
    {
        // Only missile
        if(getClass().getClassType() != ClassType.Missile) {
            return;
        }

        // When a missile loses its target
        if(target == null) {
            Requests.destroyUnit(this);
            NetworkManager.addToLog("A " + getClass().getName() + " lost its target and crashed");
            return;
        }

        // End of a missile flight
        if ((position - target.position).norm() < currentSpeed * delta * Constants.TOLERANCE_DISTANCE_FACTOR)
        {
            Requests.destroyUnit(this);
            target.addDamage(modules.getDamage());
            NetworkManager.addToLog("A " + getClass().getName() + " hit a " + target.getClass().getName());
            return;
        }

        if(UnityEngine.Random.value <= modules.getFailProbability(delta)) {
            Requests.destroyUnit(this);
            NetworkManager.addToLog("A " + getClass().getName() + " has failed and crashed");
            return;
        }

    }

    public void checkLanding(float delta)
    {
        if(!isLanding) {
            return;
        }

        // Uses the same tolerant step distance as missile hits and waypoints.
        if((position - target.position).norm() < currentSpeed * delta * Constants.TOLERANCE_DISTANCE_FACTOR) {
            // We need to store the unit first, for the addReadyToLaunch method
            Requests.storeUnit(this);
            target.addReadyToLaunch(GameController.storedFromID(getID()));
            NetworkManager.addToLog("A " + getClass().getName() + " has landed on a " + target.getClass().getName());
        }
    }

    public void checkAutoDef(float delta)
    {
        // Only SAMs can have generic defense
        if(getClass().getClassType() != ClassType.SAM) {
            return;
        }

        // The modules decide what to engage during this step.
        modules.autoDef(delta);
    }

    public void checkHull()
    {
        // Called each tick; the unit is removed as soon as its modules report the hull dead.
        if(modules.isHullDead()) {
            Requests.destroyUnit(this);
            NetworkManager.addToLog("A " + getClass().getName() + " has been destroyed");
        }
    }

    public void addDamage(float amount)
    {
        modules.addDamage(amount);
    }

    public Visibility getNewVisibility(Country country)
    {
        // Reads the table being built; a country that was not present at the last resetVisibility
        // is not in it.
        return newVisibility[country];
    }

    public void setNewVisibility(Country country, Visibility newCountryVisibility)
    {
        newVisibility[country] = newCountryVisibility;
    }

    public void resetVisibility()
    {
        // This is the class's country, the same value getOwner returns.
        Country owner = getClass().getCountry();
        newVisibility = new Dictionary<Country, Visibility>();

        foreach(Country country in GameController.getCountries()) {
            // The owner and its allies always see the unit. Everyone else starts with Invisible
            // until detection raises it.
            if (owner == country || owner.getRelation(country) == Relation.Ally) {
                newVisibility.Add(country, Visibility.Visible);
            } else {
                newVisibility.Add(country, Visibility.Invisible);
            }
        }
    }

    public void detectUnits()
    {
        modules.detectUnits();
    }

    public void switchVisibility()
    {
        // Swaps the reference only; resetVisibility later builds a new table instead of clearing
        // this one, so the current one stays intact.
        visibility = newVisibility;
    }

    public Visibility getVisibility(Country country)
    {
        return visibility[country];
    }

    public void setMouseOver(bool val)
    {
        isMouseOver = val;
    }

    public bool hasAlreadyBeenTargeted(DeployedUnit missileTarget)
    {
        return alreadyTargeted.contains(missileTarget);
    }

    public void setTargeted(DeployedUnit missileTarget)
    {
        alreadyTargeted.add(missileTarget);
    }
}
