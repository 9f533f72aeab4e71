/*
 * Drives the pet's wandering, dashes to food, walks to taps and idle animations, and stores its
 * type and name in PlayerPrefs. Each frame Update picks one mode: a tap walk, a move toward the
 * random or food goal, or an idle countdown on moveTimer. That countdown ends with a new random
 * walk or a new idle pose. Food takes priority, because its presence retargets the goal every
 * frame and cancels any tap walk. Facing is kept as the sign of the X scale together with isFlip,
 * which GrowManager reads when it rescales. A saved type of 0 means no pet yet, and Update does
 * nothing until one is chosen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class Player : MonoBehaviour {

	public Text nameText;
	public GameObject tapEffectPrefab;
	/// <summary>
	/// True when the current goal lies to the right, and the X scale is then kept negative.
	/// </summary>
	[HideInInspector]
	public bool isFlip;

	public List<GameObject> spritePrefabList = new List<GameObject>();

	
	/// <summary>
	/// Walking speed in world units per second; foodMoveSpeed is used for both food dashes and tap
	/// walks.
	/// </summary>
	private float speed = 0.8f;
	private float foodMoveSpeed = 2.8f;
	/// <summary>
	/// Seconds left in the current idle pose before Update picks the next action.
	/// </summary>
	private float moveTimer = 0;
	private FoodManager foodManager;
	private GameObject mousePosObj;
	private Vector3 goalPos;
	private Vector3 tapPos;
	private Vector3 tapGoalPos;
	private bool isMoving;
	private bool isFoodEatEndWait;
	private bool isMoveToFood;
	private bool isMoveToTapPos;
	private SpriteRenderer spriteRenderer;
	private Animator anim;
	private string currentAnimName;
	private string playerTypeSaveKey = "playerType";
	private string playerNameSaveKey = "playerName";

	void Awake(){
		foodManager = FindObjectOfType<FoodManager> ();
		anim = GetComponentInChildren<Animator> ();
		spriteRenderer = GetComponentInChildren<SpriteRenderer> ();
	}

	void Start () {
		// A type of 0 means nothing was saved, so this is the first run and the default name is
		// stored.
		if (GetPlayerType() == 0) {
			SetPlayerType (1);
			SetPlayerName (Define.DEFAULT_PLAYER_NAME);
			SetPlayerGraphic ();
			StartMoveRandom ();
			FindObjectOfType<AppManager> ().ShowNewDialog ();
		} else {
			SetPlayerGraphic ();
			UpdatePlayerNameText ();
			// Integer Random.Range excludes the upper bound, so 1 in 20 launches start asleep.
			if (Random.Range (0, 20) == 0) {
				StartSleep ();
			} else {
				StartMoveRandom ();
			}
		}
	}

	void Update () {
		// Reset every frame, so it is true only in frames where food exists and no eating wait is
		// active.
		isMoveToFood = false;
		if (GetPlayerType() == 0) {
			return;
		}
        
		if(foodManager.IsFoodExist() && !isFoodEatEndWait){
			StartMoveToFood();
			isMoveToFood = true;
			isMoveToTapPos = false;
		}
		if (isMoveToTapPos) {
			transform.position = Vector2.MoveTowards (transform.position, goalPos, foodMoveSpeed * Time.deltaTime);
			if (Vector2.Distance(transform.position, goalPos) <= 0.1f) {
				isMoveToTapPos = false;
				EndMove ();
			}
		} else if (isMoving && !isFoodEatEndWait) {
			
			float moveSpeed = speed;
			if(isMoveToFood){
				moveSpeed = foodMoveSpeed;
			}
			transform.position = Vector2.MoveTowards(transform.position, goalPos, moveSpeed*Time.deltaTime);
			// While chasing food the arrival check is skipped; once the food is gone, the same
			// goal is finished at walking speed.
			if(!isMoveToFood){
				if((transform.position - goalPos).magnitude <= 0.1f){
					EndMove();
				}
			}
		} else {
			moveTimer -= Time.deltaTime;
			if (moveTimer <= 0) {
				// After eating, the pet relaxes for 4 seconds; otherwise 2 in 3 expiries pick a
				// new idle pose and 1 in 3 start a random walk.
				if(isFoodEatEndWait){
					isFoodEatEndWait = false;
					SetPlayerAnimation("Relax");
					moveTimer = 4;
				}else if (Random.Range (0, 3) != 0) {
					EndMove();
				} else {
					StartMoveRandom ();
				}
			}
		}
	}

	void StartMoveRandom(){
		isMoving = true;
		SetPlayerAnimation ("Walk");
		float x, y;
		int tryCount = 0;
		while (true) {
			x = Random.Range (-2.8f, 2.8f);
			y = Random.Range (-4.5f, 3.4f);
			// Only goals at least as far away horizontally as vertically are accepted; after 101
			// rejected samples the last one is used anyway.
			if (Mathf.Abs (x - transform.position.x) >= Mathf.Abs (y - transform.position.y)) {
				break;
			}
			tryCount++;
			if (tryCount > 100) {
				break;
			}
		}
		goalPos = new Vector3 (x, y, -0.1f);
		
		// Moving right sets isFlip, and the X scale is negated only when its sign does not already
		// match.
		isFlip = goalPos.x > transform.position.x;
		if (isFlip && transform.localScale.x > 0) {
			transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
		} else if (!isFlip && transform.localScale.x < 0) {
			transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
		}
	}

	void StartMoveToFood(){
		isMoving = true;
		SetPlayerAnimation ("Dash");
		List<GameObject> foodObjList = foodManager.GetFoodObjList ();
		float dis = 0;
		float closestDis = 0;
		GameObject closestFoodObj = foodObjList[0];
		foreach ( GameObject foodObj in foodObjList) {
			// Distance is measured from mouse_pos, not from the player's own position.
			dis = Vector2.Distance (foodObj.transform.position, mousePosObj.transform.position);
			if (closestDis == 0 || closestDis > dis) {
				closestDis = dis;
				closestFoodObj = foodObj;
			}
		}
		goalPos = closestFoodObj.transform.position;
		isFlip = goalPos.x > transform.position.x;
		if (isFlip && transform.localScale.x > 0) {
			transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
		} else if (!isFlip && transform.localScale.x < 0) {
			transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
		}
			
		float xDiff = transform.position.x - mousePosObj.transform.position.x;
		float yDiff = transform.position.y - mousePosObj.transform.position.y;
		// Shifts the goal by the player's offset from mouse_pos: with the player at (0,0),
		// mouse_pos at (0.3,-0.5) and food at (1,1), the goal becomes (0.7,1.5).
		goalPos = new Vector3 (goalPos.x + xDiff, goalPos.y + yDiff, goalPos.z);
	}
    

	void StartMoveToTapPos(){
		goalPos = tapGoalPos;
		isFlip = goalPos.x > transform.position.x;
		if (isFlip && transform.localScale.x > 0) {
			transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
		} else if (!isFlip && transform.localScale.x < 0) {
			transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
		}
		float yDiff = transform.position.y - mousePosObj.transform.position.y;
		// Only the vertical offset is applied here. A goal within 0.1 starts no dash, and Update
		// then ends the tap walk at its next distance check.
		goalPos = new Vector3 (goalPos.x, goalPos.y + yDiff, goalPos.z);
		if(Vector2.Distance(transform.position, goalPos) <= 0.1f){
			return;
		}

		isMoving = true;
		SetPlayerAnimation ("Dash");
	}

	void EndMove(){
		string[] stayAnims = {"Stay","Kyoro1","Kyoro2","Stay4","Stay5"};
		int index = Random.Range (0, stayAnims.Length);
		SetPlayerAnimation (stayAnims[index]);
		isMoving = false;
		SetMoveTimer ();
	}

	public void OnUserTap()
	{
		// Outside a press or release, the previous tapPos is reused.
		if (Input.GetMouseButton(0)||Input.GetMouseButtonUp(0)){
			tapPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		Vector3 targetPos = new Vector3 ( tapPos.x, tapPos.y, 0);
		Instantiate (tapEffectPrefab, targetPos, Quaternion.identity);

		// Taps steer the pet only when no food exists; tapping its own collider makes it sit or
		// sleep, and tapping anywhere else starts a clamped tap walk.
		if (!isMoveToFood && !foodManager.IsFoodExist()) {
			var hitCollider = Physics2D.OverlapPoint (tapPos);
			if (hitCollider && hitCollider.gameObject == gameObject) {
				string[] sitAnims = {"Stay3","Sleep"};
				int index = Random.Range (0, sitAnims.Length);
				SetPlayerAnimation (sitAnims[index]);
				isMoving = false;
				isMoveToTapPos = false;
				SetMoveTimer ();
			} else {
				tapGoalPos = new Vector2 (Mathf.Clamp(tapPos.x, -2.9f, 2.9f), Mathf.Clamp(tapPos.y, -5.68f, 2.8f));
				isMoveToTapPos = true;
				StartMoveToTapPos ();
			}
		}
	}

	void StartSleep(){
		string[] sitAnims = {"Stay3","Sleep"};
		int index = Random.Range (0, sitAnims.Length);
		SetPlayerAnimation (sitAnims[index]);
		isMoving = false;
		// Idles for 3600 seconds, so the pet sleeps for an hour unless food or a tap interrupts
		// it.
		moveTimer = 3600;
	}
	void SetMoveTimer(){
		moveTimer = Random.Range (2f, 8f);
	}

	public void FoodEatEnd () {
		SetPlayerAnimation ("Eat");
		isFoodEatEndWait = true;
		isMoving = false;
		// Holds the Eat pose for 2.2 seconds through the idle countdown, after which Update
		// switches to Relax; the eat sound plays 0.3 seconds in at pitch 2.
		moveTimer = 2.2f;
		StartCoroutine (DelayPlaySe (0.3f, "eat", 2f));
	}

	IEnumerator DelayPlaySe (float delay, string se, float pitch = 1.0f) {
		yield return new WaitForSeconds (delay);
		AudioManager.Instance.PlaySe (se, pitch);
	}


	public int GetPlayerType(){
		return PlayerPrefs.GetInt (playerTypeSaveKey, 0);
	}
	public void SetPlayerType(int typeIndex){
		PlayerPrefs.SetInt (playerTypeSaveKey, typeIndex);
		// Saved at once, so the first-run check in Start sees the type on the next launch.
		PlayerPrefs.Save ();
	}
	public void ResetPlayerType(){
		SetPlayerType (0);
	}
	public void SetPlayerGraphic(){
		// Only caches mouse_pos, which the food and tap movement methods read, so it must run
		// before either of them.
		mousePosObj = GameObject.Find ("mouse_pos");
	}

	public string GetPlayerName(){
		return PlayerPrefs.GetString (playerNameSaveKey, string.Empty);
	}
	public void SetPlayerName(string name){
		PlayerPrefs.SetString (playerNameSaveKey, name);
		PlayerPrefs.Save ();

		UpdatePlayerNameText ();
	}
	void UpdatePlayerNameText(){
		nameText.text = GetPlayerName ();
	}

	void SetPlayerAnimation(string animName){
		Debug.Log ("SetPlayerAnimation:" + animName);
		
		// Repeated requests for the running animation are dropped, so the per-frame food retarget
		// does not refire the Dash trigger.
		if (currentAnimName == animName) {
			return;
		}
		currentAnimName = animName;
		anim.SetTrigger (animName);
	}

}
