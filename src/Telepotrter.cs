/*
 * Moves a CharacterController player to a destination once it is within the radius, either checked
 * every frame or only when TryTrigger is called. A named required item must be held in the
 * Pelnovan State and may be removed. The move can be hidden behind a fade of the shared overlay
 * image, with movement locked until the move and new teleports refused meanwhile. It can also be
 * paired with a field-of-view pulse from a curve asset.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Pelnovan;

public class Telepotrter : ITriggerable
{
    public CharacterController player;
	[Header("Teleport Rules")]
    public GameObject destination;
	public float radious = 5f;
    public float distsance;

	public string requiresItem = "";
	public bool removeAfterUnlock = true;

	public bool requiresTrigger;
	public bool setPosition = true;
	public bool setRotation;

	[Header("Fade Mechanism")]
	public bool Fade;
	public Color FadeColor;
	public float FadeInDuration, FadeOutDuration;

	private Inventory InventorySystem;	
	public GameObject cameraObj;
	[Header("Fluctuate FOV")]
	public bool doFluctuateFOV;
	/// <summary>
	/// Static, so only one FOV pulse runs at a time across every instance of this class.
	/// </summary>
	protected static bool bIsFluctuating;
	private SingleCurveData scd;
	private bool fading;

	private void Awake() {
		// Loaded by resource name; if it is not found, DoFluctuate does nothing.
		scd = Resources.Load<SingleCurveData>("FOVCurveData");
	}



	void Start()
    {
        InventorySystem = GameObject.Find("Inventory System").transform.GetChild(0).gameObject.GetComponent<Inventory>(); // finds the inventory system.
		if(cameraObj == null)
			cameraObj = GameObject.Find("Main Camera");
    }

    void Update()
    {
		if (!requiresTrigger)
			TryTeleport();
    }


    // Teleportes player to given position.
	public void TryTeleport()
	{
		distsance = Vector3.Distance(this.transform.position, player.transform.position);
		// No new teleport starts while a fade-in is still on its way to the move.
		if (distsance < radious && !fading)
		{
			// An empty requiresItem skips the check; a missing item returns before any FOV or fade
			// effect starts.
			if (requiresItem != "")
				if (State.HasItem(requiresItem))
				{
					if (removeAfterUnlock)
						State.RemoveItem(requiresItem);
				}
				else
				{
					return;
				}
			
			if(doFluctuateFOV)
				StartCoroutine(DoFluctuate());


			if (Fade)
				StartCoroutine(DoFade(FadeInDuration, FadeOutDuration));
			else
				Teleport();

		}
        
	}

    void Teleport()
    {
		// Disabling the controller around the move keeps it from overriding the directly set
		// transform.
		player.enabled = false;
		if (setPosition)	player.transform.position = destination.transform.position;
        if (setRotation)	player.transform.rotation = destination.transform.rotation;
		player.enabled = true;

	}

	IEnumerator DoFluctuate() {
		if (scd != null && !bIsFluctuating) {
			bIsFluctuating = true;
			
			float startFOV = Camera.main.fieldOfView;	
			float currentTime = 0; 
			// Runs until the curve's last key time; each value scales the starting FOV, so 1.1 on
			// 60 gives 66.
			while(currentTime < scd.Curve.keys[scd.Curve.length - 1].time) {
				Camera.main.fieldOfView = scd.Curve.Evaluate(currentTime) * startFOV;	
				currentTime += Time.deltaTime;

				yield return null;
			}
			Camera.main.fieldOfView = startFOV;		
			bIsFluctuating = false;
		}
	}
    IEnumerator DoFade(float fadeInDuration, float fadeOutDuration)
    {
        float currentTime = 0f;
        float start = 0f;

		DisableMovement();
		fading = true;
        var scImage = Helpers.GetOverlayImage();
		while (currentTime < fadeInDuration)
		{
			currentTime += Time.deltaTime;
			// Alpha rises from 0 to 1 over fadeInDuration; a zero duration skips the loop and
			// teleports at once.
			scImage.color = new Color(FadeColor.r, FadeColor.g, FadeColor.b, Mathf.Lerp(start, 1f, currentTime / fadeInDuration));
			yield return null;
		}


		// The move happens at full cover; fading is cleared here, so a new teleport can begin
		// during the fade-out.
		Teleport();
		fading = false;
		EnableMovement();

		currentTime = 0f;
		start = scImage.color.a;

		while (currentTime < fadeOutDuration)
		{
			currentTime += Time.deltaTime;
			scImage.color = new Color(scImage.color.r, scImage.color.g, scImage.color.b, Mathf.Lerp(start, 0f, currentTime / fadeOutDuration));
			yield return null;
		}
		yield return null;
    }



	void DisableMovement()
	{
		PlayerMovement2.canMove = false;
	}
	void EnableMovement()
	{
		PlayerMovement2.canMove = true;
	}
    public override void TryTrigger()
    {
        TryTeleport();
	}
}
