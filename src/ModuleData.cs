/*
 * Per-instance module state tied to a parent ID. Health starts at the template's hit points, and
 * reaching zero means destroyed. Being disabled also stops operation. updateState sends a request
 * only when the firing value differs from the last one sent. Each instance registers itself with
 * GameController under a fresh ID.
 */
using UnityEngine;

public abstract class ModuleData {

	protected float health;
	protected int parent;
	protected int id;
	protected Module template;
	protected bool wasFiring;
	protected bool firing;
	private bool disabled;

	public abstract void deployUnit (int storedUnitID);

	public ModuleData (int parent, Module template) {
		this.parent = parent;
		this.id = Util.freshId ();
		this.template = template;
		this.health = template.getHealth ();
		GameController.addModuleData (this);
	}

	public void setID (int newID) {
		id = newID;
	}

	public int getID () {
		return id;
	}

	public int getParent () {
		return parent;
	}

	public Module getTemplate () {
		return template;
	}

	public float getHealth () {
		return health;
	}

	public void addDamage (float amount) {
		if (health == 0)
			return;
		// Damage is scaled by resistance and floored at zero; for example, health 10, amount 4 and
		// resistance 0.5 request 8, and the health is changed through Requests.
		Requests.setHealth (this, Mathf.Max (0, health - amount * template.getResistance ()));
	}

	public void setHealth (float newHealth) {
		health = newHealth;
	}

	public virtual void updateTime (float delta) {

	}

	public virtual bool isFiring () {
		if (NetworkManager.isServer ())
			return false;
		return firing;
	}

	public bool isDestroyed () {
		return health == 0;
	}

	public bool isDisabled () {
		return disabled;
	}

	public bool isOperationnal () {
		return !isDestroyed () && !isDisabled ();
	}

	public void updateState () {
		if (wasFiring != isFiring ()) {
			Requests.setIsFiring (this, isFiring ());
			wasFiring = isFiring ();
		}
	}

	public void setFiring (bool value) {
		firing = value;
	}

	public void setDisabled (bool value) {
		disabled = value;
	}

}
