/*
 * Assigns the target player's clip in Awake: the Linux clip on Linux player builds, the other clip
 * elsewhere.
 */
using UnityEngine;
using UnityEngine.Video;

public class InitVideoForPlatform : MonoBehaviour
{
    public VideoPlayer targetPlayer;
    public VideoClip videoForLinux;
    public VideoClip videoForOtherPlatforms;
    private void Awake()
    {
        targetPlayer.clip = Application.platform == RuntimePlatform.LinuxPlayer ? videoForLinux : videoForOtherPlatforms;
    }
    void Update()
    {

    }
}
