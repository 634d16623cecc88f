/*
 * A boss tentacle that creeps toward the world origin, strikes during its attack animation and
 * retracts when bullets or a laser drain its health. The Animator drives its behaviour: each frame
 * ReadStates maps the playing clip to a state and Update acts on that state, so the code changes
 * state by playing a clip rather than by assigning state. OffsetMove coroutines release movement
 * after a delay by setting canMove and enabling colliders. The damage paths turn both off and
 * start the red flashing, which OffsetMove or BossOver later cancel. Health refills to full
 * whenever no damage has landed for half a second, and in the boss tutorial tentacles wait until
 * GameDirector.bossTutorialIndex reaches their own index.
 */
using UnityEngine;
using System.Collections;

public class Tentacle : MonoBehaviour
{

    private float speedForward = 5f;
    private float speedMin = 11f;
    private float speedMax = 12f;
    private float avgSpeed = 7f;
    private float overChargeSpeed = 7f;
    private float fastSpeed = 20f;
    private float retractSpeedMultiplier = 3f;

    /// <summary>
    /// Distances from the origin in the XY plane. Within minDistance creeping stops and the attack
    /// plays, and retraction stops once the tentacle is back at maxDistance, which is also its
    /// start position.
    /// </summary>
    private float minDistance = 54f;
    private float maxDistance = 75f;

    private bool canForward = true;
    private bool canBack = true;
    private GameManager gameScript;
    private GatlingGun gatlingScript;
    public GameObject particleSystemGO;
    public GameObject colliderParent;
    private BossBloodParticleSystem bloodScript;

    public int tentacleIndex;
    public enum States
    {
        Creep,
        React,
        Attack,
        AttackIdle,
        Bite,
        Tutorial
    }
    public States state;


    private bool takingDamage = false;

    private Transform myTransform;
    private float distance;

    public GameObject animGO;
    private Animator myAnim;
    /// <summary>
    /// ReadStates compares the current Animator state name against entries 0, 1, 2 and 5, so these
    /// strings must match the Animator state names exactly.
    /// </summary>
    private string[] animNames = new string[] { "Attack", "Creep", "React", "Curl","Spring","AttackIdle"};
    //'Curl' IS NOT USED ANYMORE
    private int animIndex = 0;
    /// <summary>
    /// While reacting, resumeCreepTimer counts up to a random resumeCreepLength of 1 to 2 s before
    /// creeping resumes. Every hit resets it to zero, so a tentacle under fire stays retracted.
    /// </summary>
    private bool resumeCreepTimerReseted;
    private float resumeCreepTimer;
    private float resumeCreepLength;
    private float resumeCreepLengthMin = 1f;
    private float resumeCreepLengthMax = 2f;
    private float attackTimer;
    private float attackWaitLength = 3;
    /// <summary>
    /// Seconds into the Attack state before the single hit on the player lands.
    /// </summary>
    private float timeToDoDamage = 1.35f;
    private bool didDamage;
    private float damageTimer;

    private float health;
    /// <summary>
    /// A bullet removes 0.4, so it takes three hits with no gap longer than 0.5 s between them: 1
    /// becomes 0.6, then 0.2, then -0.2.
    /// </summary>
    private float maxHealth = 1f;
    private float lastDamageTime;
    private float timeTresholdToResetHealth = 0.5f;
    private bool canMove;
    private bool isOver;
    private bool isTutorialDisabled;
    private bool tutorialMode;

    private bool redOn;
    private Material myMat;
    public GameObject materialGO;
    public Texture2D redTexture;
    public Texture2D normalTexture;
    private SkinnedMeshRenderer myRenderer;
    private float intervalOffset = 3f;

    private bool laserOn;
    public bool isLasered;
    private bool firstTutorialEnd;

    public Transform laserBlood;
    /// <summary>
    /// Indexed by GameDirector.difficultyLevel, which must therefore be 0 to 9. Each entry is the
    /// min and max delay in seconds before a retreated tentacle creeps again; level 9 picks a delay
    /// between 2 and 4 s.
    /// </summary>
    private Vector2[] waitIntervals = new Vector2[] 
    {
        new Vector2(4f, 8f),
        new Vector2(4f, 8f),
        new Vector2(4f, 8f),
        new Vector2(4f, 8f),
        new Vector2(4f, 8f),
        new Vector2(4f, 8f),
        new Vector2(3.5f, 7f),
        new Vector2(3f, 6f),
        new Vector2(2.5f, 5f),
        new Vector2(2f, 4f)
    };

    public GameObject exlamationMark;
    void OnEnable()
    {
        myAnim = animGO.GetComponent<Animator>();
        bloodScript = particleSystemGO.GetComponent<BossBloodParticleSystem>();
        gameScript = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        gatlingScript = GameObject.FindGameObjectWithTag("GatlingGun").GetComponent<GatlingGun>(); 
    
        myTransform = transform;
        myRenderer = materialGO.GetComponent<SkinnedMeshRenderer>();
        myMat = myRenderer.renderer.material;
        redOn = false;
        myMat.mainTexture = normalTexture;

        // A random normalized start time keeps the creep clips of different tentacles out of sync.
        float startTime = Random.Range(0f, 1f);

        
        myAnim.Play(animNames[1], 0, startTime);

        
        // Staggers the first advance by index. With an offset of 3, index 2 waits between 3 and 6
        // s, and index 1 is pinned to 1 s instead of its 0 to 3 s range.
        float randomStartTime = Random.Range(tentacleIndex * intervalOffset - intervalOffset, tentacleIndex * intervalOffset);
        if (tentacleIndex == 1)
            randomStartTime = 1f;
        // Colliders stay off until OffsetMove enables them, so the tentacle cannot be hit before
        // it moves.
        SetColliders(false);
        if (!GameDirector.isBossTutorial)
        StartCoroutine(OffsetMove(randomStartTime));

        resumeCreepLength = Random.Range(resumeCreepLengthMin, resumeCreepLengthMax);

        takingDamage = false;
        canForward = true;
        canBack = true;
        resumeCreepTimerReseted = false;


        didDamage = false;

        canMove = false;
        isOver = false;
        isTutorialDisabled = false;
        tutorialMode = false;

        firstTutorialEnd = false;
        exlamationMark.SetActive(false);

        SetSpeed(true);

        damageTimer = 0f;
        resumeCreepTimer = 0f;
        attackTimer = 0f;
        lastDamageTime = 0f;
        health = maxHealth;

        // Places the tentacle 75 units from the origin opposite its own up axis; Creep then
        // translates it along local up, back toward the origin.
        transform.position = transform.up * -maxDistance;

        CancelInvoke("FlashingTexture");
        // In the tutorial the tentacle sits further out at 85, no OffsetMove was started, and
        // isTutorialDisabled holds it until its tutorial turn.
        if (GameDirector.isBossTutorial)
        {
            tutorialMode = true;
            transform.position = transform.up * -85f;
            isTutorialDisabled = true;
        }
        laserOn = (DataManager.gatlingLvl >= 4)? true : false;
    }


    /// <summary>
    /// Turns a tutorial tentacle into a normal one. It stops pending coroutines, replays Creep and
    /// schedules movement after tentacleIndex * 3 seconds.
    /// </summary>
    public void TutorialCall2()
    {
        resumeCreepTimer = 0f;
        resumeCreepLength = Random.Range(resumeCreepLengthMin, resumeCreepLengthMax);

       
        health = maxHealth;
        canMove = false;
        myAnim.Play(animNames[1]);
        SetSpeed(false);
        
        SetColliders(false);
        isTutorialDisabled = false;
        tutorialMode = false;
        StopAllCoroutines();
        StartCoroutine(OffsetMove(tentacleIndex * intervalOffset));
    }


    /// <summary>
    /// Sets the creep speed to fastSpeed (20 units per second) whichever value is passed.
    /// </summary>
    private void SetSpeed(bool slower)
    {
        speedForward = fastSpeed;
    }

    void Update()
    {
        // ReadStates runs first so the switch below sees this frame's clip.
        ReadStates();
        ResetHealth();
        CheckLaser();
        // While held for the tutorial, only the tutorial check runs and the tentacle does not
        // move.
        if (isTutorialDisabled && GameDirector.isBossTutorial)
        {
            CheckTutorialTentacle();
            return;
        }
        switch (state)
        {

            case States.Creep:
                CheckDistance();
                if (canMove)
                {
                    if (distance > minDistance)
                    {
                        // The tentacle moves along its local up axis toward the origin.
                        transform.Translate(UnityEngine.Vector3.up * Time.deltaTime * speedForward);
                    }
                    else
                    {
                        //reached max creepy distance time to attack..
                        myAnim.Play(animNames[0]);
                    }
                }

                break;
            case States.Attack:
                if (!didDamage) // do damage once
                {
                    // The hit lands 1.35 s into Attack, and didDamage keeps it to one hit until
                    // AttackIdle clears the flag.
                    damageTimer += Time.deltaTime;
                    if (damageTimer > timeToDoDamage)
                    {

                        gameScript.ShakePlanet();
                        gameScript.TakeDamage(10);
                        GameDirector.PlaySound(Sounds.SoundClips.bossImpact, false);
                        didDamage = true;
                    }
                }
                break;
            case States.AttackIdle:
                damageTimer = 0f;
                didDamage = false;
                // The tentacle replays Attack every 3 s while idling at the gate.
                attackTimer += Time.deltaTime;
                if (attackTimer > attackWaitLength)
                {
                    myAnim.Play(animNames[0]); // hit gate again
                    attackTimer = 0f;
                }
                break;
            case States.React:
                
                // On the first React frame of a tutorial tentacle, the shared tutorial index
                // advances once, which releases the next tentacle through CheckTutorialTentacle.
                if (GameDirector.isBossTutorial && tutorialMode)
                {
                    GameDirector.bossTutorialIndex++;
                    tutorialMode = false;
                }
             
                // BossOver sets isOver, which keeps the tentacle retracted instead of resuming.
                if (!isOver)
                {
                    //if didnt kill the tentacle resume creepy
                    resumeCreepTimer += Time.deltaTime;
                    if (resumeCreepTimer >= resumeCreepLength)
                    {
                        resumeCreepTimer = 0f;
                        resumeCreepLength = Random.Range(resumeCreepLengthMin, resumeCreepLengthMax);
                        health = maxHealth;
                        myAnim.Play(animNames[1]);
                        SetSpeed(false);
                        var time = Random.Range(waitIntervals[GameDirector.difficultyLevel].x, waitIntervals[GameDirector.difficultyLevel].y);
                        // In the tutorial the speed is zeroed instead of scheduling a move, so
                        // Creep plays but the tentacle stays put.
                        if (GameDirector.isBossTutorial)
                            speedForward = 0f;
                        else
                        StartCoroutine(OffsetMove(time));
                    }
                }
                CheckDistance();
                // The tentacle retracts at three times the creep speed, 60 units per second, until
                // it is back at maxDistance.
                if (distance < maxDistance)
                {
                    transform.Translate(Vector3.up * Time.deltaTime * speedForward * -1 * retractSpeedMultiplier);
                }

                break;
            default:
                break;
        }

    }
    /// <summary>
    /// A laser drains 4 health per second, or 10 with overcharge, so a steady beam fells a full
    /// tentacle in 0.25 s or 0.1 s. Updating lastDamageTime every frame stops ResetHealth from
    /// refilling health mid-beam. A kill clears isLasered, so LaserOn must be called again before
    /// the laser hurts this tentacle.
    /// </summary>
    private void CheckLaser()
    {
        if (isLasered)
        {
            if (gatlingScript.overChargeOn)
            {
                health -= 10f * Time.deltaTime;
            }
            else
            {
                health -=  4 * Time.deltaTime;
            }
            bloodScript.SpawnBlood(laserBlood);
            resumeCreepTimer = 0f;
            lastDamageTime = Time.time;
            // The React check keeps an already retreating tentacle from replaying the kill effects
            // and reducing enemiesInVision again.
            if (health <= 0 && state != States.React)
            {
                damageTimer = 0;
                didDamage = false;
                isLasered = false;
                GameDirector.PlaySound(Sounds.SoundClips.bossDamage, false);

                gatlingScript.enemiesInVision -= 30;
                myAnim.Play(animNames[2]);
                canMove = false;
                SetColliders(false);
                InvokeRepeating("FlashingTexture", 0f, 0.2f);
                exlamationMark.SetActive(false);
             
            }
        }
    }
    /// <summary>
    /// When the tutorial index equals this tentacle's index, the tentacle is released after 0.1 s.
    /// Index 4 instead records PlayedBoss in PlayerPrefs.
    /// </summary>
    private void CheckTutorialTentacle()
    {
        if (GameDirector.bossTutorialIndex == tentacleIndex)
        {
            if (tentacleIndex == 4)
            {
                PlayerPrefs.SetInt("PlayedBoss", 1);
            }
            else
            {
                isTutorialDisabled = false;
                StartCoroutine(OffsetMove(0.1f));
            }
        }
        // This check repeats every frame while the tentacle is held, until StopAllTentacles clears
        // isTutorialDisabled after 3 s.
        if (GameDirector.bossTutorialIndex == 4)
            StartCoroutine("StopAllTentacles");
    }
    IEnumerator StopAllTentacles()
    {
        yield return new WaitForSeconds(3F);
        speedForward = 0;
        firstTutorialEnd = false;
        isTutorialDisabled = false;
    }
    private void CheckDistance()
    {
        // The distance ignores z and measures only the XY offset from the origin.
        distance = Vector2.Distance(new Vector2(myTransform.position.x, myTransform.position.y), Vector2.zero);
    }
    /// <summary>
    /// Uses the same kill path as CheckLaser but with a fixed 0.4 damage per bullet.
    /// </summary>
    public void GetBulletDamage(Transform bulletTransform)
    {
        bloodScript.SpawnBlood(bulletTransform);
        resumeCreepTimer = 0f;
        lastDamageTime = Time.time;
        health -= 0.4f;
        if(health <= 0 && state != States.React)
        {
            damageTimer = 0;
            didDamage = false;
            GameDirector.PlaySound(Sounds.SoundClips.bossDamage, false);
            gatlingScript.enemiesInVision -= 30;
            myAnim.Play(animNames[2]);
            canMove = false;
            SetColliders(false);
            InvokeRepeating("FlashingTexture", 0f, 0.2f);
            exlamationMark.SetActive(false);
        }   
    }
    IEnumerator ResetDamage()
    {
        yield return new WaitForSeconds(0.5f);
        takingDamage = false;
    }
    /// <summary>
    /// This coroutine is the only place that sets canMove back to true. After the delay it shows
    /// the warning mark for 2 s, enables colliders, stops the flashing and restores the normal
    /// texture.
    /// </summary>
    IEnumerator OffsetMove(float time)
    {
        yield return new WaitForSeconds(time);
        exlamationMark.SetActive(true);
        StartCoroutine(TurnOffExclamation());
        canMove = true;
        SetColliders(true);
        CancelInvoke("FlashingTexture");
        myMat.mainTexture = normalTexture;
    }
    IEnumerator TurnOffExclamation()
    {
        yield return new WaitForSeconds(2F);
        exlamationMark.SetActive(false);
    }

    /// <summary>
    /// For example, hits at 10.0 s and 10.4 s accumulate, but a hit at 11.0 s first finds health
    /// refilled to 1.
    /// </summary>
    private void ResetHealth()
    {
        if (Time.time - lastDamageTime > timeTresholdToResetHealth)
        {
            health = maxHealth;
        }
    }
    /// <summary>
    /// Playing React lets the React branch of Update retract the tentacle, and isOver stops it from
    /// resuming.
    /// </summary>
    public void BossOver()
    {
        isOver = true;
        myAnim.Play(animNames[2]);
        StopAllCoroutines();
        // The stopped OffsetMove would have ended the flashing.
        CancelInvoke("FlashingTexture");
        myMat.mainTexture = normalTexture;
        exlamationMark.SetActive(false);
    }
    /// <summary>
    /// If no listed clip is playing, for example during a transition, state keeps its previous
    /// value.
    /// </summary>
    private void ReadStates()
    {
        if (myAnim.GetCurrentAnimatorStateInfo(0).IsName(animNames[1]))
        {
            state = States.Creep;
        }
        else if (myAnim.GetCurrentAnimatorStateInfo(0).IsName(animNames[0]))
        {
            state = States.Attack;
        }
        else if (myAnim.GetCurrentAnimatorStateInfo(0).IsName(animNames[2]))
        {
            state = States.React;
        }
        else if (myAnim.GetCurrentAnimatorStateInfo(0).IsName(animNames[5]))
        {
            state = States.AttackIdle;
        }
    }
    private void SetColliders(bool ON)
    {
        // GetComponentsInChildren includes colliderParent itself, so every transform in this list,
        // the parent included, needs a collider.
        Transform[] allChildren = colliderParent.GetComponentsInChildren<Transform>();
        foreach (Transform child in allChildren)
        {
            child.collider.enabled = ON;
        }
    }
    /// <summary>
    /// InvokeRepeating calls this every 0.2 s, swapping between the red and normal textures on each
    /// call.
    /// </summary>
    private void FlashingTexture()
    {
        redOn = !redOn;

        if (redOn)
        {
            myMat.mainTexture = redTexture;
        }

        else
        {
            myMat.mainTexture = normalTexture;
        }
    }
    /// <summary>
    /// CheckLaser reads this flag each frame and applies the laser damage while it is set.
    /// </summary>
    public void LaserOn()
    {
        isLasered = true;
       
    }
    public void LaserOff()
    {
        isLasered = false;
       
    }
}
