/*
 * Animator state behaviour that plays soundClip at the main camera's position each time its state
 * is entered.
 */
using UnityEngine;

public class PlaySoundScript : StateMachineBehaviour
{
    [Header("Audo Clips")]
    public AudioClip soundClip;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        AudioSource.PlayClipAtPoint(soundClip, Camera.main.transform.position);
    }
}
