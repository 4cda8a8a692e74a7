/*
 * Tracks one volley of rounds flying toward a unit: hasArrived counts down its flight time, and
 * dealDamage then applies the whole volley at once if the target still exists.
 */
using UnityEngine;

public class Bullets {
	
	private int count;
	private float timeLeft;
	private float damagePerBullet;
	private DeployedUnit target;
	private string launcherName;
	
	public Bullets(int count, float timeLeft, float damagePerBullet, DeployedUnit target, string launcherName) {
		this.count = count;
		this.timeLeft = timeLeft;
		this.damagePerBullet = damagePerBullet;
		this.target = target;
		this.launcherName = launcherName;
	}
	
	/// <summary>
	/// Subtracts delta from the remaining time on every call, so each frame's call advances the
	/// flight; from 1.0 with delta 0.4, the third call reaches -0.2 and returns true.
	/// </summary>
	public bool hasArrived(float delta) {
		timeLeft -= delta;
		return timeLeft <= 0;
	}
	
	public void dealDamage() {
		DeployedUnit trueTarget = GameController.fromID(target.getID()); // To check it was not removed from the game.
		if (trueTarget != null) {
			target.addDamage(count * damagePerBullet);
			NetworkManager.addToLog("A " + launcherName + " round hit a " + target.getClass().getName());
		}
	}
}
