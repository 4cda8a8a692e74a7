/*
 * Per-unit close-in weapon state: the rounds left and a once-per-tick firing guard that updateTime
 * clears, so fire spends ammo at most once per tick.
 */
using UnityEngine;

public class CIWSModuleData : ModuleData {

	private int ammoLeft;
	private bool hasFiredInThisTick = false;

	public CIWSModuleData (int parent, Module template) : base(parent, template) {
		ammoLeft = ((CIWSModule)this.template).getMaxAmmo();
	}

	public void fire (DeployedUnit target, float delta, float distance) {
		if (hasFiredInThisTick) {
			return;
		} else {
			hasFiredInThisTick = true;
			int count = 0;
			int availableAmmo = ammoLeft;
			// Fires ceil(roundPerSec * delta) rounds, capped by the ammo held at entry. For
			// example, 50 rounds per second over 0.11 s gives 5.5, so i runs 0 to 5 and six rounds
			// go out.
			for (int i = 0 ; i < ((CIWSModule)this.template).getRoundPerSec() * delta && i < availableAmmo ; i++) {
				if (Random.value < ((CIWSModule)this.template).getHitProbability()) {
					count++;
				}
				ammoLeft--;
			}
			// Flight time uses the round speed plus the target's speed: 1000 m at 1000 + 250 m/s
			// gives 0.8 s.
			GameController.addBullets(new Bullets(count, distance / (((CIWSModule)this.template).getRoundSpeed() + target.getCurrentSpeed()), ((CIWSModule)this.template).getDamagePerRound(), target, this.template.getName()));
		}
	}

	public override bool isFiring () {
		return hasFiredInThisTick;
	}

	public override void deployUnit (int storedUnitID) {
		Debug.LogError("This module cannot deploy units");
	}

	public override void updateTime (float delta) {
		hasFiredInThisTick = false;
	}
}
