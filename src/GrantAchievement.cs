/*
 * Grants the named achievement through SteamManager on interaction, skipping an empty name.
 */
using UnityEngine;

public class GrantAchievement : IInteraction
{
    public string achievementToGrant;
    public override void Interact(GameObject parent) {
        if(achievementToGrant != "") {
    		    SteamManager.GrantAchivement(achievementToGrant);
        }
    }
}
