/*
 * Drives one pooled blood particle. A spawner activates it and sends Init with a type code; Update
 * then grows, animates, fades and moves it until CheckDistance deactivates it. Init picks speed,
 * deceleration, scale, tint and tk2dSprite frame from the type: 1 for castle, 3 to 5 for saw with
 * chances of limbs or a blood pool, 6 for small bits, and any other value for a plain tinted drop.
 * Per-particle state is reset on each Init so the object can be reused.
 */
using UnityEngine;

public class BloodParticle : MonoBehaviour {

	private float zScale;
	/// <summary>
	/// Base speed for Init; each listed type multiplies it by a random 0.75 to 1.25, and type 1 by
	/// another 1.2.
	/// </summary>
	private float moveSpeedInitDef = 60f;
	private float moveSpeedInit = 60f;
	private float moveSpeed;
	private Vector3 lastPos = Vector3.zero;
	private float scaleRandom = 1f;
	private float slowIndex = 1;
	/// <summary>
	/// Deceleration in units per second; Init picks one per type.
	/// </summary>
	private float slowIndexSaw = 250f;
	private float slowIndexCastle = 750f;
	public GameObject particleVisual;
	private bool castleParticle;
	private bool isLimb;
	private bool isBloodPool;

	/// <summary>
	/// Frame ids the blood pool steps through, from index 0 (frame 16) to the last entry (frame
	/// 19).
	/// </summary>
	private int[] bloodPoolIndexes = new int[]{16,18,17,15,19};
	private int bloodPoolIndex;
	private int bloodPoolStartPngIndex = 16;
	private float poolTimer = 0;

	/// <summary>
	/// Tints for plain drops, one of the two picked at random.
	/// </summary>
	private Color[] bloodColors = new Color[]{new Color(1,1,1,1), new Color(242f/255, 223f/255, 219f/255, 1)};
	private float opacityTimer = 1f;
	private float opacityValue = 1f;
	private int particleType;

	/// <summary>
	/// Distance from the world origin beyond which the particle hides: 20, plus 20 more during a
	/// boss.
	/// </summary>
	private float distanceToHide = 20;
	private float distanceToHideBoss = 20;
	private float totalTravelLength;

	public void Init(int type)
	{
		particleType = type;
		opacityValue = 1;
		opacityTimer = 0;
		isLimb = false;

		isBloodPool = false;
		bloodPoolIndex = 0;
		poolTimer = 0;

		// Type 2 and unlisted types keep slowIndexSaw and the moveSpeedInit the object last had,
		// which is 60 on first use.
		slowIndex = slowIndexSaw;
		if(type == 1)
		{
			// For example, a roll of 1.0 gives 60 × 1.0 × 1.2 = 72.
			moveSpeedInit = moveSpeedInitDef * Random.Range(0.75f, 1.25f) * 1.2f;
			slowIndex = slowIndexCastle;

		}
		if(type == 3 || type == 5)
		{
			moveSpeedInit = moveSpeedInitDef * Random.Range(0.75f, 1.25f);
			slowIndex = 170f;
		}
		if(type == 4)
		{
			moveSpeedInit = moveSpeedInitDef * Random.Range(0.75f, 1.25f);
			slowIndex = 340f;
		}
		if(type == 6)
		{
			moveSpeedInit = moveSpeedInitDef * Random.Range(0.75f, 1.25f);
			slowIndex = 450f;
		}
		moveSpeed = moveSpeedInit;
		scaleRandom = Random.Range(0.75f, 1.1f);
		if(type == 4)
		{
			scaleRandom = Random.Range(0.25f, 0.65f);
		}
		if(type == 6)
		{
			scaleRandom = Random.Range(0.3f, 0.6f);
		}
		// zScale starts at 0 so the particle stretches in from flat; Update grows it.
		zScale = 0f;
		transform.localScale = new Vector3(1*scaleRandom, 1 * scaleRandom, zScale);
		// Random.Range with ints excludes the maximum, so this picks frames 0 to 5.
		int spriteId = Random.Range(0,6); //castle/saw
		if(type == 1) //castle
		{
			// About a 20% chance of limb frame 7 or 8. Limbs keep this random scale and rotation
			// because Update does not rescale them.
			if(Random.Range(0f,1f) > 0.8f)
			{
				spriteId = Random.Range(7,9);
				isLimb = true;
				transform.localScale = new Vector3(Random.Range(0.1f,0.3f), Random.Range(0.1f,0.3f), Random.Range(0.1f,0.3f));
				transform.localEulerAngles = new Vector3(Random.Range(0f,360f), Random.Range(0f,360f), Random.Range(0f,360f));
				particleVisual.GetComponent<tk2dSprite>().color = Color.white;
			}
			else
			{
				particleVisual.GetComponent<tk2dSprite>().color = bloodColors[Random.Range(0,bloodColors.Length)];
			}

		}
		else if(type == 3 || type == 4 || type == 5) //saw
		{
			// One roll splits the cases. Above 0.6 and below 0.8 gives a limb with frames 9 to 14.
			// From 0.8 up, type 3 gets a blood pool, type 5 a limb with frames 20 to 22, and type
			// 4 a tinted drop. Any lower roll gives a tinted drop.
			float rand = Random.Range(0f,1f);
			if(rand > 0.6f && rand < 0.8f)
			{
				spriteId = Random.Range(9,15);
				isLimb = true;
				transform.localScale = new Vector3(Random.Range(0.7f,1f), Random.Range(0.7f,1f), Random.Range(0.7f,1f));
				transform.localEulerAngles = new Vector3(Random.Range(0f,360f), Random.Range(0f,360f), Random.Range(0f,360f));
				particleVisual.GetComponent<tk2dSprite>().color = Color.white;
			}
			else
			{
				if(rand >= 0.8f && rand <= 1f)
				{
					if(type == 3 || type == 5)
					{
						if(type == 3)
						{
							spriteId = bloodPoolStartPngIndex;
							isBloodPool = true;
							// A blood pool is not a limb, so Update overwrites this scale with
							// scaleTarget × scaleRandom while zScale grows.
							transform.localScale = new Vector3(Random.Range(0.8f,1f), Random.Range(0.8f,1f), Random.Range(0.8f,1f));
							transform.localEulerAngles = new Vector3(Random.Range(0f,360f), Random.Range(0f,360f), Random.Range(0f,360f));
							particleVisual.GetComponent<tk2dSprite>().color = Color.white;
						}
						else
						if(type == 5)
						{
							spriteId = Random.Range(20, 23);
							isLimb = true;
							transform.localScale = new Vector3(Random.Range(0.4f,0.6f), Random.Range(0.4f,0.6f), Random.Range(0.4f,0.6f));
							transform.localEulerAngles = new Vector3(Random.Range(0f,360f), Random.Range(0f,360f), Random.Range(0f,360f));
							particleVisual.GetComponent<tk2dSprite>().color = Color.white;
						}
	
					}
					else
					{
						particleVisual.GetComponent<tk2dSprite>().color = bloodColors[Random.Range(0,bloodColors.Length)];
					}
				}
				else
				{
					particleVisual.GetComponent<tk2dSprite>().color = bloodColors[Random.Range(0,bloodColors.Length)];
				}
			}
		}
		else
		if(type == 6) //saw blood bits
		{
			// Frames 23 to 26. This unit scale is overwritten by Update, as for other non-limb
			// particles.
			spriteId = Random.Range(23,27);
			transform.localScale = new Vector3(1,1,1);
			transform.localEulerAngles = new Vector3(Random.Range(0f,360f), Random.Range(0f,360f), Random.Range(0f,360f));
			particleVisual.GetComponent<tk2dSprite>().color = Color.white;
		}
		else
		{
			particleVisual.GetComponent<tk2dSprite>().color = bloodColors[Random.Range(0,bloodColors.Length)];
		}

		// The frame is set last so that every branch above can choose spriteId.
		particleVisual.GetComponent<tk2dSprite>().spriteId = spriteId;
	}

	void Update()
	{
		// Checked first; a particle deactivated here still runs the rest of this Update call.
		CheckDistance();
		
		float scaleTarget = 1f;
		if(GameDirector.isBoss)
		{
			scaleTarget = 1.5f;
		}
		
		// zScale grows by 30 per second, reaching 1 in about 0.033 s, or 1.5 during a boss in 0.05
		// s; limbs are skipped.
		if(zScale < scaleTarget && isLimb == false)
		{
			zScale += 30f * Time.deltaTime;
			transform.localScale = new Vector3(scaleTarget*scaleRandom, scaleTarget * scaleRandom, zScale*scaleRandom);
		}

		if(isBloodPool)
		{
			poolTimer += Time.deltaTime;
			// Advances one frame every 0.03 s; after four steps, about 0.12 s, it stays on the
			// last frame.
			if(poolTimer > 0.03f)
			{
				poolTimer = 0;

				if(bloodPoolIndex < 4)
				{
					bloodPoolIndex++;
					particleVisual.GetComponent<tk2dSprite>().spriteId = bloodPoolIndexes[bloodPoolIndex];
				}
			}
		}

		float opacitySpeed = 8f;
		float timerSpeed = 0.2f;
		if(particleType == 4)
		{
			opacitySpeed = 16;
			timerSpeed = 0.1f;
		}

		// Only types 3 to 6 fade. Alpha holds for 0.2 s, then drops by 8 per second and reaches 0
		// about 0.125 s later; type 4 holds for 0.1 s and drops by 16 per second.
		if(particleType == 3 || particleType == 4 || particleType == 5 || particleType == 6)
		{
			opacityTimer += Time.deltaTime;

			if(opacityTimer > timerSpeed)
			{
				opacityValue -= opacitySpeed * Time.deltaTime;
			}
			particleVisual.GetComponent<tk2dSprite>().color = new Color(particleVisual.GetComponent<tk2dSprite>().color.r, particleVisual.GetComponent<tk2dSprite>().color.g, particleVisual.GetComponent<tk2dSprite>().color.b, opacityValue);
		}

		// Speed falls by slowIndex per second down to a floor of 15, so particles never stop. For
		// example, type 1 starting at 72 with 750 reaches 15 after (72 − 15) / 750 ≈ 0.076 s.
		moveSpeed -= Time.deltaTime * slowIndex;
		if(moveSpeed < 15)
		{
			moveSpeed = 15;
		}
		// Moves along the particle's own z axis, which the spawner sets through its rotation.
		transform.Translate(new Vector3(0,0,1) * moveSpeed * Time.deltaTime);
	}

	void CheckDistance()
	{
		if(GameDirector.isBoss)
		{
			distanceToHideBoss = 20f;
		}
		else
		{
			distanceToHideBoss = 0;
		}
		
		// Deactivating hides the particle until a spawner activates it and sends Init again.
		if(Vector3.Distance(Vector3.zero, transform.position) > (distanceToHide + distanceToHideBoss))
		{
			gameObject.SetActive(false);
		}
	}
}
