/*
 * Teleports a CharacterController player to a destination once it is within the radius, either
 * checked every frame or when TryTrigger is called. A named required item must be held in the
 * Pelnovan State and is removed when removeAfterUnlock is set. With Fade on, the shared overlay
 * image fades to FadeColor, only the position is set, and the overlay fades back out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Telepotrterr : ITriggerable
{
    public CharacterController player;
    public GameObject destination;
	public float radious = 5f;
    public float distsance;

	public string requiresItem = "";
	public bool removeAfterUnlock = true;

	public bool requiresTrigger;

	public bool Fade;
	public Color FadeColor;
	public float FadeInDuration, FadeOutDuration;
	/// <summary>
	/// True from the start of a fade until the move, blocking new teleports; cleared before the
	/// fade-out begins.
	/// </summary>
	private bool fading;

	private Inventory InventorySystem;	
	
	public GameObject cameraObj;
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
			if (requiresItem != "")
				if (Pelnovan.State.HasItem(requiresItem))
				{
					if (removeAfterUnlock)
						Pelnovan.State.RemoveItem(requiresItem); 
				}
				else
				{
					return;
				}

			if (Fade)
				StartCoroutine(DoFade(FadeInDuration, FadeOutDuration));
			else
				Teleport();

		}
        
	}

    void Teleport()
    {
		// Disabling the controller first lets the directly assigned position stick.
		player.enabled = false;
		player.transform.position = destination.transform.position;
		player.enabled = true;
	}


    IEnumerator DoFade(float fadeInDuration, float fadeOutDuration)
    {
        var scImage = Pelnovan.Helpers.GetOverlayImage();
        fading = true;
        float currentTime = 0f;
        float start = 0f;

        // With a zero fadeInDuration the loop is skipped and the move happens at once.
        while (currentTime < fadeInDuration)
        {
            currentTime += Time.deltaTime;
            scImage.color = new Color(FadeColor.r, FadeColor.g, FadeColor.b, Mathf.Lerp(start, 1f, currentTime / fadeInDuration));
            yield return null;
        }
        Teleport();
        fading = false;

        currentTime = 0f;
        // The fade-out starts from the alpha actually reached, normally 1, and lerps to 0.
        start = scImage.color.a;

        while (currentTime < fadeOutDuration)
        {
            currentTime += Time.deltaTime;
            scImage.color = new Color(scImage.color.r, scImage.color.g, scImage.color.b, Mathf.Lerp(start, 0f, currentTime / fadeOutDuration));
            yield return null;
        }
        yield return null;
    }

    public override void TryTrigger()
    {
        TryTeleport();
    }
}
