/*
 * Drives an enemy through a State machine on a NavMeshAgent. State requests go through
 * ObjectState, which queues them in the ObjectStateChange coroutine, so the value read back can
 * lag behind the last request. Update walks ZombiePointWay chains with a weighted random pick, or
 * else runs Scan on a timer and lingers at a chosen ObjectOfInterest before sending fire messages
 * to its weapon. AlertFrom and ViewAct can redirect it. On defeat it either hands over to the base
 * OnDefeat or, with canReborn, revives after rebornTime.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;


/**
 * This class controls AI for a focus character.
 * This AI can wander trough the scene, attack a player,
 * attack other scene objects, walk away, other stuff
 * */
public class EnemyAI : Trap
{
	public int sectionID;
	//Navigation mesh agent of a character, used to calculate walk ways
	public NavMeshAgent agent;
	//This is a interest point related with the object
	public ObjectOfInterest interestedIn;
	//List of different object types, that are interesting for an enemy
	//There are many types in ObjectOfInterest, this
	//list specify what object types are interesting for an emenu
	public List<ObjectOfInterest.Type> interestList;

	//regeneration of character
	public float regenerationSpeed;
	public float waitForDieTime;
	//characters that borns
	public bool canReborn;
	/// <summary>
	/// When false, Start sends the enemy to Wait. When true, it stays Disabled until Scan finds the
	/// player within activateDistance.
	/// </summary>
	public bool activeInStart;
	//entity of weapon
	public GameObject weaponObject;
	public HealthBar healthBar;
	//sound
	public AudioSource roar;
	public AudioSource fallSound;
	public AudioSource hit;

	[HideInInspector]
	public System.Action onTotalDefeat;
	/// <summary>
	/// Shared by all instances and never reset, so Awake names them FatZombie_1, FatZombie_2 and so
	/// on in creation order.
	/// </summary>
	private static int _counter = 0;
	public enum State{Disabled, Wait, Walk, Attack, Dead, ExploreArea, ExploreObject, FindInterest, TotalAnnihilation, MoveToPoint, Follow};
	/// <summary>
	/// _state is the applied state that ObjectState returns; _waitingState is the latest request,
	/// still being applied by ObjectStateChange.
	/// </summary>
	public State _state;
	public State _waitingState;
	private float _scanTimer;
	/// <summary>
	/// Seconds left to linger at interestedIn. It only counts down while the agent is within 2.1
	/// times its stopping distance.
	/// </summary>
	private float _interestTimer;
	public float scanTime=2f;
	public float scanRadius=10f;
	public float activateDistance=15f;
	public bool canAttack=true;
	public float actionRandomWaitTime=3f;
	float _walkSpeed=1f;
	//скорость
	public float walkAnimationSpeed=1f;
	//время рождения
	public float rebornTime=100f;
	public float hitChance=1f;
	public float fireChance=1f;
	/// <summary>
	/// Lower and upper bound in seconds for the random delay before Roar plays.
	/// </summary>
	Vector2 roarTime = new Vector2(0,8);
	float roarChance = 1;
	float delayToPlayFall = 1;
	float delayToPlayEat = 0.8f;
	//goal of attack
	Transform _followTarget;
	TriggerDirSetup deathTrigger;
	List<float> weightList;
	ZombiePointWay currentPointWay;

	/// <summary>
	/// HitGameObject acts only once Time.time passes LastTime + pauseAttack. LastTime is set only
	/// in Start, so an enemy started at 10 s cannot attack before 12 s.
	/// </summary>
	float LastTime;
	float pauseAttack;
	bool deadMe;
	public float walkSpeed{
		get { return _walkSpeed; }
		set { _walkSpeed = value; agent.speed = value; }
	}
	
	//преследующий него
	public void Follow(Transform target){
		_followTarget=target;
		ObjectState=State.Follow;
		SetDestination(target.position);
	}
	
	/// <summary>
	/// The offset applies only to this first destination; later Scan calls in Follow head for the
	/// bare target position.
	/// </summary>
	public void Follow(Transform target,Vector3 offs){
		_followTarget=target;
		ObjectState=State.Follow;
		SetDestination(target.position+offs);
	}
	
	/// <summary>
	/// Contact with its own weapon is ignored, as is any object without a SimpleWeapon.
	/// </summary>
	public void Hit(GameObject obj){
		if(weaponObject==obj)
			return;
		SimpleWeapon weapon=obj.GetComponent<SimpleWeapon>();
		if(weapon!=null)
			ReceiveDamage(weapon.Stats.Damage);
	}
	/// <summary>
	/// Every hit halts the agent. A survivor resumes through awakeAgent after 0.3 s, while lethal
	/// damage calls Defeat(true) and schedules the fall sound.
	/// </summary>
	public override void ReceiveDamage(float damage)
	{
		health -= damage;
		healthBar.SetValue(health/maxHealth);
		agent.Stop();
		if (animator != null) {	
			animator.SetTrigger("Hit");
		}
		if (health <= 0) {
			deadMe = true;
			Defeat(true);
			StartCoroutine(Fall());
		} else {
			StartCoroutine(awakeAgent());
		}
	}

	IEnumerator Fall(){
		yield return new WaitForSeconds (delayToPlayFall);
		if (fallSound != null) {
			fallSound.Play ();
		}
	}

	/// <summary>
	/// Plays the hit sound after 0.8 s, then Fall waits another 1 s, so the fall sound comes 1.8 s
	/// after the bite.
	/// </summary>
	IEnumerator Eat(){
		yield return new WaitForSeconds (delayToPlayEat);
		if (hit != null) {
			hit.Play ();
		}
		StartCoroutine(Fall());
	}

	/// <summary>
	/// Health is checked again because the enemy may have died during the 0.3 s pause.
	/// </summary>
	IEnumerator awakeAgent(){
		yield return new WaitForSeconds (0.3f);
		if (health > 0) {
			agent.Resume();
		}
	}
	/// <summary>
	/// base.Awake runs first. stoppingDistance is then raised to at least the agent radius, so
	/// radius 0.5 with stopping 0.2 becomes 0.5.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		_counter++;
		this.name = "FatZombie_" + _counter;
		ObjectState = State.Disabled;
		if (agent.stoppingDistance < agent.radius) {
			agent.stoppingDistance = agent.radius;
		}
	}
	void Start(){
		LastTime = Time.time;
		pauseAttack = 2f;
		if (!activeInStart) {
			ObjectState = State.Wait;
		}
		healthBar.SetValue(health/maxHealth);
		// roarChance is 1 and Random.value never exceeds 1, so the roar is always scheduled.
		if (Random.value < roarChance) {
			StartCoroutine(Roar());
		}
	}

	IEnumerator Roar(){
		// Random.value lies in 0..1, so with roarTime (0, 8) the roar comes 0 to 8 s after Start.
		// It is skipped if health has dropped to zero by then.
		yield return new WaitForSeconds(Random.value * (roarTime.y - roarTime.x) + roarTime.x);
		if (roar != null && health > 0) {
			roar.Play();
		}
	}

	public void MoveTo(ZombiePointWay target = null){
		ObjectState = State.MoveToPoint;
		currentPointWay = target;
		StartCoroutine(WaitBeforeMove());
	}

	IEnumerator WaitBeforeMove(){
		SetDestination(currentPointWay.transform.position);
		agent.Stop();
		// Random.Range with int arguments excludes the upper bound, so the agent is held for a
		// whole 1 to 4 seconds.
		yield return new WaitForSeconds( Random.Range(1, 5));
		agent.Resume();
	}
	
	private void SetDestination(Vector3 pnt){
		if (agent.enabled){
			agent.SetDestination(pnt);
		}
		Debug.DrawLine(transform.position, agent.destination, Color.green, 10);
	}
	
	void Update()
	{
		// Nothing below runs while the player is dead, regeneration included.
		if(PlayerHero.instance.IsDead)
			return;

		// Arrival counts at 2.1 times the stopping distance, so the next waypoint is picked
		// slightly before the agent stops.
		if (ObjectState == State.MoveToPoint && agent.remainingDistance <= agent.stoppingDistance*2.1f && currentPointWay != null) {
			if (currentPointWay.nexts.Count > 0) {
				weightList = new List<float>();
				float totalWeight = 0;
				foreach (ZombiePointWay item in currentPointWay.nexts) {
					totalWeight+=item.weight;
					weightList.Add(item.weight);
				}
				// Roulette pick over cumulative weights: weights 1 and 3 give ranges 0..1 and
				// 1..4, so a choice of 2.5 selects index 1. n stays 0 if no range matches.
				float choice = Random.value*totalWeight;
				int i = -1;
				float before = 0;
				int n=0;
				while((++i)<weightList.Count){
					float after = before + weightList[i];
					if(before <= choice && after >= choice){
						n = i;
						break;
					}
					before = after;
				}
				MoveTo(currentPointWay.nexts[n]);
			}else if(currentPointWay.followPlayer) {
				Follow(PlayerHero.instance.transform);
			} else {
				ObjectState = State.Wait;
			}
		}else{
			// The timer starts at zero, so the first Update scans immediately, and later scans
			// follow every scanTime seconds.
			if(_scanTimer>0){
			_scanTimer-=Time.deltaTime;
			}else{
			_scanTimer=scanTime;
			Scan();
			}
			if(_interestTimer>0){
			//Если стоим на точке

				if (agent.enabled) {
					if (agent.remainingDistance <= agent.stoppingDistance*2.1f) {
						_interestTimer -= Time.deltaTime;
						ObjectState=State.ExploreObject;
					}
				}
			}else{
				if((interestedIn!=null & IsActive)){
				float d =Random.value;
					// Random.value never exceeds 1, so the default fireChance of 1 always fires
					// when a weapon exists.
					if(d<=fireChance && weaponObject!=null){
							weaponObject.SendMessage("SetTarget",interestedIn.transform);
							weaponObject.SendMessage("StartFire",hitChance);
						}
					// The interest is recorded as visited by this enemy, then cleared so the next
					// Scan in FindInterest picks a new one.
					interestedIn.visitedList.Add(this);
					interestedIn=null;
					ObjectState=State.FindInterest;
				}
			}
		}
		//регенирации
		if (regenerationSpeed > 0) {
			if (health < maxHealth && health > 0) {
				health += regenerationSpeed * Time.deltaTime;
				healthBar.SetValue(health/maxHealth);
			}
		}

	}

	/// <summary>
	/// Freezes the agent and empties the health bar. anim then picks between the path that ends in
	/// base defeat or reborn and the path that only disables the enemy.
	/// </summary>
	protected override void OnDefeat(bool anim){
		healthBar.SetValue(0);
		agent.speed = 0;
		if (agent.enabled) {
			agent.Stop();
		}
		if (anim) {
			OnDefeatWait();
		} else {
			OnDefeatNoAnimation();
		}
	}

	/// <summary>
	/// Unlike OnDefeatWait, this never calls base.OnDefeat, so the object stays in place with its
	/// collider and agent off.
	/// </summary>
	private void OnDefeatNoAnimation(){
		ObjectState = State.TotalAnnihilation;
		GetComponent<Collider>().enabled = false;
		agent.enabled = false;
		DecollideAllChildren();
	}

	private void OnDefeatWait(){
		ObjectState = State.TotalAnnihilation;
		GetComponent<Collider>().enabled = false;
		agent.enabled = false;
		// Reborn zombies skip the base defeat so the object is kept, and rise again.
		if (!canReborn) {
			base.OnDefeat(true);
		} else {
			StartCoroutine(Reborn());
		}
	}

	/// <summary>
	/// After rebornTime, health, collider and agent are restored. _state is written directly,
	/// bypassing the queue, and stays Disabled (inactive) until the Wait request below is applied
	/// after its random delay.
	/// </summary>
	IEnumerator Reborn(){
		if (animator != null) {
			animator.SetBool("dead", true);
		}
		yield return new WaitForSeconds (rebornTime);			
		health = maxHealth;
		healthBar.SetValue(1);
		GetComponent<Collider> ().enabled = true;
		agent.enabled = true;
		if (animator != null) {
			animator.Play("lay");
			animator.SetBool("dead", false);
		}
		_state = State.Disabled;
		interestedIn = null;
		ObjectState = State.Wait;
	}

	public void toReport(TriggerDirSetup trigger){
		deathTrigger = trigger;
	}

	/// <summary>
	/// In FindInterest, picks the nearby interest with the highest interestCoef / distance and
	/// skips Player-type ones. For example, coef 10 at 5 m scores 2 and loses to coef 4 at 1 m,
	/// which scores 4. A score must beat 0, so finding none sends GoToInterest into ExploreArea.
	/// </summary>
	public void Scan(){
		if(ObjectState==State.FindInterest){
			float bestScore=0;
			Collider[] viewList=Physics.OverlapSphere(transform.position,scanRadius);
			foreach (var item in viewList) {
				ObjectOfInterest interest=item.GetComponent<ObjectOfInterest>();
				if(interest!=null && interest.IsInterestingFor(this) && interest.type!=ObjectOfInterest.Type.Player){
					float score=interest.interestCoef/Vector3.Distance(item.transform.position,transform.position);
					if(score>bestScore){
						bestScore=score;
						interestedIn=interest;
					}
				}
			}
			GoToInterest();
			return;
		}
		if(ObjectState==State.Disabled){
			if(Vector3.Distance(transform.position,PlayerHero.instance.transform.position)<=activateDistance){
				ObjectState=State.Wait;
			}
		}else if(ObjectState==State.Follow){
			SetDestination(_followTarget.position);
		}else if(interestedIn==null){
			if(ObjectState != State.MoveToPoint && ObjectState != State.Wait){
				ObjectState=State.ExploreArea;
			}
		}		
		if(ObjectState==State.ExploreArea){
			// Wandering aims exactly scanRadius away in a random 3D direction and snaps that point
			// to the NavMesh within the same radius. If sampling fails, it falls back to the raw
			// point.
			if (agent.enabled && agent.remainingDistance < 1) {
				NavMeshHit point;
				Vector3 goto_pos = transform.position + Random.onUnitSphere*scanRadius;
				if (NavMesh.SamplePosition (goto_pos, out point, scanRadius, agent.walkableMask)) {
					SetDestination (point.position);
				} else {
					SetDestination (goto_pos);
				}
			}
		}
	}

	/// <summary>
	/// Same choice as Scan's FindInterest branch, but over a list supplied by the caller, and
	/// Player-type interests are not excluded.
	/// </summary>
	public void ViewAct(List<Collider>viewList){
		if(ObjectState==State.FindInterest){
			float bestScore=0;
			foreach (var item in viewList) {
				ObjectOfInterest interest=item.GetComponent<ObjectOfInterest>();
				if(interest!=null && interest.IsInterestingFor(this)){
					float score=interest.interestCoef/Vector3.Distance(item.transform.position,transform.position);
					if(score>bestScore){
						bestScore=score;
						interestedIn=interest;
					}
				}
			}
			GoToInterest();
			return;
		}
	}
	
	private void GoToInterest(){
		if(interestedIn!=null){
			ObjectState=State.Walk;
			if(agent.enabled){
				SetDestination(interestedIn.transform.position);
			}
			_interestTimer=interestedIn.interestTime;
		}else{
			if(agent.enabled){
				agent.Stop();
			}
			ObjectState=State.ExploreArea;
		}
	}
	
	/// <summary>
	/// A new interest replaces the current one when its coef / distance score is at least as high,
	/// so ties go to the alert.
	/// </summary>
	public void AlertFrom(ObjectOfInterest obj){
		if(IsActive && canAttack && obj.IsInterestingFor(this)){
			float currentScore=0;
			if(interestedIn!=null){
				currentScore=interestedIn.interestCoef/Vector3.Distance(interestedIn.transform.position,transform.position);
			}
			float newScore=obj.interestCoef/Vector3.Distance(obj.transform.position,transform.position);
			if(newScore>=currentScore){
				interestedIn=obj;
				GoToInterest();
			}
		}
	}
	
	public State ObjectState{
		get{ return _state; }
		set{
			// Repeating the pending request does nothing. Unless canReborn is set, any request is
			// dropped once Dead or TotalAnnihilation is applied or pending. Restarting
			// ObjectStateChange cancels an earlier request that is still waiting, so the newest
			// one wins.
			if(_waitingState!=value){
				if(!canReborn)
					if(_state==State.Dead || _waitingState==State.Dead || _state==State.TotalAnnihilation || _waitingState==State.TotalAnnihilation)
						return;
				_waitingState=value;
				StopCoroutine("ObjectStateChange");
				StartCoroutine("ObjectStateChange");
			}
		}
	}
	
	/// <summary>
	/// Wait, Walk, ExploreArea, ExploreObject and FindInterest apply after a random delay of up to
	/// actionRandomWaitTime; the other six states apply at once.
	/// </summary>
	private bool ShouldWaitToChange(){
		return _waitingState != State.Attack && 
			_waitingState != State.Dead && 
			_waitingState != State.TotalAnnihilation && 
			_waitingState != State.MoveToPoint && 
			_waitingState != State.Follow &&
			_waitingState != State.Disabled;
	}
	
	public void SetSpeed(){
		agent.speed = (_state == State.Walk || 
		               _state == State.ExploreArea ||  
		               _state == State.MoveToPoint ||
		               _state == State.Follow) ? walkSpeed : 0;
	}
	
	private IEnumerator ObjectStateChange(){
		if (_state != _waitingState) {
			if(ShouldWaitToChange()){
				yield return new WaitForSeconds(actionRandomWaitTime*Random.value);
			}

			_state = _waitingState;
			// Entering TotalAnnihilation moves the whole hierarchy to layer 2, then fires
			// onTotalDefeat and reports to the trigger stored by toReport.
			if (_state == State.TotalAnnihilation) {
				SetLayerRecursively(gameObject , 2);
				if (onTotalDefeat != null) {
					onTotalDefeat();
				}
				if (deathTrigger != null) {
					deathTrigger.Report();
				}
			}
			// Both the animator Speed and the agent speed are refreshed here only when an animator
			// exists.
			if (animator != null) {					
			animator.SetFloat("Speed", (_state == State.Walk || 
			                            _state == State.ExploreArea || _state == State.MoveToPoint ||
			                            _state == State.Follow) ? walkSpeed : 0);
			SetSpeed();
			}
		}
	}
	void SetLayerRecursively(GameObject obj, int newLayer)
	{
		if ( null == obj )
		{
			return;
		}
		
		obj.layer = newLayer;
		
		foreach ( Transform child in obj.transform )
		{
			if ( null == child )
			{
				continue;
			}
			SetLayerRecursively( child.gameObject, newLayer );

		}
	}
	public bool IsActive{
		get{ return _state != State.Disabled && _state != State.Dead && _state != State.TotalAnnihilation; }
	}

	/// <summary>
	/// Sets the crawwl trigger and deadMe, so later contacts no longer hit the player.
	/// </summary>
	void Grawwwl(){
		animator.SetTrigger ("crawwl"); deadMe = true;
	}
	
	/// <summary>
	/// Reacts only to a PlayerHero, and only after the start pause. It hits the player unless
	/// deadMe is already set, then calls Defeat(false).
	/// </summary>
	protected override void HitGameObject(GameObject obj){
		PlayerHero hero=obj.GetComponent<PlayerHero>();
		if(hero!=null && LastTime + pauseAttack < Time.time){
			if (hit != null) {
				StartCoroutine(Eat());
			}
			if (!deadMe) {
				PlayerHero.instance.Hit(gameObject);
			}
			Grawwwl();
			Defeat(false);
		}
	}
}
