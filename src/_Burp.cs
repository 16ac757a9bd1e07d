/*
 * Counts ClickedMe calls, and every fifth call starts a coroutine that waits 0.2 seconds, then
 * plays a sound from the Burp group and the Yay animation.
 */
using UnityEngine;
using System.Collections;

public class _Burp : MonoBehaviour {

    IEnumerator Burp()
    {
        yield return new WaitForSeconds(0.2f);

        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Burp"));
        anim.Play("Yay");
    }

    private int ClickedTimes;
    public Animator anim;

    public void ClickedMe()
    {
        ClickedTimes++;

        if(ClickedTimes >= 5)
        {
            StartCoroutine(Burp());
            // Resetting right away lets clicks made during the delay count toward the next burp.
            ClickedTimes = 0;
        }
    }
}
