using System;
using System.Collections;
using UnityEngine;

public class Helpers
{
    public delegate bool Check();

    // Waits waitTime seconds between checks until check succeeds, then calls successCallback once
    public static IEnumerator CheckRepeaditly(float waitTime, Check check, Action successCallback)
    {
        // Checks only after the first wait, so success is never reported at once.
        bool loop = true;
        while (loop)
        {
            yield return new WaitForSeconds(waitTime);
            if (check())
            {
                successCallback();
                loop = false;
            }
        }
    }
}
