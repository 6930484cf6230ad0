/*
 * Moves a creature back and forth across the stage, with random turns, periodic dashes and timed
 * slows all acting on one shared speed value. Enabling it starts the turn and dash coroutines and
 * sets its stats from the stage level. Update moves it only while the game runs and it is alive.
 */
using System.Collections;
using UnityEngine;

public class Creatures : MonoBehaviour {

	private bool bDead;
	private bool bDamaged;
	private bool bDash;
	public GameObject StattikEffect;
    public ParticleSystem SlowEffect;
	public ParticleSystem.EmissionModule SlowEffect_Particle;
	public int CurrentHP;
	public int HPMax;
	public int Defence;
	public float DamageReduce;
	private Vector3 pos;
	private float Dashtimer;
	private bool bSlow;
	private float speed = 5f;
	private Coroutine slowRoutine;

	private void OnEnable()
	{
		StartCoroutine(ChangeDirection());
	    // Started by name so that Damaged can stop and restart it by the same name.
	    StartCoroutine("DashTimer");
        SlowEffect_Particle = SlowEffect.emission;

        // Stats grow with the stage level: at level 3, Defence is 130 and HPMax is 300.
        Defence = 100 + GameEngine.StageLevel * 10;
		HPMax = 100 * GameEngine.StageLevel;
		CurrentHP = HPMax;
        
        // A re-enabled creature starts again from the base speed, unslowed, whatever it was doing
        // when it was disabled.
        speed = 5f;
        bSlow = false;
	}

	private void Update()
	{
		Move();
	}

	private void Move()
	{
		if(GameEngine.bGameStart)
		{
			if(!bDead)
			{
				transform.Translate(speed * Time.deltaTime,0f,0f);
				if(transform.position.x < -17f)
				{
					// Speed flips only while still heading outward, so a creature past the edge
					// turns once rather than every frame.
					if(this.speed < 0f)
						this.speed *= -1f;
				}
				else if(transform.position.x > 17f)
				{
					if(this.speed > 0f)
						this.speed *= -1f;
				}

				if(this.speed > 0f)
				{
					transform.localScale = new Vector3(-1f,1f,1f);
				}
				else if(speed < 0f)
				{
					transform.localScale = new Vector3(1f,1f,1f);
				}
			}
		}
	}

	private IEnumerator ChangeDirection()
	{
		float timer = Random.Range(0.5f,8f);
		yield return new WaitForSeconds(timer);
		speed *= -1f;
		StartCoroutine(ChangeDirection());
	}

	private IEnumerator DashTimer()
	{
		// A damaged creature dashes at once; otherwise it waits 4 to 8 seconds.
		if(bDamaged)
			Dashtimer = 0f;
		else
			Dashtimer = Random.Range(4f,8f);

		yield return new WaitForSeconds(Dashtimer);
		bDash = true;
		speed *= 4f;
		yield return new WaitForSeconds(1f);
		speed /= 4f;
		bDamaged = false;
		bDash = false;
		
		StartCoroutine("DashTimer");
	}

	public void Damaged(bool stattik)
	{
		if(stattik)
		{
			StattikEffect.SetActive(true);
		}
		// Hits during a dash are ignored; otherwise the dash timer restarts with no wait and the
		// creature dashes immediately.
		if(!bDash)
		{
			StopCoroutine("DashTimer");
			bDamaged = true;
			StartCoroutine("DashTimer");
		}
	}

	public void Slowed(float time,float slow)
	{
		if(slowRoutine != null)
			StopCoroutine(slowRoutine);
		slowRoutine = StartCoroutine(Slow(time, slow));
	}

	private IEnumerator Slow(float time, float slow)
	{
		if(!bSlow)
		{
			// A speed of 5 with slow 0.4 becomes 3. A second slow while one is running doesn't
			// multiply again.
			this.speed = this.speed * (1f -slow);
		}
		this.bSlow = true;
		this.SlowEffect_Particle.rateOverTime = 7f;
		yield return new WaitForSeconds(time);
		// The slow is divided back out, so a reversal or dash made meanwhile is kept.
		this.speed = this.speed / (1f - slow);
		this.SlowEffect_Particle.rateOverTime = 0f;
		this.bSlow = false;
	}
}
