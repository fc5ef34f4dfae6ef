/*
 * Drives the trivia screen's two animators and a grayscale effect. Opening or retrying lerps the
 * effect toward 0, a wrong answer lerps it toward 1, and closing hides the letters.
 */
using UnityEngine;

public class TriviaSM_AnimationsController : MonoBehaviour
{
    [SerializeField] private Animator SM_AC = null;
    [SerializeField] private Animator LettersAC = null;
    [SerializeField] private MaterialLerpGrayscaleOvertime lerpEffect = null;

    public void OpenTrivia()
    {
        lerpEffect.LerpOver(0f);
        LettersAC.SetBool("CurrentState", true);
        SM_AC.SetTrigger("OpenTrivia");
    }

    public void Answered(bool correct)
    {
        if (correct) SM_AC.SetTrigger("Correct");
        else
        {
            SM_AC.SetTrigger("Incorrect");
            lerpEffect.LerpOver(1f);
        }
    }

    public void Retry()
    {
        lerpEffect.LerpOver(0f);
        SM_AC.SetTrigger("Retry");
    }

    public void Close()
    {
        LettersAC.SetBool("CurrentState", false);
        // Clears a pending OpenTrivia trigger so it cannot fire after Close.
        SM_AC.ResetTrigger("OpenTrivia");
        SM_AC.SetTrigger("Close");
    }
}
