/*
 * Abstract MonoBehaviour base for quizzes. Subclasses hold QuizData and implement StartQuiz as a
 * coroutine.
 */
using System.Collections;
using UnityEngine;

public abstract class Quiz : MonoBehaviour
{
    protected QuizData data;
    protected abstract IEnumerator StartQuiz();
}
